// Stands in for the Unity engine: Mathf and Random (a seeded generator, so runs repeat).
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
	}

	public sealed class Random
	{
		/// <summary>
		/// Every run starts from this same state, while Unity seeds its generator differently on
		/// each start unless Random.InitState is called.
		/// </summary>
		static uint _state = 1;

		// xorshift32: the same numbers from the same seed on every machine.
		static uint Next()
		{
			uint s = _state;
			s ^= s << 13;
			s ^= s >> 17;
			s ^= s << 5;
			_state = s;
			return s;
		}

		public static float value { get { return Next() / (float)uint.MaxValue; } }

		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return min + (int)(Next() % (uint)(max - min));
		}

		internal static void Reset()
		{
			_state = 1;
		}
	}
}
