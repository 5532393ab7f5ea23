// Stand-in for the engine's AsyncOperation: done when the work behind it has finished.
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal Task m_Task;

		public bool isDone
		{
			get { return m_Task == null || m_Task.IsCompleted; }
		}
	}
}
