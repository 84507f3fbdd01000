/*
 * Counts the player in and out of this trigger through SprintAndCrouchComponent.hidden, so enter
 * and exit events need to pair up for the count to return to zero.
 */
using UnityEngine;

public class StealthElement : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    void OnTriggerEnter(Collider collisionObject)
    {
        if (collisionObject.tag == "Player")
        {
            collisionObject.GetComponent<SprintAndCrouchComponent>().hidden++;
        }
    }

    void OnTriggerExit(Collider collisionObject)
    {
        if (collisionObject.tag == "Player")
        {
            collisionObject.GetComponent<SprintAndCrouchComponent>().hidden--;
        }
    }
}
