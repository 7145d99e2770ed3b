// Stand-in for NGUI's NGUITools (library not available here): the helpers the code calls.
using UnityEngine;

public static class NGUITools
{
	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}
}
