// Stand-in for the Unity engine (UnityEngine): Collider (enabled, isTrigger, bounds; used by Physics.Raycast, mouse events and trigger overlap).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
}
