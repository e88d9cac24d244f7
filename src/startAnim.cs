/*
 * Intro object that, once _timer runs out, pushes itself with _fallForce and loads scene 1 five
 * seconds after starting. Impacts faster than 1 play its own sound, louder with speed, and its
 * particles.
 */
using UnityEngine;

public class startAnim : MonoBehaviour {

	public Vector3 _fallForce;
	public float _timer =1;
	private float _end = 5;

	void Start () {
	
	}
	
	void Update () {
		
		
	if (Input.GetKey(KeyCode.Escape)) {
		
		Application.Quit();
		
		}

		_timer -= Time.deltaTime;
		
		
		if (_timer <= 0) { 
			
		// The force is added on every frame after the delay, not once.
		transform.GetComponent<Rigidbody>().AddForce(_fallForce);
			
		}
		
		
		_end -= Time.deltaTime;
		
		if (_end <= 0) { Application.LoadLevel(1); }
		
		}
	
	
	void OnCollisionEnter (Collision c) {
		
		if (transform.GetComponent<AudioSource>() != null) {
				
			
			
			
				if (transform.GetComponent<Rigidbody>().velocity.magnitude > 1) {
					
					transform.GetComponent<AudioSource>().volume = Random.Range(0.8f, 1) * (transform.gameObject.GetComponent<Rigidbody>().velocity.magnitude / 17 + 0.5f) ;
					transform.GetComponent<AudioSource>().Play();
					
					GetComponent<ParticleSystem>().Play ();
					
				}
				
			
			
		}
		

	}


	
	
}
