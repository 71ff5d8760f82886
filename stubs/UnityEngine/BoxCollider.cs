// Stand-in for the Unity engine (UnityEngine): BoxCollider (bounds = world axis-aligned box from the transform's position, rotation and scale).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get { return Bounds.Around(transform, transform.TransformPoint(center), size); }
		}
	}
}
