/*
 * Coroutine that fades an object's alpha to zero after a delay. It looks for a SpriteRenderer,
 * then UI Text, then UI Image, and fades only the first one found. A null object, or one with none
 * of these, ends the coroutine at once. Callers run it through StartCoroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class FadeUtility
{
    public static IEnumerator FadeOut(GameObject obj, float delay, float fadeDuration)
    {
        if (obj == null)
            yield break;

        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        Text uiText = obj.GetComponent<Text>();
        Image uiImage = obj.GetComponent<Image>();
        // Alpha is captured before the delay, so any change made during the wait is ignored as the
        // fade's starting point.
        float initialAlpha;

        if (spriteRenderer != null)
            initialAlpha = spriteRenderer.color.a;
        else if (uiText != null)
            initialAlpha = uiText.color.a;
        else if (uiImage != null)
            initialAlpha = uiImage.color.a;
        else
            yield break;

        // Wait for the specified delay
        yield return new WaitForSeconds(delay);

        float elapsed = 0f;  // Elapsed time

        // If fadeDuration is zero or less the loop is skipped and alpha snaps straight to 0.
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;

            // Calculate the alpha value linearly
            float t = Mathf.Clamp01(elapsed / fadeDuration);
            // For example, with fadeDuration 1 and initial alpha 0.8, at 0.5 s t is 0.5 and alpha
            // is 0.4. The clamp keeps t at 1 when the last frame overshoots.
            float alpha = Mathf.Lerp(initialAlpha, 0f, t);

            // RGB is reread from the current colour each frame, so only alpha is changed.
            if (spriteRenderer != null)
                spriteRenderer.color = new Color(
                    spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
            else if (uiText != null)
                uiText.color = new Color(
                    uiText.color.r, uiText.color.g, uiText.color.b, alpha);
            else if (uiImage != null)
                uiImage.color = new Color(
                    uiImage.color.r, uiImage.color.g, uiImage.color.b, alpha);

            yield return null;
        }

        // Ensure alpha is fully 0 at the end
        if (spriteRenderer != null)
            spriteRenderer.color = new Color(
                spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
        else if (uiText != null)
            uiText.color = new Color(
                uiText.color.r, uiText.color.g, uiText.color.b, 0f);
        else if (uiImage != null)
            uiImage.color = new Color(
                uiImage.color.r, uiImage.color.g, uiImage.color.b, 0f);
    }
}
