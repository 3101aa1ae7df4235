using UnityEngine;

/// <summary>
/// Homing missile of the missile turret. It first climbs to its initial target (a launch offset of
/// the turret), then steers at its main target with proportional steering, and hits it for its ammo
/// item's damage. It goes back to its pool when it hits, when the target is gone or when the fuel
/// (seconds of flight) runs out. The missile prefab carries the Ammo of its item.
/// </summary>
[RequireComponent(typeof(Ammo))]
public class HomingMissle : MonoBehaviour
{
    public GameObject target;
    public GameObject mainTarget;
    /// <summary>Share of the course error corrected each frame (0..1).</summary>
    public float kProportionalConst = 0.5f;
    /// <summary>Distance flown per 1/60 s.</summary>
    public float maxSpeed = 0.3f;
    /// <summary>Seconds spent on the initial target before turning to the main one.</summary>
    public float initialTargetChangeTimer = 0.5f;
    public bool isTrackingInitialTarget = true;
    /// <summary>Seconds of flight.</summary>
    public float fuelAmount = 5f;

    const float kHitDistance = 0.5f;

    Transform myTransform;
    Ammo ammo;
    Vector2 velocity;

    void Awake()
    {
        myTransform = transform;
        ammo = GetComponent<Ammo>();
    }

    void OnEnable()
    {
        velocity = Vector2.zero;
    }

    void Update()
    {
        // Copies on other clients get no targets and stay put.
        if (target == null && mainTarget == null)
        {
            return;
        }

        float dt = Time.deltaTime;
        fuelAmount -= dt;
        if (fuelAmount <= 0f)
        {
            Remove();
            return;
        }

        if (isTrackingInitialTarget)
        {
            initialTargetChangeTimer -= dt;
            if (initialTargetChangeTimer <= 0f || target == null)
            {
                isTrackingInitialTarget = false;
            }
        }

        GameObject aim = isTrackingInitialTarget ? target : mainTarget;
        if (aim == null || !aim.activeInHierarchy)
        {
            Remove();
            return;
        }

        Vector2 pos = myTransform.position;
        Vector2 to = (Vector2)aim.transform.position - pos;
        float step = maxSpeed * 60f * dt;

        // Turn the velocity part of the way towards the line of sight, then fly at full speed.
        Vector2 wanted = to.normalized * step;
        velocity = velocity + (wanted - velocity) * kProportionalConst;
        velocity = velocity.normalized * step;

        if (!isTrackingInitialTarget && to.magnitude <= kHitDistance + step)
        {
            Hit();
            return;
        }

        Vector3 next = myTransform.position;
        next.x += velocity.x;
        next.y += velocity.y;
        myTransform.position = next;
    }

    void Hit()
    {
        Unit unit = mainTarget.GetComponent<Unit>();
        if (unit != null && unit.alive)
        {
            unit.TakeDamage(ammo.ammo.Damage, ammo.ammo.knockbackMultiplier, true);
        }
        Remove();
    }

    void Remove()
    {
        target = null;
        mainTarget = null;
        ammo.Remove();
    }
}
