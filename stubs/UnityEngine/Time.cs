// Stand-in for the engine's Time, advanced by PlayerLoop.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }
	}
}
