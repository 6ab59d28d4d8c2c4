/*
 * Produces time-driven smooth noise from one shared, lazily created FractalNoise. Each vector axis
 * samples it with a different second argument, and the float version slows time by a further
 * factor of 100.
 */
using UnityEngine;

public class SmoothRandom
{

	static private FractalNoise s_Noise;

	public static Vector3 GetVector3 (float speed)
	{
		float noise = Time.time * 0.01f * speed;
		Vector3 smoothRand = new Vector3 (
				Get ().HybridMultifractal(noise, 15.73f, 0.58f),
				Get ().HybridMultifractal(noise, 63.94f, 0.58f),
				Get ().HybridMultifractal(noise, 0.2f, 0.58f)
		);
		return smoothRand;
	}

	public static float Get (float speed)
	{
		float noise = Time.time * 0.01f * speed;
	 	return Get ().HybridMultifractal(noise * 0.01f, 15.7f, 0.65f);
	}

	static FractalNoise Get ()
	{
		if (s_Noise == null)
			s_Noise = new FractalNoise (1.27f, 2.04f, 8.36f);
		return s_Noise;
	}
}
