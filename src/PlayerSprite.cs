using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

/// <summary>
/// The player's look (every sprite under this object). Flash blinks it twice when the player is hit.
/// </summary>
public class PlayerSprite : MonoBehaviour
{
    SpriteRenderer[] renderers;
    readonly List<SpriteRenderer> hidden = new List<SpriteRenderer>();

    void Awake()
    {
        renderers = GetComponentsInChildren<SpriteRenderer>();
    }

    public void Flash()
    {
        Show();
        Timing.KillCoroutines(FlashTag);
        Timing.RunCoroutine(_Flash().CancelWith(gameObject), FlashTag);
    }

    /// <summary>Two blinks of about 0.06 seconds each, like a hit unit.</summary>
    IEnumerator<float> _Flash()
    {
        yield return Timing.WaitForSeconds(0.03f);
        Hide();
        yield return Timing.WaitForSeconds(0.03f);
        Show();
        yield return Timing.WaitForSeconds(0.03f);
        Hide();
        yield return Timing.WaitForSeconds(0.03f);
        Show();
    }

    void Hide()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].enabled)
            {
                renderers[i].enabled = false;
                hidden.Add(renderers[i]);
            }
        }
    }

    /// <summary>Shows again only what the flash hid.</summary>
    void Show()
    {
        for (int i = 0; i < hidden.Count; i++)
        {
            hidden[i].enabled = true;
        }
        hidden.Clear();
    }

    /// <summary>A flash cut short (death hides this object) must not leave the look hidden.</summary>
    void OnDisable()
    {
        Timing.KillCoroutines(FlashTag);
        Show();
    }

    string FlashTag
    {
        get { return "flash" + GetInstanceID(); }
    }
}
