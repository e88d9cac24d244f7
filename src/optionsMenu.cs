/*
 * Options panel that survives scene loads and, after each load, moves under the object named
 * Canvas so it stays part of that scene's UI. Its buttons toggle audio pause and panels, quit, or
 * start a new game through GameMgr.
 */
using UnityEngine;

public class optionsMenu : MonoBehaviour {


	public GameObject optionsBG;
	public GameObject scoring;
	private GameObject currentCanvas;
	
	void Start () {
	DontDestroyOnLoad(gameObject);
	Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
	}

	void OnLevelWasLoaded(int l) {
	
		currentCanvas = GameObject.Find("Canvas");
	
		if (currentCanvas != null) {

			transform.parent = currentCanvas.transform;
		
						
		}
		
	}

	void Update () {
	
	}
	
	public void TurnOffAudio() {
	
		AudioListener.pause = !AudioListener.pause;
		
	}
	
	public void OpenMenu() {
		
		optionsBG.SetActive (!optionsBG.activeSelf);
		
		
		
	}
	
	public void MainMenu() {
		
		GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameMgr>().StartNew();
		
	}
	
	public void OpenScoring() {
	
		scoring.SetActive (!scoring.activeSelf);
	}
	
	public void Exit() {
		
		Application.Quit();
		
	}
	
	
}
