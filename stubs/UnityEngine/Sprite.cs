// Stand-in for the engine's Sprite: a named picture, no pixels.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
	}
}
