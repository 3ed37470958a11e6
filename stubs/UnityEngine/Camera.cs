// Stand-in for Unity's Camera: an orthographic view looking along +z, mapping world points to screen pixels.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera on an active scene object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.sceneObjects)
				{
					if (go.destroyed || !go.activeInHierarchy)
						continue;
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		// Screen (0,0) is bottom left, (width,height) top right; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (orthographicSize * aspect) * Screen.width * 0.5f + Screen.width * 0.5f,
				(p.y - c.y) / orthographicSize * Screen.height * 0.5f + Screen.height * 0.5f, p.z - c.z);
		}
	}
}
