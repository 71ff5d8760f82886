// Stand-in for the Unity engine (UnityEngine): Bounds, an axis-aligned box (center and extents).
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_center, m_extents;

		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 min { get { return m_center - m_extents; } }
		public Vector3 max { get { return m_center + m_extents; } }

		// The world axis-aligned box around a box of the given local size at worldCenter, turned and scaled as t is.
		internal static Bounds Around(Transform t, Vector3 worldCenter, Vector3 size)
		{
			Vector3 s = t.lossyScale;
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(size.x * s.x, 0f, 0f), ay = r * new Vector3(0f, size.y * s.y, 0f), az = r * new Vector3(0f, 0f, size.z * s.z);
			return new Bounds(worldCenter, new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
				Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z)));
		}

		public static bool operator ==(Bounds a, Bounds b) { return a.m_center == b.m_center && a.m_extents == b.m_extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public override bool Equals(object other) { return other is Bounds && m_center.Equals(((Bounds)other).m_center) && m_extents.Equals(((Bounds)other).m_extents); }
		public override int GetHashCode() { return m_center.GetHashCode() ^ (m_extents.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + m_center + ", Extents: " + m_extents; }
	}
}
