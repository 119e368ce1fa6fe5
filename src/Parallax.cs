/*
 * Moves a transform by a damped multiple of the target's horizontal movement on each call, for one
 * parallax layer.
 */
using UnityEngine;


[System.Serializable]
public class Parallax {

	[SerializeField] Transform objectToParallax;
	[SerializeField] private Transform target;
	[SerializeField] private float parallaxFactor = 25f;

	private Vector3 previousTargetPos;
	
	public void ResetTargetPos(){

		objectToParallax.position = VECTOR.V3_0;
		previousTargetPos = VECTOR.V3_0;

	}

	public void SetTarget(Transform t){

		target = t;

	}

	public void Run(){

		// Target movement since the last call, scaled: a step of +0.1 with factor 25 gives +2.5,
		// and the Lerp by deltaTime then covers only part of it.
		float deltaX = (previousTargetPos.x - target.position.x) * -parallaxFactor;
		float x = objectToParallax.position.x + deltaX;
		Vector3 targetPos = new Vector3 (x, objectToParallax.position.y, objectToParallax.position.z);
		objectToParallax.position = Vector3.Lerp (objectToParallax.position, targetPos, Time.deltaTime);
		previousTargetPos = target.position;

	}

}
