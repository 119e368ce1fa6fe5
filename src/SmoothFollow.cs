using UnityEngine;
using MelvoVel.Foundation;

public class SmoothFollow : MonoBehaviour {

	public static System.Action OnCameraMoveComplete = delegate { };
	public static System.Action OnCameraMoveStart = delegate { };
	public static System.Action OnCamNearToTarget = delegate { };
	private const float Y_OFFSET = 0;
	private const float X_OFFSET = 2;

	public Transform target;
	[SerializeField] private float dampTime = 0.15f;
	private Vector3 velocity = Vector3.zero;

	private float targetBoundX;

	public bool backFollow;
	private static bool follow;
	private static bool moveStart;
	public ParticleSystem[] particles;

	private Camera mainCam;

	private float targetXPos;
	private float previousTargetXPos;
	private Rigidbody2D targetRigidBody;
	private System.Action followCompleteAction;

	private bool isCamNearToTarget;

	public static bool IsFollow{
		get{ return follow; }
	}

	public void SetActiveParticle(bool value){

		for (int index = 0; index < particles.Length; index++) {
			particles [index].gameObject.SetActive (value);
			if (value) {
				particles [index].Play ();
			}
		}

	}

	public void ResetCam(Transform target){
		
		if (mainCam == null) {
			mainCam = Camera.main;
		}

		this.target = target;
		targetRigidBody = target.GetComponent<Rigidbody2D> ();
		mainCam.transform.position = new Vector3 (0, 0, -10);

	}

	void Update ()
	{

		if (follow) {

			if (!moveStart) {
				moveStart = true;
				OnCameraMoveStart ();
			}

			// Only x follows, 2 units ahead of the target, so the camera height never changes.
			Vector3 targetPosition = new Vector3 (target.position.x + X_OFFSET, mainCam.transform.position.y, mainCam.transform.position.z);
			Vector3 targetVelocity = new Vector3 (targetRigidBody.velocity.x, 0, 0);
			// The lerp factor is deltaTime over dampTime, so the camera trails the player by about
			// dampTime seconds.
			mainCam.transform.position = Vector3.Lerp (mainCam.transform.position, targetPosition, Time.deltaTime / dampTime);

		}

	}

	public void Follow(bool value, System.Action followCompleteAction = null){

		// Static, so every instance and Parallaxer see the same state. The callback argument is
		// ignored. A stop lets the next follow raise the move-start event again.
		follow = value;
		if (!value)
			moveStart = false;

	}

}
