/*
 * A ruby that sits at a fixed spot on its platform until FallDown hands it to physics; SetActive
 * always resets it first.
 */
using UnityEngine;
using DG.Tweening;


public class Ruby : MonoBehaviour {

	public Rigidbody2D rb;
	public static Vector3 rubyInitialPosition = new Vector3 (0,0.45f,0);

	public void SetActive(bool value){

		ResetRuby ();
		gameObject.SetActive (value);

	}

	public void ResetRuby(){

		transform.localPosition = rubyInitialPosition;
		rb.isKinematic = true;

	}

	public void FallDown(){

		rb.isKinematic = false;

	}

}
