/*
 * Throws a physics die with a random force and spin, waits for it to settle, then reads which
 * child face sits highest and may lock that die. Roll starts a 0.2 s delay. After it, Update sets
 * _rolled and watches the velocity until the die is almost still. It then rethrows the die if it
 * rests at or above 1.09, or reads the face and allows tapping. Other code reads the public
 * _rolled to tell when every die has stopped.
 */
using UnityEngine;

public class Dice : MonoBehaviour {
	
	public GameObject edges;//dahil mga ligte sa gilid sa dice pati cg mga ammbotan.
	public int _upside;
	private bool _timing;
	private float _timer = 0.2f;
	private float _maxY;
	public bool _rolled;
	private bool _locked;
	private GameObject _upColor;
	private Material _defaultColor;
	private AudioSource[] allAudioSources;
	private bool _firstRoll = true;
	private bool tappable;//kinahanglan nimo i tapp pag dili na mag moo ang dice.
	
	
	void Start () {
		
		_defaultColor = GetComponent<MeshRenderer>().material;
		
	}


	void Update () 
	{
	
		if (!_locked && !_rolled && Input.GetKeyUp (KeyCode.Space)) { Roll(); }
		
		if (_timing) {
			
			_timer -= Time.deltaTime;
			
			// The delay keeps the settle check below off until the force from AddForce has had
			// time to move the die.
			if (_timer <= 0) {
				
				_timing = false;
				_timer = 0.2f;
				_rolled = true;
				
			}
			
		}
		
		if (_rolled) {
			
			Vector3 _velocity = transform.gameObject.GetComponent<Rigidbody>().velocity;
			if (_velocity.magnitude < 0.0001f)
			{	
				
				if (transform.position.y >= 1.09f) //pag sa lamesa kahit mag moo na, mag moo uli kay nag karag sa butang.
				{
					
					_rolled = false;
					Roll();
					
					
				} else {
					
					tappable = true;
					_rolled = false;
					GetUpSide();
					transform.GetComponent<Rigidbody>().freezeRotation = true;
					
					
					if (_upside == 1 && Application.loadedLevel != 7) {
						
						_locked = true;
						GetComponent<MeshRenderer>().material = _upColor.GetComponent<MeshRenderer>().material;
						transform.gameObject.GetComponent<Rigidbody>().freezeRotation = true;									
						
					}
	
				}					
			
					
			}
			
		}
		
		
		
	}
	
	public void Roll () {
		
			
		if (_firstRoll) { _firstRoll = false; } // kung first roll pa, wala pa sya palanit.
		
		if (!_locked && !_rolled) {		
			
			transform.GetComponent<Rigidbody>().freezeRotation = false;
			tappable = false;
			_timing = true;
			
			
			//assign random force.
			Vector3 _angForce = new Vector3(Random.Range(-3000, 3000), Random.Range(-3000, 3000), Random.Range(-3000, 3000));
			Vector3 _Force = new Vector3(Random.Range(-1500, 1500), Random.Range(1100, 1200), Random.Range(-1500, 1500));
			
			//pag medyo gamay ang force, kadaghanan ang power.
			if (_Force.magnitude < 500)
			{
				_Force *= 4;
					
			} else if (_Force.magnitude < 700) {
					
				_Force *= 3;
					
			}
			
			// Example: an angular force of (300, -400, 200) has magnitude about 539, so it becomes
			// (1200, -1600, 800).
			if (_angForce.magnitude < 800) { _angForce *= 4; }
			
			
			//palain na.
			transform.gameObject.GetComponent<Rigidbody>().AddForce(_Force);
			transform.gameObject.GetComponent<Rigidbody>().AddTorque(_angForce);
			
			//dust par-ticle.  (crappy trail)
			GetComponent<ParticleSystem> ().Play ();
			
				
		}


	}
	
	
	public int GetUpSide (){
		
		_maxY = 0;
		
		foreach (Transform face in transform) {
			
						
		// _maxY starts at 0, so only children above world y 0 count; if none are, _upside and
		// _upColor keep their last values. The tag's fifth character must be a digit or int.Parse
		// throws.
		if (face.position.y > _maxY) { _maxY = face.position.y; 
				_upside = int.Parse(face.tag.Substring(4,1));
				_upColor = face.gameObject;
			}
				
				
		}
		
		return _upside;
		
		
		
	}
	
	void OnMouseDown() {
		
		GetUpSide();
				
		// A tap locks only a settled die after the first roll; otherwise a tap on a resting die
		// unlocks it, except a 1 outside scene 7, which stays locked.
		if (!_rolled && !_locked && !_firstRoll && tappable) {
				
			_locked = true;
			transform.gameObject.GetComponent<Rigidbody>().freezeRotation = true;
			GetComponent<MeshRenderer>().material = _upColor.GetComponent<MeshRenderer>().material;
								
					
			
		} else if (!_rolled) {
			
		if (_upside != 1 || Application.loadedLevel == 7) {													
		
			_locked = false;
			transform.gameObject.GetComponent<Rigidbody>().freezeRotation = false;
			GetComponent<MeshRenderer>().material = _defaultColor;
				
			}
				
		}
			
	}

	void OnCollisionEnter(Collision c) {
		
		if (c.transform.GetComponent<AudioSource>() != null){
		
		
			if (!c.transform.GetComponent<AudioSource>().isPlaying)	
			{
				
				if (GetComponent<Rigidbody>().velocity.magnitude > 0.008f) {
					
					StopAllAudio();
					// At speed 8.5 the speed factor is 1, so volume falls between 0.8 and 1;
					// StopAllAudio runs first so this source gets its full value.
					c.transform.GetComponent<AudioSource>().volume = Random.Range(0.8f, 1) * (transform.gameObject.GetComponent<Rigidbody>().velocity.magnitude / 17 + 0.5f) ;
					c.transform.GetComponent<AudioSource>().Play();
					
				}
				
			}
			
		}
		

	}


	
	
	
	
	private void StopAllAudio(){
		
		allAudioSources =FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
				
		foreach(AudioSource a in allAudioSources){
			
			// Each call scales the matched sources again, so repeated impacts compound: 1, then
			// 0.12, then 0.0144.
			if (a.gameObject.name != "Main Camera" && a.gameObject.name != "Effect") { a.volume = a.volume * 0.12f; }
			
		}

		
	}
	
	
	
	
}
