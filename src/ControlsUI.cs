/*
 * Holds the game at start behind a controls panel: startup freezes time and turns off pausing and
 * both mouse-look components, and the first Escape press (or a call to startGame) unfreezes time,
 * hides the panel and turns them back on.
 */
using UnityEngine;

public class ControlsUI : MonoBehaviour {

    public GameObject player;
    public MouseLook CamMouseLook;

    public GameObject panel;
    public Pause pause;

    /// <summary>
    /// Pause ignores Escape while this is true, and only this script's Update reacts to Escape
    /// until startGame clears it.
    /// </summary>
    public bool started = true;
	// Use this for initialization
	void Start () {
        pause = GetComponent<Pause>();

        player = GameObject.FindGameObjectWithTag("Player");
        CamMouseLook = GameObject.Find("Main Camera").GetComponent<MouseLook>();

        pause.enabled = false;
        player.GetComponent<MouseLook>().enabled = false;
        CamMouseLook.enabled = false;

        // A time scale of zero halts physics and scaled time until startGame sets it back to 1.
        Time.timeScale = 0f;

	}
	
	// Update is called once per frame
	void Update () {
	
        if(started)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                startGame();
        }
	}

    public void startGame()
    {
        Time.timeScale = 1f;
        panel.SetActive(false);
        started = false;

        player.GetComponent<MouseLook>().enabled = true;
        CamMouseLook.enabled = true;
        pause.enabled = true;
    }
}
