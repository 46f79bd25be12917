/*
 * Fades in a tutorial overlay. The background darkens to a set alpha, the first two graphics then
 * fade in, and four seconds later the third follows quickly. Awake makes everything transparent
 * first, so the coroutines in Start fade up from zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour 
{
    public Canvas[] canvases;

    public Graphic[] graphics;

    public Image imgBackground;

    public Button btnCloseTutorial;

    public float maxAlpha = 200f;

    public float fadeInFadeOutDuration = 1f;

    private void Awake()
    {
        for (int i = 0; i < canvases.Length; i++)
            canvases[i].worldCamera = Camera.main;

        // Converts from a 0–255 scale to Color's 0–1 range; for example, 200 becomes about 0.78.
        maxAlpha /= 255;

        imgBackground.material.color = new Color(0, 0, 0, 0);
        for(int i = 0; i < graphics.Length; i++)
            graphics[i].color = new Color(graphics[i].color.r, graphics[i].color.g, graphics[i].color.b, 0);

        btnCloseTutorial.onClick.AddListener(() => 
            {
                gameObject.SetActive(false);
            });
    }

    private IEnumerator Start()
    {
        StartCoroutine(FadeInOut(0, maxAlpha, fadeInFadeOutDuration));
        yield return new WaitForSeconds(fadeInFadeOutDuration);
        // Needs at least three graphics, since indices 0 to 2 are used directly.
        StartCoroutine(FadeInFadeOutGraphic(graphics[0], 0, 1, fadeInFadeOutDuration));
        StartCoroutine(FadeInFadeOutGraphic(graphics[1], 0, 1, fadeInFadeOutDuration));

        yield return new WaitForSeconds(4f);
        StartCoroutine(FadeInFadeOutGraphic(graphics[2], 0, 1, 0.2f));
    }

    private IEnumerator FadeInOut(float start, float end, float duration)
    {
        // elapsedTime is progress from 0 to 1, advanced by deltaTime/duration; a 1-second duration
        // at 60 fps takes about 60 frames, and Lerp clamps the final overshoot to end.
        float rate = 1 / duration;
        float elapsedTime = 0;

        while(elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * rate;

            float alpha = Mathf.Lerp(start, end, elapsedTime);
            imgBackground.material.color = new Color(0, 0, 0, alpha);            
            yield return null;
        }
    }

    private IEnumerator FadeInFadeOutGraphic(Graphic graphic, float start, float end, float duration)
    {
        float rate = 1 / duration;
        float elapsedTime = 0;

        while(elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * rate;

            float alpha = Mathf.Lerp(start, end, elapsedTime);
            graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
            yield return null;
        }
    }
}
