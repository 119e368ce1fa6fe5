/*
 * Fades an Image's colour endlessly through the colors array, each entry into the next, wrapping
 * from the last back to the first. The coroutine starts on each enable and runs until it is
 * stopped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ColorChanger : MonoBehaviour
{
    public Color[] colors;

    public Image image;

    private void OnEnable()
    {
        StartCoroutine(ChangeColor(image));
    }

    private IEnumerator ChangeColor(Image _image)
    {
        int fromIndex = 0;
        while (fromIndex >= 0)
        {
            Color fromColor = colors[fromIndex];
            int toIndex = 0;
            toIndex = ((fromIndex + 1 != colors.Length) ? (fromIndex + 1) : 0);
            Color toColor = colors[toIndex];
            // Each frame adds deltaTime over a fresh random 0.15–0.25, so one fade lasts roughly
            // 0.15–0.25 seconds; with a single colour, toIndex is 0 and the fade holds that
            // colour.
            for (float t = 0f; t <= 1f; t += Time.deltaTime / Random.Range(0.15f, 0.25f))
            {
                _image.color = Color.Lerp(fromColor, toColor, t);
                yield return null;
            }
            fromIndex++;
            if (fromIndex >= colors.Length)
            {
                fromIndex = 0;
            }
        }
    }
}
