/*
 * Returns a random index weighted by the values, so weights {1,3} pick index 1 about 75% of the
 * time.
 */
using UnityEngine;

public class Choice
{
	public static int GetChoice(float[] target)
	{
		float sum = 0;
		foreach (float choice in target)
			sum += choice;
		float random = Random.Range(0f, sum);
		float now = 0;
		int i = 0;
		foreach (float choice in target)
		{
			now += choice;
			if (random < now)
				break;
			i++;
		}
		return i;
	}
}
