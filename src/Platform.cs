/*
 * A pooled platform that can drift, dip and fall after the player lands on it, and hands itself
 * back to Platforms when it reaches the kill zone. SetActive always restores a kinematic body with
 * the collider on, undoing a fall or a disabled collider, so a recycled platform starts still and
 * solid. PingPong animates a short dip and then FallingDown lets physics take over, but only while
 * a game is playing.
 */
using UnityEngine;
using MelvoVel.Foundation;
using DG.Tweening;

public class Platform : RendererObject {

	public Transform platform;
	public Platform nextplatform;
	public GameObject[] particles;
	public Ruby ruby;
	public Rigidbody2D rb;
	public Collider2D collider;

	private float counter;
	private float x;
	private float y;
	public float range = 0.1f;
	private bool movement;
	private int moveType;

	public override void SetActive (bool value)
	{
		base.SetActive (value);
		rb.isKinematic = true;
		collider.enabled = true;
	}

	public void SetMovement(bool value, int _moveType = 1){
		movement = value;
		moveType = _moveType;
	}

	public void SetScale(Vector3 scale){
		platform.localScale = scale;
	}

	public void EnableParticles(bool enable){

		for (int index = 0; index < particles.Length; index++) {
			
			particles [index].SetActive (enable);

		}

	}

	void Update(){

		// Each mode adds an offset every frame without deltaTime, so speed follows frame rate:
		// mode 1 loops, modes 2 and 3 swing along x or y. The counter is never reset here, so a
		// reused platform resumes its phase.
		if (movement && moveType == 1) {

			x = Mathf.Cos (counter);
			y = Mathf.Sin (counter);
			x *= range;
			y *= range;
			transform.position = new Vector3 (transform.position.x + x, transform.position.y + y);
			counter += Time.deltaTime;

		} else if (movement && moveType == 2) {

			x = Mathf.Sin (counter);
			x *= range;
			transform.position = new Vector3 (transform.position.x + x, transform.position.y);
			counter += Time.deltaTime;

		}
		else if (movement && moveType == 3) {

			y = Mathf.Sin (counter);
			y *= range;
			transform.position = new Vector3 (transform.position.x, transform.position.y + y);
			counter += Time.deltaTime;

		}

	}

	void OnTriggerEnter2D(Collider2D other){

		// Killzone
		if (other.gameObject.layer == 8) {
			
			SetActive (false);
			// Another platform is pulled from the pool at the far end, keeping the count steady.
			Platforms.OnDestroyPlatform (this);

		}

	}

	public void FallingDown(){

		if (GameManager.isPlay) {

			rb.isKinematic = false;

		}

	}

	public void PingPong(){

		movement = false;
		Vector3 start = transform.position;
		Vector3 end = start - new Vector3 (0, 0.1f, 0);
		Helper.Animate (this, 0.1f, delegate(float value) {
			transform.position = Vector3.Lerp (start, end, value);	
		}, delegate(float value) {
			transform.position = Vector3.Lerp (end, start, value);	
		}, delegate() {
			FallingDown();	
		});

	}

}
