/*
 * Both info panels start hidden, ShowControls and ShowStory switch which one is visible so at most
 * one shows, and StartGame loads the scene at build index 1.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    public GameObject ControlPanel;
    public GameObject StoryPanel;

    void Start () {
        ControlPanel.SetActive(false);
        StoryPanel.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void StartGame()
    {
        Application.LoadLevel(1);
    }

    public void ShowControls()
    {
        StoryPanel.SetActive(false);
        ControlPanel.SetActive(true);
    }

    public void ShowStory()
    {
        StoryPanel.SetActive(true);
        ControlPanel.SetActive(false);
    }
}
