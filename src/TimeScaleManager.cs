/*
 * Keeps a shared speed rate and applies it to Unity's Time.timeScale.
 */
using UnityEngine;

public class TimeScaleManager {
	
	public static float rate = 1.0f;

	public static void SetRate(float rate) {
		TimeScaleManager.rate = rate;
		Time.timeScale = TimeScaleManager.rate;
	}
}
