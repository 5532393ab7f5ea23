// Stand-in for the engine's WaitForEndOfFrame: resumes at the next coroutine pass of the loop.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
