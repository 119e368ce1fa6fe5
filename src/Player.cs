/*
 * Controls the player: holding the button pushes it up and right under light gravity, and
 * releasing switches to heavy gravity once it has left the platform. Trigger contacts drive the
 * rest by layer: a landing scores, raises OnStandPlatform and makes the platform dip; missing an
 * edge or touching a dangerous layer starts a death; the kill zone ends the game. ResetPlayer must
 * run first, as it fetches the camera follower and places the body.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MelvoVel.Foundation;

public class Player : MonoBehaviour {

	/// <summary>
	/// Subscribers start empty, so the event can be raised without a null check; Foreground listens
	/// to it.
	/// </summary>
	public static event Action<Platform> OnStandPlatform = delegate {};

	public Transform leftRayPoint;
	public Transform rightRayPoint;

	public SmoothFollow smoothFollow;
	public ParticleSystem playerParticle;
	public ParticleSystem rubyParticle;
	public Rigidbody2D rb;
	public Collider2D collider;
	public Animator animator;
	public Platform basePlatform;

	public AudioSource flySound;

	/// <summary>
	/// isUpward is set on each landing and cleared by PlayerDown, and gates the push;
	/// isExitPlatform is set on leaving a layer 9 trigger and cleared on landing.
	/// </summary>
	public bool isUpward;
	public bool isExitPlatform;
	#pragma warning disable 0414
	InventoryItem info;

	private const float PLAYER_X_FORCE = 0.8f;
	private const float PLAYER_Y_FORCE = 3f;
	private const float PLAYER_SPEED = 600f;
	private const float PLAYER_UP_GRAVITY = 1f;
	private const float PLAYER_DOWN_GRAVITY = 6f;

	private static Vector3 rayDirection = new Vector3(0, -1, 0);

	public Platform lastStandingPlatform;
	public bool isDying;

	/// <summary>
	/// Set by a layer 13 contact: the body is kinematic and input is ignored until the button is
	/// released.
	/// </summary>
	public bool freeze;

	private static readonly int animRotateBody = Animator.StringToHash("rotate_body");
	private static readonly int idleAnim = Animator.StringToHash("idle");

	private int rotateDirection;

	public static Player currentPlayer;

	public void ResetPlayer()
	{
		
		animator.SetBool (animRotateBody, false);

		InventoryItem[] items = InventoryStore.GetAllItems (InventoryItemType.Character);
		for (int index = 0, count = items.Length; index < count; index++) {
			
			items [index].item.SetActive (false);

		}

		gameObject.SetActive (true);
		AnalyticsService.ReportPlayWithCharacter (gameObject.name);
		lastStandingPlatform = basePlatform;
		rb.velocity = Vector2.zero;
		rb.angularDrag = 200;
		// A death by missing an edge frees the rotation; a new run freezes it again.
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		collider.isTrigger = false;
		transform.localRotation = Quaternion.identity;
		transform.position = new Vector3 (-1.45f, -1.6f, 0);

		// Change particle system rate
		var emission_module = playerParticle.emission;
		var emission_rateovertime = emission_module.rate;
		emission_rateovertime.constantMax = 20f;
		emission_module.rate = emission_rateovertime;

		smoothFollow = Camera.main.GetComponent<SmoothFollow>();
		smoothFollow.ResetCam (transform);
		smoothFollow.Follow (true);

		isDying = false;
		rb.isKinematic = false;
	}

	private void Update()
	{

		PlayerUp ();

	}

	public void PlayerUp()
	{

		// A release is handled first, so a frozen player thaws and drops on that same release,
		// before the freeze gate below.
		if (Input.GetMouseButtonUp(0))
		{

			if (freeze) {
				
				rb.isKinematic = false;
				freeze = false;

			}

			PlayerDown();
			return;

		}

		if (freeze)
			return;

		if (isUpward && !GameManager.isPause && Input.GetMouseButtonDown(0) && SoundManager.soundMode == SoundMode.Normal)
		{
			
			flySound.Stop ();
			SoundManager.Play (flySound);

		}

		if (isUpward && Input.GetMouseButton(0) && !GameManager.isPause)
		{
			
			// Set anim
			animator.SetBool (animRotateBody, true);

			rb.gravityScale = PLAYER_UP_GRAVITY;
			// The force is scaled by deltaTime: at 60 frames per second, 600 times (0.8, 3) over
			// 60 gives (8, 30) each frame.
			Vector2 moveForce = new Vector2(PLAYER_X_FORCE, PLAYER_Y_FORCE) * PLAYER_SPEED * Time.deltaTime;
			rb.AddForce(moveForce);

			// Change particle system rate
			var emission_module = playerParticle.emission;
			var emission_rateovertime = emission_module.rate;
			emission_rateovertime.constantMax = 200f;
			emission_module.rate = emission_rateovertime;

			if (lastStandingPlatform.transform.position.y > rb.transform.position.y)
				return;

		}

	}

	void RotatePlayer(int direction){
		StartCoroutine (IRotate (direction));
	}

	IEnumerator IRotate(int direction){
		
		float t = 0;
		while (t <= 1) {
			transform.Rotate (new Vector3 (0, 0, direction * Time.deltaTime * 2f));
			yield return null;
			t += Time.deltaTime / 2f;

		}

	}

	private void PlayerDown()
	{

		// A release while still inside the platform trigger keeps light gravity and isUpward.
		if (isUpward && isExitPlatform) {

			animator.SetBool (animRotateBody, false);

			isUpward = false;
			rb.gravityScale = PLAYER_DOWN_GRAVITY;
		}

	}

	void OnTriggerExit2D(Collider2D other){

		if (other.gameObject.layer == 9)
			isExitPlatform = true;

	}

	IEnumerator GameOverWithShake(){
		
		Transform cam = Camera.main.transform;
		Vector3 originalPos = cam.position;

		float t = 0;
		// t gains deltaTime / 0.15 per frame, so the shake lasts about 0.15 seconds, offsetting
		// the camera up to 0.5 units before restoring it and ending the game.
		while (t < 1) {
			
			Vector3 randPos = UnityEngine.Random.insideUnitCircle / 2f;
			randPos.z = originalPos.z;

			cam.position = originalPos + randPos;
			yield return null;
			t += (Time.deltaTime / 0.15f);

		}

		cam.position = originalPos;
		GameManager.End (true);

	}

	void OnTriggerEnter2D(Collider2D other)
	{
		int layerIndex = other.gameObject.layer;

		if (GameManager.isPlay) {
			// Dangerous
			if (layerIndex == 16 || layerIndex == 17) {

				SoundManager.Play (SoundName.HitWithPlatform);

				isDying = true;
				StartCoroutine(GameOverWithShake());
				PlayerDown ();
			}
		}

		// While dying, platform contacts only disable that platform's collider, so the body drops
		// through.
		if (GameManager.isPlay && (isDying) && layerIndex == 9) {

			Platform platform = other.GetComponentInParent<Platform> ();
	
			if ((isDying)) {

				if (platform != null)
					platform.collider.enabled = false;

				return;
			
			}

		}

		if (GameManager.isPlay && !isDying) {
			
			// Layer 13 hides the touched object, freezes the body and returns before the ruby and
			// platform checks.
			if (layerIndex == 13) {

				other.gameObject.SetActive (false);
				rb.isKinematic = true;
				freeze = true;

				return;

			}

			// Ruby
			if (layerIndex == 10 && other.gameObject.activeSelf) {

				SoundManager.Play (SoundName.Point);
				rubyParticle.transform.position = other.transform.position;
				rubyParticle.Stop ();
				rubyParticle.Play ();
				other.gameObject.SetActive (false);

				if (GameManager.isPlay) {
					
					Inventory.GiveItem ("currency", 1);

				}

			}

			// Platform
			if (layerIndex == 9) {

				animator.Play (idleAnim);

				// Get script
				Platform platform = other.GetComponentInParent<Platform> ();

				// Both rays reach 0.1 units down, but only the left one decides between a landing
				// and slipping off an edge.
				RaycastHit2D leftRayPointCheck = Physics2D.Raycast (leftRayPoint.position, rayDirection, 0.1f);
				RaycastHit2D rightRayPointCheck = Physics2D.Raycast (rightRayPoint.position, rayDirection, 0.1f);

				if (leftRayPointCheck.collider != null) {
					

					if (platform != null) {

						if (platform.ruby.gameObject.activeSelf)
							platform.ruby.FallDown ();

						// Repeat contacts with the same platform still restore isUpward below, but
						// do not score, sound or dip again.
						if (!platform.Equals (lastStandingPlatform)) {

							if (GameManager.isPlay) {

								ScoreManager.AddScore (1);

							}
						
							SoundManager.Play (SoundName.HitWithPlatform);
							transform.localRotation = Quaternion.Euler (VECTOR.V3_0);
							OnStandPlatform (platform);

							// The base platform never dips or falls.
							if (!basePlatform.Equals (platform))
								platform.PingPong ();

						}

						lastStandingPlatform = platform;
						isUpward = true;
						isExitPlatform = false;

					}

				} else if (!isDying) {

					// Missed edge: the rotation lock is dropped and the collider becomes a trigger
					// so the body falls through, and the camera stops following.
					isDying = true;
					smoothFollow.Follow (false);

					rb.constraints = RigidbodyConstraints2D.None;
					rb.velocity = Vector2.zero;
					collider.isTrigger = true;
					rb.gravityScale = 2;
					rb.angularDrag = 0;
					rb.isKinematic = true;

					// Only with a platform found does the body become dynamic, spinning away from
					// the platform's centre.
					if (platform != null) {

						rb.isKinematic = false;

						if (platform.transform.position.x < transform.position.x) {
							
						rb.AddTorque(-10, ForceMode2D.Impulse);
						rb.AddForce(new Vector2(3, -1), ForceMode2D.Impulse);

						}else{

							rb.AddTorque(10, ForceMode2D.Impulse);
							rb.AddForce(new Vector2(-3, -1), ForceMode2D.Impulse);

						}


					}

				}

			}
		}

		// Killzone
		if (layerIndex == 8) {
			// The kill zone ends the game even outside play.
			rb.velocity = VECTOR.V2_0;
			rb.isKinematic = true;
			GameManager.End(true);
			return; 
		}
	}


}
