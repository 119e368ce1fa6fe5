/*
 * Needle over the wheel's slices. Every trigger it enters or leaves sets the shared winGameObject
 * to that collider's parent, so the last slice touched is the one FortuneWheelUi reads as the
 * prize. Leaving a slice plays a tick. Entering one while niddleResponsive is true turns the
 * needle 2 degrees per frame forward, then back, for about 0.1 s each, and resets its local
 * rotation. TakeNeedleForward and BringNeedleBack each run one half of that swing; BringNeedleBack
 * then sets niddleResponsive.
 */
using UnityEngine;
using System.Collections;
using MelvoVel.Foundation;

public class Niddle : MonoBehaviour {
    public static Niddle instance;
    public AudioSource spinTick;
    /// <summary>
    /// Stops a new swing from starting while one is running.
    /// </summary>
    bool alreadyRotating;
    float time = .1f;

    public static GameObject winGameObject;
    public static bool niddleResponsive;

    void Awake()
    {
        // The first instance is kept; later ones don't replace it.
        instance = instance == null ? this : instance;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        winGameObject = coll.gameObject.transform.parent.gameObject;
        if (!alreadyRotating && niddleResponsive)
        {
            alreadyRotating = true;
            StartCoroutine(Rotating());
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        winGameObject = coll.gameObject.transform.parent.gameObject;
        if (SoundManager.soundMode == SoundMode.All)
        {
            spinTick.Play();
        }
    }

	IEnumerator Rotating ()
    {
        for (float t = 0f; t <= time; t += Time.deltaTime)
        {
            float percentage = t / time;
            transform.transform.Rotate(new Vector3(0, 0, 1) * 2);
            yield return null;
        }

        for (float t = 0f; t <= time; t += Time.deltaTime)
        {
            float percentage = t / time;
            transform.transform.Rotate(new Vector3(0, 0, -1) * 2);
            yield return null;
        }

        transform.localRotation = Quaternion.identity;
        alreadyRotating = false;
    }

    public void TakeNeedleForward()
    {
        StartCoroutine(InitialRotating());
    }

    IEnumerator InitialRotating ()
    {
        for (float t = 0f; t <= time; t += Time.deltaTime)
        {
            float percentage = t / time;
            transform.transform.Rotate(new Vector3(0, 0, 1) * 2);
            yield return null;
        }
    }

    public void BringNeedleBack ()
    {
        StartCoroutine(InitialRotationBacking());
    }

    IEnumerator InitialRotationBacking()
    {
        for (float t = 0f; t <= time; t += Time.deltaTime)
        {
            float percentage = t / time;
            transform.transform.Rotate(new Vector3(0, 0, -1) * 2);
            yield return null;
        }

        transform.localRotation = Quaternion.identity;
        niddleResponsive = true;
    }
}
