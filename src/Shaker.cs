/*
 * Shakes a UI element sideways for time seconds, then puts it back at its starting position; Shake
 * is ignored while a shake is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shaker : MonoBehaviour {
    public static Shaker instance;

    public GameObject objectToShake;
    public float speed;
    public float amount;
    public float time;

    bool isRunning;

    void Awake()
    {
        instance = instance == null ? this : instance;
    }

    public void Shake()
    {
        if (!isRunning)
        {
            StartCoroutine(Shaking());
        }
    }
    IEnumerator Shaking()
    {
        isRunning = true;
        RectTransform rect = objectToShake.GetComponent<RectTransform>();
        Vector3 initPos = rect.anchoredPosition;

        for (float t = 0f; t <= time; t += Time.deltaTime)
        {
            Vector3 nextPos = rect.anchoredPosition;
            // Each frame x moves by sin(Time.time*speed*amount)*2, a step between -2 and 2 from
            // its current spot; the restore after the loop undoes the total shift.
            nextPos.x += Mathf.Sin(Time.time * speed * amount) * 2;
            rect.anchoredPosition = nextPos;
            yield return null;
        }
        rect.anchoredPosition = initPos;
        isRunning = false;
    }
}
