// Stands in for the engine's standard fractal noise script (written for this project from its caller SmoothRandom); not the engine's code.
using UnityEngine;

/// <summary>
/// Fractal sums of a 2D gradient noise. HybridMultifractal adds octaves whose weight follows the
/// octaves before it: h sets how fast the octaves' amplitudes fall, lacunarity the frequency step
/// between octaves, octaves how many (a fraction adds part of one more), and offset lifts each
/// octave's noise before it weighs the next.
/// </summary>
public class FractalNoise
{
	private readonly int[] perm = new int[512];
	private readonly float[] exponents;
	private readonly float lacunarity;
	private readonly float octaves;

	public FractalNoise(float h, float lacunarity, float octaves)
	{
		this.lacunarity = lacunarity;
		this.octaves = octaves;

		// Amplitude of octave i is lacunarity^(-i*h).
		exponents = new float[(int)octaves + 1];
		float frequency = 1.0f;
		for (int i = 0; i < exponents.Length; i++)
		{
			exponents[i] = Mathf.Pow(frequency, -h);
			frequency *= lacunarity;
		}

		// A fixed shuffle, so every run and every peer gets the same noise without touching the
		// game's random numbers.
		int[] p = new int[256];
		for (int i = 0; i < 256; i++)
		{
			p[i] = i;
		}
		uint state = 12345u;
		for (int i = 255; i > 0; i--)
		{
			state = state * 1664525u + 1013904223u;
			int j = (int)((state >> 8) % (uint)(i + 1));
			int swap = p[i];
			p[i] = p[j];
			p[j] = swap;
		}
		for (int i = 0; i < 512; i++)
		{
			perm[i] = p[i & 255];
		}
	}

	/// <summary>
	/// Gradient noise in about -1..1, 0 at every whole-number point.
	/// </summary>
	private float Noise(float x, float y)
	{
		int xi = Mathf.FloorToInt(x);
		int yi = Mathf.FloorToInt(y);
		float xf = x - xi;
		float yf = y - yi;
		int X = xi & 255;
		int Y = yi & 255;

		float n00 = Gradient(perm[perm[X] + Y], xf, yf);
		float n10 = Gradient(perm[perm[X + 1] + Y], xf - 1, yf);
		float n01 = Gradient(perm[perm[X] + Y + 1], xf, yf - 1);
		float n11 = Gradient(perm[perm[X + 1] + Y + 1], xf - 1, yf - 1);

		float u = Fade(xf);
		float v = Fade(yf);
		return Mathf.Lerp(Mathf.Lerp(n00, n10, u), Mathf.Lerp(n01, n11, u), v);
	}

	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (Noise(x, y) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;

		int i = 1;
		for (; i < (int)octaves; i++)
		{
			if (weight > 1.0f)
			{
				weight = 1.0f;
			}
			float signal = (Noise(x, y) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}

		float remainder = octaves - (int)octaves;
		if (remainder > 0)
		{
			result += remainder * Noise(x, y) * exponents[i];
		}
		return result;
	}

	// 6t^5 - 15t^4 + 10t^3: smooth at the cell edges in value and slope.
	private static float Fade(float t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	// One of eight directions, dotted with the offset from the cell corner.
	private static float Gradient(int hash, float x, float y)
	{
		switch (hash & 7)
		{
			case 0: return x + y;
			case 1: return -x + y;
			case 2: return x - y;
			case 3: return -x - y;
			case 4: return x;
			case 5: return -x;
			case 6: return y;
			default: return -y;
		}
	}
}
