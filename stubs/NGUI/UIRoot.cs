// Stand-in for NGUI's UIRoot: the marker at the top of an NGUI hierarchy (in the engine it also
// scales the hierarchy to the screen). The game only finds it; nothing of its own.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
