// Stand-in for the Unity engine (UnityEngine): BoxCollider (bounds = world axis-aligned box from the transform's position, rotation and scale).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 h = size * 0.5f, min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = t.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
					if (i == 0) { min = c; max = c; continue; }
					min = new Vector3(Mathf.Min(min.x, c.x), Mathf.Min(min.y, c.y), Mathf.Min(min.z, c.z));
					max = new Vector3(Mathf.Max(max.x, c.x), Mathf.Max(max.y, c.y), Mathf.Max(max.z, c.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}
}
