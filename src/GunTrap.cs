using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

/// <summary>
/// A trap that shoots: while alive, its owner looks for enemies within range every attack interval
/// and reports each one to Fire, which shoots one of the trap's ammo items at it. A placed trap
/// starts with the ammo its prefab holds; the count shows on ammoText.
/// </summary>
public class GunTrap : Trap
{
    public int ammo;
    public TextMesh ammoText;
    /// <summary>How far the trap sees enemies.</summary>
    public float range = 5f;

    int startAmmo;
    readonly Collider2D[] hits = new Collider2D[10];

    protected override void Setup()
    {
        base.Setup();
        startAmmo = ammo;
    }

    protected override void Start()
    {
        base.Start();
        ammoText.text = ammo.ToString();
        StartLooking();
    }

    public override void Init(int zone, bool left)
    {
        base.Init(zone, left);
        ammo = startAmmo;
        ammoText.text = ammo.ToString();
        StartLooking();
    }

    public int CurrentAmmo
    {
        get { return ammo; }
    }

    void StartLooking()
    {
        string tag = "gun" + GetInstanceID();
        Timing.KillCoroutines(tag);
        Timing.RunCoroutine(_Look().CancelWith(gameObject), tag);
    }

    IEnumerator<float> _Look()
    {
        float interval = itemAsset.trapAttackInterval > 0 ? itemAsset.trapAttackInterval : 0.5f;
        while (true)
        {
            yield return Timing.WaitForSeconds(interval);
            if (alive && photonView.isMine)
            {
                int found = Physics2D.OverlapCircleNonAlloc(myTransform.position, range, hits, 1 << Definitions.kEnemyLayer);
                for (int i = 0; i < found; i++)
                {
                    Unit unit = hits[i].GetComponent<Unit>();
                    if (unit != null && unit.alive)
                    {
                        Fire(unit.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>Shoots one ammo item at the target, towards its side; nothing when out of ammo.</summary>
    public virtual void Fire(GameObject target)
    {
        if (ammo <= 0 || itemAsset.ammo == null || target == null)
        {
            return;
        }
        ammo -= 1;
        ammoText.text = ammo.ToString();

        GameObject shot;
        if (PhotonNetwork.offlineMode)
        {
            shot = FastPoolManager.GetPool(itemAsset.ammo.id, itemAsset.ammo.prefab).FastInstantiate();
        }
        else
        {
            shot = PhotonNetwork.Instantiate(itemAsset.ammo.prefab.name, myTransform.position, Quaternion.identity, 0);
        }
        int direction = target.transform.position.x >= myTransform.position.x ? 1 : 0;
        shot.GetComponent<Ammo>().Shoot(direction, myTransform.position, 0);
    }
}
