// Stand-in for the Unity engine: only the members that the rewards window calls.
namespace UnityEngine
{
	public static class Mathf
	{
		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}
	}

	public struct Color
	{
		public static Color black = new Color(0f, 0f, 0f, 1f);
		public static Color white = new Color(1f, 1f, 1f, 1f);

		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
}
