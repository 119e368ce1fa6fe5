using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contains extended properties for Image and SpriteRenderer.
/// </summary>
public static class ImageExtensions
{
    #region Image Extensions

    /// <summary>
    /// Set image alpha value.
    /// </summary>
    /// <param name="image">Image instance.</param>
    /// <param name="value">Value</param>
    public static void SetAlpha(this Image image, float value)
    {
        // The value is read either as a 0–1 fraction or as a 0–255 byte. Anything at or below 0
        // gives fully transparent.
        float alpha = 0.0f;

        if (value <= 0)
            alpha = 0f;
        else if (value < 1)
            alpha = value;
        else if (value > 1 && value <= 255)
            alpha = value / 255;
        else if (value > 255 || value == 1)
            alpha = 1f;

        // Only alpha changes. The existing RGB is kept.
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }

    /// <summary>
    /// Unity IEnumerator which fills Image until specified percent.
    /// </summary>
    /// <param name="image">Image instance.</param>
    /// <param name="start">Start Image color.</param>
    /// <param name="end">End Image color.</param>
    /// <param name="percent">Percent which Image will fill.</param>
    /// <param name="fillTime">Fill interval.</param>
    /// <param name="callback">Callback method that will be called after the operation.</param>
    public static IEnumerator FillAmount(this Image image, Color start, Color end, int percent, float fillTime, System.Action callback = null)
    {
        // A percent in 1..100 fills that share of the image, e.g. 50 gives 0.5. Out-of-range
        // percents give 0.
        float fillAmount = percent > 0 && percent <= 100 ? percent / 100f : 0f;
        float i = 0.0f;

        // The step is deltaTime / fillTime, so fillTime 0 makes i infinite and the loop ends after
        // one frame.
        while (i < 1.0f)
        {
            // This lerps from the current fillAmount each frame, not from a fixed start, so the
            // fill eases toward the target. It is not linear.
            image.fillAmount = Mathf.Lerp(image.fillAmount, fillAmount, i);
            image.color = Color.Lerp(start, end, i);
            yield return null;
            // The last frame before i reaches 1 is drawn with i just below 1, so the final color
            // may fall a little short of end.
            i += Time.deltaTime / fillTime;
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Unity IEnumerator which fades Image color from start percent to end percent.
    /// </summary>
    /// <param name="image">Image instance.</param>
    /// <param name="start">Start percent.</param>
    /// <param name="end">End percent.</param>
    /// <param name="duration">Duration</param>
    /// <param name="callback">Callback method that will be called after the operation.</param>
    public static IEnumerator Fade(this Image image, float start, float end, float duration, System.Action callback = null)
    {
        // Alpha is taken from start and end. The color keeps the image's current RGB.
        Color startColor = new Color(image.color.r, image.color.g, image.color.b, start);
        Color endColor = new Color(image.color.r, image.color.g, image.color.b, end);
        float i = 0.0f;

        while (i < 1.0f)
        {
            image.color = Color.Lerp(startColor, endColor, i);
            yield return null;
            // Duration 0 ends the fade after the first frame, which is drawn at startColor.
            i += Time.deltaTime / duration;
        }

        if (callback != null)
            callback();
    }

    #endregion

    #region SpriteRenderer Extensions

    /// <summary>
    /// Unity IEnumerator which fades SpriteRenderer color from start percent to end percent then fades back.
    /// </summary>
    /// <param name="renderer">Renderer instance.</param>
    /// <param name="start">Start percent.</param>
    /// <param name="end">End percent.</param>
    /// <param name="duration">Duration</param>
    /// <param name="callback">Callback method that will be called after the operation.</param>
    public static IEnumerator Fade(this SpriteRenderer renderer, float start, float end, float duration, System.Action callback = null)
    {
        Color startColor = new Color(renderer.color.r, renderer.color.g, renderer.color.b, start);
        Color endColor = new Color(renderer.color.r, renderer.color.g, renderer.color.b, end);
        // Half the duration fades out and half fades back, so the whole round trip takes duration.
        float halfDuration = duration / 2f;

        for (float i = 0.0f; i < 1.0f; i += Time.deltaTime / halfDuration)
        {
            renderer.color = Color.Lerp(startColor, endColor, i);
            yield return null;
        }

        // The second pass returns to startColor. The final frame is just short of it, and the
        // method never sets it exactly.
        for (float i = 0.0f; i < 1.0f; i += Time.deltaTime / halfDuration)
        {
            renderer.color = Color.Lerp(endColor, startColor, i);
            yield return null;
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Unity IEnumerator which fades SpriteRenderer color from start percent to end percent then fades back.
    /// </summary>
    /// <param name="renderer">Renderer instance.</param>
    /// <param name="start">Start percent.</param>
    /// <param name="end">End percent.</param>
    /// <param name="startDuration">First duration.</param>
    /// <param name="endDuration">Second duration.</param>
    /// <param name="callback">Callback method that will be called after the operation.</param>
    public static IEnumerator Fade(this SpriteRenderer renderer, float start, float end, float startDuration, float endDuration, System.Action callback = null)
    {
        Color startColor = new Color(renderer.color.r, renderer.color.g, renderer.color.b, start);
        Color endColor = new Color(renderer.color.r, renderer.color.g, renderer.color.b, end);

        // Each leg has its own duration, so fade-in and fade-back can differ in length.
        for (float i = 0.0f; i < 1.0f; i += Time.deltaTime / startDuration)
        {
            renderer.color = Color.Lerp(startColor, endColor, i);
            yield return null;
        }

        for (float i = 0.0f; i < 1.0f; i += Time.deltaTime / endDuration)
        {
            renderer.color = Color.Lerp(endColor, startColor, i);
            yield return null;
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Change sprite of SpriteRenderer.
    /// </summary>
    /// <param name="renderer">Renderer instance.</param>
    /// <param name="sprite">Sprite</param>
    public static void ChangeSprite(this SpriteRenderer renderer, Sprite sprite)
    {
        renderer.sprite = sprite;
    }

    /// <summary>
    /// Change sprite of Image.
    /// </summary>
    /// <param name="renderer">Renderer instance.</param>
    /// <param name="sprite">Sprite</param>
    public static void ChangeSprite(this Image renderer, Sprite sprite)
    {
        renderer.sprite = sprite;
    }

    /// <summary>
    /// Returns the left edge of the SpriteRenderer.
    /// </summary>
    /// <param name="spriteRenderer">Renderer.</param>
    public static float LeftEdge(this SpriteRenderer spriteRenderer)
    {
        // This uses the transform's x plus the bounds extents, so it assumes the sprite is
        // centered on its transform's position.
        return spriteRenderer.transform.position.x - spriteRenderer.bounds.extents.x;
    }

    /// <summary>
    /// Returns the right edge of the SpriteRenderer.
    /// </summary>
    /// <param name="spriteRenderer">Renderer.</param>
    public static float RightEdge(this SpriteRenderer spriteRenderer)
    {
        return spriteRenderer.transform.position.x + spriteRenderer.bounds.extents.x;
    }

    #endregion

    #region Camera Extensions

    /// <summary>
    /// Returns the world x of the left edge of the orthographic camera's view.
    /// </summary>
    public static float LeftEdge(this Camera camera)
    {
        return camera.transform.position.x - camera.orthographicSize * camera.aspect;
    }

    /// <summary>
    /// Returns the world x of the right edge of the orthographic camera's view.
    /// </summary>
    public static float RightEdge(this Camera camera)
    {
        return camera.transform.position.x + camera.orthographicSize * camera.aspect;
    }

    #endregion
}
