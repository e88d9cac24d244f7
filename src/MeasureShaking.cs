using UnityEngine;

/// <summary>
/// Only ShakeDetector is used. The averaging fields are not read by it.
/// </summary>
public class MeasureShaking : MonoBehaviour {
	
	public float avrgTime = 0.5f; //for how long do you want to measure the accleration
	public float peakLevel = 0.7f; //avrg measures which are greater than this count as peak and measuring restarts
	public float endCountTime = 0.6f; //countTime is ended when this time passes after the measurement is complete
	private Vector3 avrgAcc = Vector3.zero;
	public int shakeDir;
	public int shakeCount;
	private int countPos;
	private int countNeg;
	private int lastPeak;
	private int firstPeak;
	private bool counting;
	private float timer;
	

	
	public bool ShakeDetector () {
		
		// Reports a shake when acceleration magnitude is above 2. At rest it is about 1, the pull
		// of gravity, so this takes a firm shake. It is true on every frame the threshold holds.
		return (Input.acceleration.magnitude > 2);
		
	}
	
	
}
