using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Touch-driven weapon: holding the fire zone fires at fireRate, tapping the reload zone refills
/// one magazine, and spread (triggerTime) grows while firing and shrinks when idle.
/// </summary>
public class WeaponPistolAndScar : MonoBehaviour
{
	public const int ZONE_FIRE = 3;
	public const int ZONE_RELOAD = 2;
	public TouchController touchCtrl;
	public int damage = 50;									// Enemy hit damage

	public int bulletsPerMag = 50;							// The amount of bullets in each magazine
	public int magazines = 5;								// The amount of magazines

	private float fireRate = 0.1f;							// The delay time between shoots
	public float fireRateFirstMode = 0.1f;					// The fire rate for the first fire mode
	public float fireRateSecondMode = 0.1f;					// The fire rate for the second fire mode

	public float reloadTime = 3;							// The time after the weapon reloading
	public float reloadAnimSpeed = 1.2f;	  				// The speed of the reload animation

	public float drawTime = 1.5f;							// The wait time before the player can shoot again after drawing weapon.

	public float range = 250.0f;							// The distance the player can shoot
	public float force = 200.0f;							// The force applied to the object hit
	
	public GameObject bullet;								// The prefab of the bullet

	// How inaccurate the gun is.(x=Horizontal.Y=Vertical)Normal is small(Ex:0.05.0.01).Set big numbers to have a big bullets deviation
	private float baseInaccuracy;							
	private float baseInaccuracyAIM = 0.005f; 
	private float baseInaccuracyHIP = 1.5f;
	
	// How much the inaccuracy increases or decreases over time 
	private float inaccuracyIncreaseOverTime = 0.2f; 
	private float inaccuracyDecreaseOverTime = 0.5f;
	
	// How inaccurate the gun can get
	private float maximumInaccuracy;
	private float maxInaccuracyHIP = 5.0f; 
	private float maxInaccuracyAIM = 1.0f; 
	
	//The gun inaccuracy will start at this base value, it will get inaccurate more and more over time if you shoot.
	private float triggerTime = 0.05f; 
	
	// How fast the camera smoothly goes when aiming or not aiming
	public float aimSpeed = 0.25f; 
	public float zoomSpeed = 0.5f; 
	
	//How much the camera field of view is zoomed when aiming
	public float FOV = 40.0f; 
	
	// Are we aiming?
	private bool aiming; 

	// The animations songs.
	public GameObject weaponAnim;		// The animations
	public GameObject Blood;							// The blood appeared after shooting enemies with white color
	public GameObject untagged;							// The bullet hole

	// The sounds played.
	public AudioClip soundDraw;							// Draw sound
	public AudioClip soundEmpty;						// Empty gun sound
	public AudioClip soundFire;							// The sound played when you shoots
	public AudioClip soundReload;						// The sound played when you reloads

	public LayerMask layerMask;

	// Flashes randomly when the gun fires.
	public Renderer muzzleFlash;							 
	public Light muzzleLight;
	
	// Variable
	private Vector3 curVect; 
	
	private int bulletsLeft;								// The bullets left in the magazine
	private float nextFireTime;								// Fire timer
	private bool reloading;									// Are we reloading
	private bool draw;										// Are we drawing weapon
	private bool playing;									// Are playing an audio
	public bool selected;									// Does the player have the weapon selected 	
	private bool isFiring;
	private bool bursting;
	private GameObject player;
	private bool flag;
	private Text textBullet;
	
	//Init
	void Start()
	{
		player = GameObject.FindWithTag("Player");
		// Set the flash on the gun to be disabled
		muzzleFlash.enabled = false;
		muzzleLight.enabled = false;
		
		textBullet = GameObject.Find("Canvas").transform.FindChild("TextBullet").GetComponent<Text>();
		// This makes the idle animation loop forever
		weaponAnim.GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
		
		// Set the full amount of bullets in the magazine
		bulletsLeft = bulletsPerMag;	
		textBullet.text = "" + bulletsLeft;
		// The weapon draw sound and animation
		DrawWeapon();
		}
	//Update
	void Update()
	{
		// Fire is checked every frame while pressed, so holding the zone keeps firing; isFiring is
		// set only when ammo remains so an empty gun does not widen the spread.
		TouchZone fireZone = touchCtrl.GetZone(ZONE_FIRE);
		if (fireZone.UniPressed(true, false))
		{
			fireSemi();
			if(bulletsLeft>0){
				isFiring = true;
			}
		}
		TouchZone reloadZone = touchCtrl.GetZone(ZONE_RELOAD);
		// Only a fresh press starts Reload; the reloading flag inside it also drops repeat starts.
		if (reloadZone.JustUniPressed(false, false))
		{
			StartCoroutine("Reload");
		}
	}
	//Fixed update
	
