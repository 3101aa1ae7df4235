/*
 * Tints every child SpriteRenderer for a day-night cycle using DOTween colour tweens. Awake
 * records each renderer's starting colour; SunSet, Dusk and Night fade to fixed tints over 1.5
 * seconds, Day fades back to the recorded colours over 0.5 seconds, and Reset kills running tweens
 * and restores colours at once.
 */
using UnityEngine;
using DG.Tweening;

public class BackgroundController : MonoBehaviour
{
    /// <summary>
    /// Gathered once in Awake; children added later are not tinted.
    /// </summary>
    private SpriteRenderer[] backgrounds;

    private Color[] originalColor;

    private Color nightColor = new Color(0.25f, 0.25f, 0.25f);
    private Color yellowColor = new Color(1f, 0.85f, 0.63f);
    private Color purpleColor = new Color(0.875f, 0.65f, 0.96f);

    // Use this for initialization
    void Awake()
    {
        backgrounds = GetComponentsInChildren<SpriteRenderer>();
        originalColor = new Color[backgrounds.Length];
        for (int i = 0; i < backgrounds.Length; i++)
        {
            originalColor[i] = backgrounds[i].color;
        }
    }

    public void Reset()
    {
        for (int i = 0; i < backgrounds.Length; i++)
        {
            // Killing first stops a running fade from overwriting the restored colour.
            backgrounds[i].DOKill();
            backgrounds[i].color = originalColor[i];
        }
    }

    public void SunSet()
    {
        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].DOColor(yellowColor, 1.5f);
        }
    }

    public void Dusk()
    {
        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].DOColor(purpleColor, 1.5f);
        }
    }

    public void Night()
    {
        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].DOColor(nightColor, 1.5f);
        }
    }

    public void Day()
    {
        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].DOColor(originalColor[i], 0.5f);
        }
    }
}
