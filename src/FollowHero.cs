/*
 * Copies pc's world position to this transform in every LateUpdate.
 */
using UnityEngine;

public class FollowHero : MonoBehaviour {
    [SerializeField]
    private Transform pc;
    void Start() {

    }

    void Update() {
    }
    private void LateUpdate() {
        transform.position = pc.position;
    }
}
