// Stand-in for the engine's PlayerPrefs: kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		public static void SetInt(string key, int value)
		{
			s_Values[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return s_Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			s_Values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return s_Values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
		}

		public static void DeleteAll()
		{
			s_Values.Clear();
		}
	}
}
