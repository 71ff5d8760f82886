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
				Vector3 s = t.lossyScale;
				Vector3 e = new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), System.Math.Abs(size.z * s.z)) * 0.5f;
				Quaternion r = t.rotation;
				Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
				Vector3 ext = new Vector3(System.Math.Abs(ax.x) + System.Math.Abs(ay.x) + System.Math.Abs(az.x),
					System.Math.Abs(ax.y) + System.Math.Abs(ay.y) + System.Math.Abs(az.y),
					System.Math.Abs(ax.z) + System.Math.Abs(ay.z) + System.Math.Abs(az.z));
				return new Bounds(t.TransformPoint(center), ext * 2f);
			}
		}
	}
}
