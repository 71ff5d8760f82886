// Stand-in for the Unity engine (UnityEngine): Mesh (vertices, triangles, combining), MeshFilter and CombineInstance; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		int[] m_triangles = new int[0];
		CombineInstance[] m_combined = new CombineInstance[0];

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			m_vertices = (Vector3[])source.m_vertices.Clone();
			m_triangles = (int[])source.m_triangles.Clone();
			m_combined = (CombineInstance[])source.m_combined.Clone();
		}

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = value == null ? new int[0] : (int[])value.Clone(); } }
		public int vertexCount { get { return m_vertices.Length; } }

		// The instances last combined into this mesh (not in Unity; lets the host and tests see what was merged).
		public CombineInstance[] combinedInstances { get { return (CombineInstance[])m_combined.Clone(); } }

		public Bounds bounds
		{
			get
			{
				if (m_vertices.Length == 0) return new Bounds();
				Bounds b = new Bounds(m_vertices[0], Vector3.zero);
				foreach (Vector3 v in m_vertices) b.Encapsulate(v);
				return b;
			}
		}

		public void Clear() { m_vertices = new Vector3[0]; m_triangles = new int[0]; m_combined = new CombineInstance[0]; }
		public void Optimize() { }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }

		// Vertices and triangles of all the instances' meshes, moved by their matrices when useMatrices is set.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> verts = new List<Vector3>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (!ci.mesh) continue;
				int start = verts.Count;
				foreach (Vector3 v in ci.mesh.m_vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				foreach (int i in ci.mesh.m_triangles) tris.Add(start + i);
			}
			m_vertices = verts.ToArray();
			m_triangles = tris.ToArray();
			m_combined = (CombineInstance[])combine.Clone();
		}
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
