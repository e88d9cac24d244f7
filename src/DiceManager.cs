/*
 * Carries a chosen dice count across a scene load: PickDice stores it and loads scene 7, where it
 * is passed to GameMgr.StartJustDice before this object destroys itself.
 */
using UnityEngine;

public class DiceManager : MonoBehaviour {

	private int numDice;
	private int numPlayers;
	
	void Start () {
	DontDestroyOnLoad(gameObject);
	}
	
	
	void Update () {
	
	}
	
	void OnLevelWasLoaded(int level) {
	
	if (level == 7) { GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameMgr>().StartJustDice(numDice); Destroy(gameObject); }
		
	}
	
	
	public void PickDice(int d) {
	
		numDice = d;
		Application.LoadLevel(7);
		
		
	}
	
}
