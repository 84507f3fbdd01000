/*
 * Marks the game as won when any collider enters this trigger, by setting victory on the
 * GameOverScript of the object tagged UICanvas, and plays the victory clip once.
 */
using UnityEngine;

public class ExitPortal : MonoBehaviour {
    public GameOverScript gameOverScript;
    public Transform UICanvas;

    public AudioClip victoryClip;
    bool victoryClipPlayed;

    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider collisionObject)
    {
        UICanvas = GameObject.FindGameObjectWithTag("UICanvas").transform;
        gameOverScript = UICanvas.GetComponent<GameOverScript>();
        gameOverScript.victory = true;

        // Without this flag, every later entry would replay the clip.
        if (!victoryClipPlayed)
        {
            audio.PlayOneShot(victoryClip);
            victoryClipPlayed = true;
        }
    }
}
