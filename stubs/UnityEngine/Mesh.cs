// Stand-in for the Unity engine (UnityEngine): Mesh, MeshFilter and CombineInstance; nothing is drawn.
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class Mesh : Object
	{
		public Mesh() { }

		internal Mesh(Mesh source) { name = source.name + " Instance"; }

		public void Optimize() { }

		// Nothing is drawn, so no vertices are kept: combining leaves the mesh as it was.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { }
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		int m_instancedFor;   // instance id of the filter that owns a copy of its mesh

		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; m_instancedFor = 0; } }

		// As in Unity, mesh gives this filter its own copy of the shared mesh on first use (a new mesh if there is none).
		public Mesh mesh
		{
			get
			{
				if (m_instancedFor != GetInstanceID() || !m_mesh)
				{
					m_mesh = m_mesh ? new Mesh(m_mesh) : new Mesh();
					m_instancedFor = GetInstanceID();
				}
				return m_mesh;
			}
			set { m_mesh = value; m_instancedFor = GetInstanceID(); }
		}
	}
}
