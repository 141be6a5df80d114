// Stands in for UnityEngine.Random (plain stand-in, engine).
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random _random = new System.Random();

		public static float Range(float min, float max)
		{
			// Max is excluded; Unity includes it.
			return min + (float)_random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : _random.Next(min, max);
		}
	}
}