	private int m_LastFrameShot = -10;
	private float adjustMaxCroshairSize = 6f;
	/// <summary>
	/// Spread is clamped each physics step between the base and maximum for the current aim mode,
	/// e.g. hip fire keeps triggerTime within 1.5 to 5.0.
	/// </summary>
	void FixedUpdate()
	{    
		if ( aiming ) {
			maximumInaccuracy = maxInaccuracyAIM;
			baseInaccuracy = baseInaccuracyAIM;
		} else {
			maximumInaccuracy  = maxInaccuracyHIP;
			baseInaccuracy = baseInaccuracyHIP;
		}
		//Check if the player is running
		if (player.GetComponent<Rigidbody>().velocity.magnitude > 3){
			// Above speed 3 the spread grows by 0.5 per step; at exactly 3 it neither grows from
			// running nor shrinks.
			triggerTime += inaccuracyDecreaseOverTime; 
		}			
		
		//Check if the gun is fired
		if (isFiring){
			triggerTime += inaccuracyIncreaseOverTime;
		}else if (player.GetComponent<Rigidbody>().velocity.magnitude < 3){
			triggerTime -= inaccuracyDecreaseOverTime;
		}

		if ( triggerTime >= maximumInaccuracy )
			triggerTime = maximumInaccuracy;
		
		if ( triggerTime <= baseInaccuracy )
			triggerTime = baseInaccuracy;

		// isFiring is cleared whenever a shot is still cooling down, so the spread only grows on
		// steps taken after the cooldown has passed.
		if (nextFireTime > Time.time){
			isFiring = false;
		}
	}
	
	//LateUpdate
	void LateUpdate()
	{
		//Show muzzle flash when firing
		if (m_LastFrameShot == Time.frameCount){ 
			muzzleFlash.transform.localRotation = Quaternion.AngleAxis(Random.value * 360, Vector3.forward); 
			muzzleFlash.enabled = true; 
			muzzleLight.enabled = true; 
		}else{ 
			muzzleFlash.enabled = false; 
			muzzleLight.enabled = false; 
		}
	}
	//Fire one bullet
	void fireSemi(){
		// An empty gun plays the click; while reloading with ammo left, the press is just ignored.
		if(reloading || bulletsLeft <= 0){
			if(bulletsLeft == 0){
				StartCoroutine(OutOfAmmo());
			}
			return;
		}

		// If there is more than one bullet between the last and this frame
		// Reset the nextFireTime
		if (Time.time - fireRate > nextFireTime)
			nextFireTime = Time.time - Time.deltaTime;

		// Keep firing until we used up the fire time
		while( nextFireTime < Time.time) {	
			StartCoroutine(fireOneBullet());
			nextFireTime = Time.time + fireRate;             
		}
	}
	//Fire bullet
	IEnumerator fireOneBullet(){
		// While drawing, the shot is dropped and no bullet is spent.
		if(nextFireTime <= Time.time && !draw){
		// Direction with spread.
	        Vector3 direction = transform.TransformDirection(new Vector3(Random.Range(-0.01f, 0.01f) * triggerTime, Random.Range(-0.01f, 0.01f) * triggerTime, 1));
			Vector3 scarGunPos = transform.position;
			RaycastHit hit;
			// If hit
			if (Physics.Raycast (scarGunPos, direction, out hit, range, layerMask.value)) {
				Vector3 contact = hit.point;
				Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
				// Apply a force to the rigidbody we hit
				if (hit.rigidbody) 
					hit.rigidbody.AddForceAtPosition(force * direction, hit.point);
				if (hit.transform.tag == "Terrain") {
				// Hit the other gameobject
					GameObject bulletHoleInstance = (GameObject)Instantiate (untagged, contact, rotation);
					hit.collider.SendMessageUpwards ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
					bulletHoleInstance.transform.parent = hit.transform;
				}
				if(hit.transform.tag == "Enemy"){
				// Damage the target
					hit.collider.SendMessageUpwards ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
				
					// Blood spawns after a short delay; the second raycast pushes the body again
					// after damage is applied.
					yield return new WaitForSeconds(0.01f);
					GameObject bloodHole = (GameObject)Instantiate(Blood, contact, rotation);
		            if (Physics.Raycast (scarGunPos, direction, out hit, range, layerMask.value))
						if(hit.rigidbody)
					hit.rigidbody.AddForceAtPosition(force * direction, hit.point);
				}
			}
			PlayAudioClip(soundFire, transform.position, 1.0f);
			m_LastFrameShot = Time.frameCount;
			weaponAnim.GetComponent<Animation>().Rewind("shoot1");
			weaponAnim.GetComponent<Animation>().Play("shoot1");
			// Ammo is spent after the possible wait above, so a hit on an enemy lowers the counter
			// a little later than a miss.
			bulletsLeft--;
			textBullet.text = "" + bulletsLeft;
			yield return null;
		}
		else{
			if(bulletsLeft <= 0){
				StartCoroutine(OutOfAmmo());
			}
		}
	}

