// Stand-in for NGUI's UIRect: the base of widgets and panels, with the four edge anchors. Anchors
// hold what they are set to; nothing is laid out or drawn here, so ResetAnchors/UpdateAnchors
// (which in NGUI re-apply the anchors to the widget's rectangle) change nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One edge anchor: a target transform, a relative point on it (0..1) and a pixel offset.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public void ResetAnchors() { }

	public void UpdateAnchors() { }
}
