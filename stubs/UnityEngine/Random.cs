// Stand-in for the Unity engine: Random (seedable, repeatable).
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// With this fixed seed, every run repeats the same sequence unless InitState is called,
		/// while Unity seeds its generator differently at each start.
		/// </summary>
		static System.Random rng = new System.Random(12345);
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
