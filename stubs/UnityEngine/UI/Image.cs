// Stand-in for the engine's UI Image.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;
	}
}
