/*
 * Blinks the attached UI Image, showing and hiding it for 0.3 seconds each; deactivating the
 * object stops the loop and OnEnable restarts it visible.
 */
using UnityEngine;
using System.Collections;

public class FlashImage : MonoBehaviour {

	Coroutine run;

	void OnEnable()
	{
		run= StartCoroutine (Flash());
	}
    IEnumerator Flash()
    {
        while (true)
        {
            GetComponent<UnityEngine.UI.Image>().enabled = true;
            yield return new WaitForSeconds(.3f);
            GetComponent<UnityEngine.UI.Image>().enabled = false;
            yield return new WaitForSeconds(.3f);
        }
    }
    void Update()
    {

    }
}
