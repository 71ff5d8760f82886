// Stand-in for the Unity engine (UnityEngine): Camera (draws nothing; exact screen/viewport/world mappings for its transform's position and rotation).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		float m_aspect = -1f;
		/// <summary>
		/// Setting aspect to zero or below makes the getter fall back to the ratio of pixelWidth to
		/// pixelHeight, or 1 when pixelHeight is zero. This stub has no ResetAspect, whereas Unity
		/// keeps a set aspect until ResetAspect is called.
		/// </summary>
		public float aspect { get { return m_aspect > 0f ? m_aspect : pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } set { m_aspect = value; } }

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.LiveCameras()) if (c.m_go.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera[] allCameras { get { return Engine.LiveCameras().ToArray(); } }

		// half extents of the view at distance z
		void HalfSize(float z, out float hw, out float hh)
		{
			hh = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			hw = hh * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (p - t.position);
			HalfSize(l.z, out float hw, out float hh);
			return new Vector3(hw == 0f ? 0.5f : l.x / (2f * hw) + 0.5f, hh == 0f ? 0.5f : l.y / (2f * hh) + 0.5f, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			HalfSize(v.z, out float hw, out float hh);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
			Transform t = transform;
			return t.position + t.rotation * l;
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3(r.width == 0f ? 0f : (s.x - r.x) / r.width, r.height == 0f ? 0f : (s.y - r.y) / r.height, s.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			Transform t = transform;
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), t.forward);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, near - t.position);
		}

		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}
}
