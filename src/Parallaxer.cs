/*
 * Drives an array of Parallax layers after each frame's updates, only while the camera's static
 * follow flag is set.
 */
using UnityEngine;

public class Parallaxer : MonoBehaviour
{
	[SerializeField] Parallax[] parallaxObjects;

	private int total;

	void Awake(){

		// The length is cached here, so later changes to the array are not seen.
		total = parallaxObjects.Length;

	}

	public void ResetTarget(Transform target){

		for (int i = 0; i < total; i++) {

			if (parallaxObjects [i] != null) {

				parallaxObjects [i].ResetTargetPos ();
				parallaxObjects [i].SetTarget (target);

			}

		}

	}

	void LateUpdate ()
	{

		if (SmoothFollow.IsFollow) {

			for (int index = 0; index < total; index++) {

				parallaxObjects [index].Run ();

			}

		}

	}

}
