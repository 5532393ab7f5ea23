// Stand-in for the engine's Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random s_Random = new System.Random();

		public static float Range(float min, float max)
		{
			// Both ends included, as the engine does.
			return min + (float)(s_Random.Next(0, 16777217) / 16777216.0) * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : s_Random.Next(min, max);
		}

		public static Quaternion rotationUniform
		{
			get
			{
				// Shoemake's method: uniform over all rotations.
				double u1 = s_Random.NextDouble(), u2 = s_Random.NextDouble() * 2 * Math.PI, u3 = s_Random.NextDouble() * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
