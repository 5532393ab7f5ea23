// Stand-in for the engine's UI Toggle.
namespace UnityEngine.UI
{
	public class Toggle : Behaviour
	{
		public bool isOn { get; set; }
	}
}
