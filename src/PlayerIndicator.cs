using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD marker of another player (photonPlayer, whose avatar is target): while that player is out of
/// the local player's view it shows its race image on the screen edge on its side.
/// </summary>
public class PlayerIndicator : MonoBehaviour
{
    public Image image;
    public PhotonPlayer photonPlayer;
    /// <summary>The local player, the view's centre.</summary>
    public PlayerController player;
    public Transform target;

    /// <summary>Half the width of the view in world units.</summary>
    const float kViewHalfWidth = 8f;

    Transform myTransform;
    float edgeX;

    void Awake()
    {
        myTransform = transform;
        edgeX = myTransform.localPosition.x < 0 ? -myTransform.localPosition.x : myTransform.localPosition.x;
    }

    /// <summary>An active indicator is in use for a player; an inactive one is free.</summary>
    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    public void MakeActive(bool active)
    {
        gameObject.SetActive(active);
    }

    void Update()
    {
        bool show = false;
        float dx = 0f;
        if (target != null && player != null && target.gameObject.activeInHierarchy)
        {
            dx = target.position.x - player.Position.x;
            show = dx > kViewHalfWidth || dx < -kViewHalfWidth;
        }
        image.enabled = show;
        if (show)
        {
            Vector3 pos = myTransform.localPosition;
            pos.x = dx > 0 ? edgeX : -edgeX;
            myTransform.localPosition = pos;
        }
    }
}
