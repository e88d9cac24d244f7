/*
 * Scene-local button handler that forwards clicks to the persistent GameMgr found by the
 * GameManager tag in Start; FirstRoll hides the clicked button before rolling.
 */
using UnityEngine;

public class LevelMgr : MonoBehaviour {
	GameObject _mgr;
	
	void Start () {
	// With no manager present _mgr stays null, and the forwarding methods below need it.
	if (GameObject.FindGameObjectWithTag ("GameManager") != null) {
	_mgr = GameObject.FindGameObjectWithTag("GameManager");
			
			}
		
	}
	
	

	void Update () {
	
	}
	
	public void FirstRoll (GameObject button){
		
		button.SetActive(false);
		RollAll();
				
		
	}
	
	public void RollAll () {
				
		_mgr.GetComponent<GameMgr>().RollAll();
		
	}

	public void KeepScore () {
		
		_mgr.GetComponent<GameMgr>().KeepScore();
		
	}
	
	public void Continue () {
		
		_mgr.GetComponent<GameMgr>().Continue();
		
	}
	
	public void NewGame() {
		
		_mgr.GetComponent<GameMgr>().StartNew();
		
	}
	
	public void FinishTutorial() {
		
		Application.LoadLevel(2);
	
	}
	
	public void PickPlayers(int p) {
	
		_mgr.GetComponent<GameMgr>()._players = p;
		Application.LoadLevel(7);
		
	}
	
	public void NextJustDice() {
	
		_mgr.GetComponent<GameMgr>().NextJustDice();
		
	}
	
	
}
