using System.Collections;
using UnityEngine;

public static class Utils
{
	// waits in real time, whatever Time.timeScale is
	public static IEnumerator WaitForRealTime(float delay)
	{
		float end = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}
}
