// Stand-in for NGUI's UISlider: a UIProgressBar that can be dragged. There is no dragging here;
// it holds its value like the bar.
using UnityEngine;

public class UISlider : UIProgressBar
{
}
