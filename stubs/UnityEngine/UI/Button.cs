// Stand-in for the engine's UI Button; its click is the scene's wiring, done by whoever runs it.
namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
	}
}
