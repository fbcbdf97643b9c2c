// Stand-in for the engine's Camera: the projection between world, screen and viewport. It looks
// along its transform's +Z; screen (0, 0) is bottom-left and (Screen.width, Screen.height) top-right;
// a screen point's z is the distance along the camera's forward.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
		public bool orthographic;
		public int cullingMask = -1;

		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				return EngineHost.Objects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
					.SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
			}
		}

		// Camera space as in the engine: looking down -Z, scale left out.
		public Matrix4x4 cameraToWorldMatrix { get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1, 1, -1)); } }

		// Half width and half height of the view at distance z along forward.
		Vector2 HalfView(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		Vector3 ToLocal(Vector3 screen, float z)
		{
			Vector2 half = HalfView(z);
			return new Vector3((screen.x / Screen.width * 2 - 1) * half.x, (screen.y / Screen.height * 2 - 1) * half.y, z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * ToLocal(position, position.z); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView(p.z);
			return new Vector3((p.x / half.x + 1) * 0.5f * Screen.width, (p.y / half.y + 1) * 0.5f * Screen.height, p.z);
		}

		// From the near plane, through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 o = ToLocal(position, nearClipPlane);
			Quaternion r = transform.rotation;
			return new Ray(transform.position + r * o, orthographic ? r * Vector3.forward : r * o);
		}
	}
}
