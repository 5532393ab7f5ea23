// Stand-in for the engine's SystemInfo.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		/// <summary>
		/// Settable, unlike Unity.
		/// </summary>
		public static string deviceUniqueIdentifier { get; set; } = Environment.MachineName;
	}
}
