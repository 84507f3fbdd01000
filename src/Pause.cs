/*
 * Toggles a pause menu with Escape once ControlsUI reports the game started: stop either pauses
 * (time scale 0, panel shown, both mouse-look components off) or calls Resume, which undoes each
 * of those. ControlsUI and GameOverScript disable this component, which stops its Update from
 * reading Escape.
 */
using UnityEngine;

public class Pause : MonoBehaviour {

    bool paused;

    public GameObject panel;
    public GameObject player;
    public MouseLook CamMouseLook;
    /// <summary>
    /// Taken from the same GameObject in Start, so Pause needs a ControlsUI beside it or Update
    /// fails.
    /// </summary>
    public ControlsUI ControlsUI;

	// Use this for initialization
	void Start () {

        panel.SetActive(false);

        player = GameObject.FindGameObjectWithTag("Player");
        CamMouseLook = GameObject.Find("Main Camera").GetComponent<MouseLook>();
        ControlsUI = GetComponent<ControlsUI>();
	}
	
	// Update is called once per frame
	void Update () {
        if (!ControlsUI.started && Input.GetKeyDown(KeyCode.Escape))
        {
            stop();
        }	
	}

    public void stop()
    {
        // Calling stop while paused resumes, so Escape and any caller act as a toggle.
        if(paused)
        {
            Resume();
        }

        else
        {
            Time.timeScale = 0;
            paused = true;
            panel.SetActive(true);

            player.GetComponent<MouseLook>().enabled = false;
            CamMouseLook.enabled = false;
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Resume()
    {
        panel.SetActive(false);
        // Restores normal time, undoing the zero set by stop.
        Time.timeScale = 1;
        paused = false;

        player.GetComponent<MouseLook>().enabled = true;
        CamMouseLook.enabled = true;
    }
}
