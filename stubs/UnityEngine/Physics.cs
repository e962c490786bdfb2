// Stand-in for the game engine's 2D/3D colliders and Physics2D queries. Colliders keep their shape; point
// queries test the shape (box, circle, polygon, in the object's transform), casts along a direction test
// the colliders' world bounds (Physics2D.Raycast / RaycastAll, nearest first). No simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public bool isTrigger { get; set; }
		public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
		public virtual bool OverlapPoint(Vector2 point) => false;
		protected Bounds BoundsOf(IEnumerable<Vector2> localPoints)
		{
			Vector3[] w = localPoints.Select(p => transform.TransformPoint(p)).ToArray();
			var b = new Bounds(new Vector3(w[0].x, w[0].y, transform.position.z), Vector3.zero);
			foreach (Vector3 p in w) b.Encapsulate(new Vector3(p.x, p.y, transform.position.z));
			return b;
		}
		// Sized to the object's sprite when added, as the engine does.
		internal Bounds? SpriteLocalBounds()
		{
			var sr = GetComponent<SpriteRenderer>();
			return sr != null && sr.sprite != null ? sr.sprite.bounds : (Bounds?)null;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override void OnAdded() { Bounds? b = SpriteLocalBounds(); if (b.HasValue) { size = b.Value.size; offset = b.Value.center; } }
		Vector2[] Corners { get { Vector2 e = size * 0.5f; return new[] { offset + new Vector2(-e.x, -e.y), offset + new Vector2(e.x, -e.y), offset + new Vector2(e.x, e.y), offset + new Vector2(-e.x, e.y) }; } }
		public override Bounds bounds => BoundsOf(Corners);
		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 l = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			Vector2 d = new Vector2(l.x, l.y) - offset, e = size * 0.5f;
			return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y;
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override void OnAdded() { Bounds? b = SpriteLocalBounds(); if (b.HasValue) { radius = Math.Max(b.Value.extents.x, b.Value.extents.y); offset = b.Value.center; } }
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		public override Bounds bounds { get { Vector3 c = transform.TransformPoint(offset); float r = WorldRadius; return new Bounds(c, new Vector3(2 * r, 2 * r, 0f)); } }
		public override bool OverlapPoint(Vector2 point) { Vector3 c = transform.TransformPoint(offset); return ((Vector2)c - point).sqrMagnitude <= WorldRadius * WorldRadius; }
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		List<Vector2[]> m_paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
		internal override void OnAdded()
		{
			Bounds? b = SpriteLocalBounds();
			if (!b.HasValue) return;
			Vector3 mn = b.Value.min, mx = b.Value.max;
			m_paths = new List<Vector2[]> { new[] { new Vector2(mn.x, mn.y), new Vector2(mx.x, mn.y), new Vector2(mx.x, mx.y), new Vector2(mn.x, mx.y) } };
		}
		public Vector2[] points { get => m_paths.Count > 0 ? (Vector2[])m_paths[0].Clone() : new Vector2[0]; set { if (m_paths.Count == 0) m_paths.Add(null); m_paths[0] = (Vector2[])value.Clone(); } }
		public int pathCount { get => m_paths.Count; set { while (m_paths.Count < value) m_paths.Add(new Vector2[0]); if (m_paths.Count > value) m_paths.RemoveRange(value, m_paths.Count - value); } }
		public override Bounds bounds { get { var all = m_paths.SelectMany(p => p).Select(p => p + offset).ToArray(); return all.Length == 0 ? base.bounds : BoundsOf(all); } }
		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 l3 = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			Vector2 l = new Vector2(l3.x, l3.y) - offset;
			bool inside = false;
			foreach (Vector2[] path in m_paths)
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
					if ((path[i].y > l.y) != (path[j].y > l.y) && l.x < (path[j].x - path[i].x) * (l.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
						inside = !inside;
			return inside;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// Bounds are computed here whether or not the collider is enabled or its object active; in
		/// the engine a disabled collider or one on an inactive object gives an empty box.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 e = size * 0.5f;
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider2D> Colliders(int layerMask) => Object.FindObjectsOfType<Collider2D>()
			.Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0);

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			bool point = direction.sqrMagnitude < 1e-12f;
			Vector2 dir = point ? Vector2.zero : direction.normalized;
			foreach (Collider2D c in Colliders(layerMask))
			{
				if (c.OverlapPoint(origin)) { hits.Add(new RaycastHit2D { collider = c, point = origin, distance = 0f }); continue; }
				if (point) continue;
				Bounds b = c.bounds;
				if (SlabHit(origin, dir, b, out float t) && t <= distance)
					hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool SlabHit(Vector2 o, Vector2 d, Bounds b, out float tHit)
		{
			float tMin = 0f, tMax = float.PositiveInfinity;
			tHit = 0f;
			for (int axis = 0; axis < 2; axis++)
			{
				float oo = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y, mn = axis == 0 ? b.min.x : b.min.y, mx = axis == 0 ? b.max.x : b.max.y;
				if (Math.Abs(dd) < 1e-9f) { if (oo < mn || oo > mx) return false; continue; }
				float t1 = (mn - oo) / dd, t2 = (mx - oo) / dd;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			tHit = tMin;
			return true;
		}
	}
}
