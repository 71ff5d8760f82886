// Stand-in for the Unity engine (UnityEngine): Physics.Raycast against the world bounds of enabled colliders, honouring layer masks.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray, out RaycastHit h, distance, layerMask); }

		// The nearest hit along the ray.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			float best = float.PositiveInfinity;
			foreach (Collider c in Engine.LiveColliders())
			{
				if ((layerMask & (1 << c.m_go.layer)) == 0) continue;
				Bounds b = c.bounds;
				if (!Slab(ray.origin, ray.direction, b.min, b.max, distance, out float t) || t >= best) continue;
				best = t;
				hitInfo.m_collider = c;
				hitInfo.m_point = ray.GetPoint(t);
			}
			return hitInfo.m_collider != null;
		}

		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float maxDist, out float tmin)
		{
			// A ray that starts inside a box hits it at distance 0 here, while Unity's Raycast
			// does not detect colliders that contain its origin.
			tmin = 0f;
			float tmax = maxDist;
			return Axis(o.x, d.x, min.x, max.x, ref tmin, ref tmax) && Axis(o.y, d.y, min.y, max.y, ref tmin, ref tmax) && Axis(o.z, d.z, min.z, max.z, ref tmin, ref tmax);
		}

		static bool Axis(float o, float d, float min, float max, ref float tmin, ref float tmax)
		{
			if (System.Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
			if (t1 > tmin) tmin = t1;
			if (t2 < tmax) tmax = t2;
			return tmin <= tmax;
		}
	}
}
