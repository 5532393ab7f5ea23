// Stand-in for the engine's Camera: orthographic, looking down z, the screen centred on it.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public static Camera main
		{
			get { return Object.FindObjectOfType<Camera>(); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float unitsToPixels = Screen.height / (2f * orthographicSize);
			return new Vector3(Screen.width / 2f + local.x * unitsToPixels, Screen.height / 2f + local.y * unitsToPixels, local.z);
		}
	}
}
