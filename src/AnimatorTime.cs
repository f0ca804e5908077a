using UnityEngine;

public class AnimatorTime : MonoBehaviour {

    // Use this for initialization
    void Start () {
        this.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
    }
	
	// Update is called once per frame
	void Update () {

	}
}
