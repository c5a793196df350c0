// Stand-in for the game engine (UnityEngine): Mathf and Random (seedable).
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Repeat(float t, float len) => Clamp(t - (float)Math.Floor(t / len) * len, 0, len);
		public static float DeltaAngle(float a, float b) { float d = Repeat(b - a, 360); return d > 180 ? d - 360 : d; }
		public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Cos(float f) => (float)Math.Cos(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
	}

	public static class Random {
		static int s;
		/// <summary>
		/// Numbers start from seed 0, so every run gives the same sequence until seed is set,
		/// unlike Unity, which picks a seed at startup.
		/// </summary>
		static System.Random r = new System.Random(0);
		/// <summary>Setting the seed makes the following numbers repeatable.</summary>
		public static int seed { get => s; set { s = value; r = new System.Random(value); } }
		public static float value => (float)r.NextDouble();
		public static float Range(float min, float max) => min + (max - min) * (float)r.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : r.Next(min, max);
	}
}
