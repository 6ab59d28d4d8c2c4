// Stand-in for the game engine (UnityEngine): Random, one shared generator the host can seed; not the engine's code.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed = Environment.TickCount;
		static System.Random generator = new System.Random(currentSeed);

		public static void InitState(int seed)
		{
			currentSeed = seed;
			generator = new System.Random(seed);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)generator.NextDouble();
		}

		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			return min < max ? generator.Next(min, max) : generator.Next(max + 1, min + 1);
		}
	}
}
