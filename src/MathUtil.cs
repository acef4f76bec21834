/*
 * Static helpers: wrap an angle into a range, clamp a value to one range and remap it onto
 * another, interpolate floats, vectors and quaternions per component, and draw a uniform random
 * float.
 */
using System;
using UnityEngine;

public class MathUtil
{
	public static float ClampAngle(float angle, float angleMin, float angleMax)
	{
		// Shifts by whole turns. For example, 370 with a range of -180 to 180 becomes 10.
		while (angle > angleMax)
		{
			angle -= 360f;
		}
		while (angle < angleMin)
		{
			angle += 360f;
		}
		return angle;
	}

	public static float ClampScale(float ratio, float starta, float enda, float startb, float endb)
	{
		// Mathf.Clamp needs its minimum first, so a descending source range is clamped with its
		// ends swapped.
		if (starta < enda)
		{
			ratio = Mathf.Clamp(ratio, starta, enda);
		}
		else
		{
			ratio = Mathf.Clamp(ratio, enda, starta);
		}
		// Example: ratio 5 in the range 0 to 10, mapped onto 100 to 200, gives 0.5 and then 150.
		ratio = (ratio - starta) / (enda - starta);
		return startb + ratio * (endb - startb);
	}

	public static float LerpX(float a, float b, float ratio)
	{
		return a + (b - a) * ratio;
	}

	public static Quaternion LerpX(Quaternion aa, Quaternion bb, float ratio)
	{
		return new Quaternion
		{
			x = aa.x + (bb.x - aa.x) * ratio,
			y = aa.y + (bb.y - aa.y) * ratio,
			z = aa.z + (bb.z - aa.z) * ratio,
			w = aa.w + (bb.w - aa.w) * ratio
		};
	}

	public static Vector3 LerpX(Vector3 aa, Vector3 bb, float ratio)
	{
		return new Vector3
		{
			x = aa.x + (bb.x - aa.x) * ratio,
			y = aa.y + (bb.y - aa.y) * ratio,
			z = aa.z + (bb.z - aa.z) * ratio
		};
	}

	public static float RandomRange(float min, float max)
	{
		return min + UnityEngine.Random.value * (max - min);
	}
}