	//Play sound
	void PlayAudioClip(AudioClip clip, Vector3 position, float volume) {
	GameObject go = new GameObject("One shot audio");

	// Set the position of the audio
	go.transform.position = position;
	
	// Add an audioSource
	AudioSource source = go.AddComponent <AudioSource>();

	// Set the clip, volume and pitch
	source.clip = clip;
	source.volume = volume;
	// Random pitch of plus or minus five percent keeps repeated shots from sounding identical.
	source.pitch = Random.Range (0.95f, 1.05f);

	//Play the audio
	source.Play (); 

	// Destroy the gameObject after the clip length
	Destroy(go, clip.length);
	}
	
	//Show the out of ammo and play no ammo sound
	IEnumerator OutOfAmmo() {
		// playing limits the empty click to one per 0.2 seconds while the trigger is held.
		if(reloading == false && playing == false){
			playing = true;
			PlayAudioClip(soundEmpty, transform.position, 1.0f);
			weaponAnim.GetComponent<Animation>().Rewind("shoot1");
			weaponAnim.GetComponent<Animation>().Play("shoot1");
			yield return new WaitForSeconds(0.2f);
			playing = false;
		}
	}
	//Reload
	IEnumerator Reload() {
		// If we are not reloading
		if(reloading == false){
			reloading = true;
		// Check if we are out of ammo
			if(magazines > 0 && bulletsLeft != bulletsPerMag) {
				// play the animation
				weaponAnim.GetComponent<Animation>()["reload"].speed = reloadAnimSpeed;
				weaponAnim.GetComponent<Animation>().CrossFade("reload");
				PlayAudioClip(soundReload, transform.position, 1.0f);
				// Wait for reload animation to end
				yield return new WaitForSeconds(reloadTime);
				// Back to idle
				weaponAnim.GetComponent<Animation>().CrossFade("idle");
				// Refill the magazine
                bulletsLeft = bulletsPerMag;
				magazines--;
				textBullet.text = ""+bulletsLeft;
				// We can fire again
			}
			// Cleared even when no reload happened, so the flag cannot stay stuck.
			reloading = false;
            isFiring = false;
		}
	}
	
	//Draw weapon
	void DrawWeapon() {
		StartCoroutine (DrawWeaponRoutine ());
	}
	IEnumerator DrawWeaponRoutine(){
		draw = true;
		PlayAudioClip (soundDraw, transform.position, 1.0f);
		weaponAnim.GetComponent<Animation> ().Play ("mdraw");
		yield return new WaitForSeconds (drawTime);
		draw = false;
		// Reloading is cleared here too, so the gun is usable after the draw wait of drawTime
		// seconds.
		reloading = false;
		selected = true;
	}
}
