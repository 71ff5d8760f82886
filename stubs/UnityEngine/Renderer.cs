// Stand-in for the Unity engine (UnityEngine): Renderer and its kinds (mesh, skinned mesh, particles); they keep materials and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_materials;
		int m_instancedFor;   // instance id of the renderer that owns copies of its materials (0: shared ones)
		bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		// A renderer that was never given materials holds one blank material.
		Material[] Shared() { return m_materials ?? (m_materials = new Material[] { new Material() }); }

		// As in Unity, material/materials give this renderer its own copies on first use.
		Material[] Owned()
		{
			Material[] mats = Shared();
			if (m_instancedFor != GetInstanceID())
			{
				mats = (Material[])mats.Clone();
				for (int i = 0; i < mats.Length; i++)
					if (mats[i]) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
				m_materials = mats;
				m_instancedFor = GetInstanceID();
			}
			return mats;
		}

		public Material sharedMaterial
		{
			get { Material[] m = Shared(); return m.Length > 0 ? m[0] : null; }
			set { SetFirst(value); m_instancedFor = 0; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Shared().Clone(); }
			set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); m_instancedFor = 0; }
		}

		public Material material
		{
			get { Material[] m = Owned(); return m.Length > 0 ? m[0] : null; }
			set { SetFirst(value); m_instancedFor = GetInstanceID(); }
		}

		public Material[] materials
		{
			get { return (Material[])Owned().Clone(); }
			set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); m_instancedFor = GetInstanceID(); }
		}

		void SetFirst(Material value)
		{
			Material[] m = Shared().Length > 0 ? (Material[])Shared().Clone() : new Material[1];
			m[0] = value;
			m_materials = m;
		}

		// World axis-aligned box around the object: a unit box (or the text of a TextMesh) under the transform's rotation and lossy scale.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 size = Vector3.one, localCenter = Vector3.zero;
				TextMesh text = GetComponent<TextMesh>();
				if (text != null) text.GetLocalBounds(out localCenter, out size);
				return Bounds.Around(t, t.position + t.rotation * Vector3.Scale(localCenter, t.lossyScale), size);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer { }
}
