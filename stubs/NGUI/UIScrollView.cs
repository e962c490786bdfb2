// Stand-in for NGUI's UIScrollView: a draggable, clipped area. The game only keeps a reference to
// it (scrolling goes through UICenterOnChild), and there is no dragging here; nothing of its own.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
