// Stand-in for the engine's YieldInstruction: what a coroutine may wait on.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
