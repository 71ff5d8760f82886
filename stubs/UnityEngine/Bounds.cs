// Stand-in for the Unity engine (UnityEngine): Bounds, an axis-aligned box (center and extents).
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_center, m_extents;

		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
		public Vector3 min { get { return m_center - m_extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_center + m_extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) { m_extents = (max - min) * 0.5f; m_center = min + m_extents; }

		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		public bool Intersects(Bounds b)
		{
			Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}

		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public void Expand(float amount) { m_extents += new Vector3(amount, amount, amount) * 0.5f; }
		public void Expand(Vector3 amount) { m_extents += amount * 0.5f; }

		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }

		// Slab test; distance is along the ray from its origin (0 when the origin is inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			if (tMax < 0f) return false;
			distance = Math.Max(0f, tMin);
			return true;
		}

		public static bool operator ==(Bounds a, Bounds b) { return a.m_center == b.m_center && a.m_extents == b.m_extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public override bool Equals(object other) { return other is Bounds && m_center.Equals(((Bounds)other).m_center) && m_extents.Equals(((Bounds)other).m_extents); }
		public override int GetHashCode() { return m_center.GetHashCode() ^ (m_extents.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + m_center + ", Extents: " + m_extents; }
	}
}
