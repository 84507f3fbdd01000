/*
 * Shows the death or victory panel once its flag is set elsewhere, since ExitPortal sets victory
 * and NewWander sets death; while a flag stays true, each frame disables pausing and both
 * mouse-look components and holds time at zero.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour {
    public bool death;
    public GameObject DeathPanel;
    public GameObject VictoryPanel;
    public Pause pause;

    public GameObject player;
    public MouseLook CamMouseLook;

    public bool victory;

    // Use this for initialization
    void Start () {
        DeathPanel.SetActive(false);
        VictoryPanel.SetActive(false);
        pause = GetComponent<Pause>();

        player = GameObject.FindGameObjectWithTag("Player");
        CamMouseLook = GameObject.Find("Main Camera").GetComponent<MouseLook>();
	}
	
	// Update is called once per frame
	void Update () {

        // Checked every frame rather than once, so the freeze is reapplied for as long as the flag
        // stays set; both blocks can run in the same frame.
        if (victory)
        {
            pause.enabled = false;
            VictoryPanel.SetActive(true);
            Time.timeScale = 0;
            player.GetComponent<MouseLook>().enabled = false;
            CamMouseLook.enabled = false;
        }

	    if(death)
        {
            pause.enabled = false;
            DeathPanel.SetActive(true);
            Time.timeScale = 0;
            player.GetComponent<MouseLook>().enabled = false;
            CamMouseLook.enabled = false;
        }
	}

    public void Quit()
    {
        Application.Quit();
    }

    public void Restart()
    {
        // Loads the scene at build index 0, which discards every flag and timer held in the
        // current scene.
        Application.LoadLevel(0);
    }
}
