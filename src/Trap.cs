/*
 * Base for placed traps that hurt enemies on contact and can themselves be destroyed. A trap
 * registers with a map zone, or with the map itself when the zone is -1. This happens through
 * Init, or in Start on copies that carry instantiation data. Damage and wear are applied only
 * offline or on the master client, which mirrors hits to the others by RPC. On death the trap
 * leaves its zone, plays its sound and effect, and fades for half a second; Remove then returns it
 * to the pool or destroys it over the network.
 */
using UnityEngine;
using DG.Tweening;

public class Trap : Objects {
    /// <summary>
    /// Remaining durability. Alive reads this, while the inherited alive flag is what gates Use and
    /// TakeHit.
    /// </summary>
    int currentHP;
    protected int zoneId;
    
    public bool hasTrigger = true;

    protected override void Setup() {
        sprite.sprite = itemAsset.sprite;
    }
    
    protected virtual void Start() {
        alive = true;
        sprite.color = Color.white;
        currentHP = itemAsset.trapHP;
        // Copies spawned through the network carry the zone id as their first instantiation item;
        // without data, Start does not register the trap.
        if (photonView.instantiationData != null) {
            int zone = (int)photonView.instantiationData[0];
            zoneId = zone;
            if (zone != -1) {
                GameController.instance.map.Zone(zone).AddSpawned(this);
            } else {
                GameController.instance.map.AddSpawned(this);
            }
        }
    }
    
    public virtual void Init(int zone, bool left) {
        if (zone != -1) {
            GameController.instance.map.Zone(zone).AddSpawned(this);
        } else {
            GameController.instance.map.AddSpawned(this);
        }
        zoneId = zone;
        
        alive = true;
        sprite.color = Color.white;
        currentHP = itemAsset.trapHP;
    }

    public int CurrentHP {
        get {
            return currentHP;
        }
    }
    
    /// <summary>
    /// Sets HP with no death handling, so a value of 0 or below makes Alive false without fading or
    /// removing the trap.
    /// </summary>
    public void LoadHP(int hp) {
        currentHP = hp;
    }
    
    public override void Remove () {
        alive = false;
        // Offline the object goes back to its pool. Online only the master destroys it through the
        // network, and other clients just clear alive.
        if (PhotonNetwork.offlineMode) {
            FastPoolManager.GetPool(itemAsset.id, itemAsset.prefab).FastDestroy(gameObject);
        } else if (PhotonNetwork.isMasterClient) {
            PhotonNetwork.Destroy(gameObject);
        }
    }
    
    protected virtual void Use(Unit unit) {
        // Only the authority applies damage and wear; other clients learn HP only through
        // RpcTakeHit, not through Use. A trap fading out after its death does nothing more.
        if (alive && (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient)) {
            unit.TakeDamage(itemAsset.trapDmg, itemAsset.knockbackMultiplier);
            // Each enemy contact costs trapLifePerUse. With trapHP 10 and a cost of 3, HP goes 7,
            // 4, 1, -2, so the fourth enemy kills the trap.
            currentHP -= itemAsset.trapLifePerUse;
            GameController.instance.sound.PlaySfx(itemAsset.hitSound);
            if (currentHP <= 0) {
                if (zoneId != -1) {
                    GameController.instance.map.Zone(zoneId).RemoveSpawned(this);
                }
                alive = false;
                GameController.instance.sound.PlaySfx(itemAsset.deadSound);
                
                if ((int)itemAsset.deathEffect > 10000) {
                    GameObject eff = FastPoolManager.GetPool((int)itemAsset.deathEffect).FastInstantiate();
                    eff.transform.position = myTransform.position;
                }
                
                sprite.DOFade(0f, 0.5f).OnComplete(Remove);
            }
        }
    }
    
    public bool Alive {
        get {
            return currentHP > 0;
        }
    }
    
    /// <summary>
    /// Returns false only on the hit that kills the trap on the authority; on other clients, or
    /// once the trap is dead, it returns true without changing HP.
    /// </summary>
    public override bool TakeHit(int dmg) {
        if (alive && (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient)) {
            currentHP -= dmg;
            GameController.instance.sound.PlaySfx(itemAsset.hitSound);
            DamageText(dmg);
            if (!PhotonNetwork.offlineMode) {
                photonView.RPC("RpcTakeHit", PhotonTargets.Others, dmg);
            }
            if (currentHP <= 0) {
                if (zoneId != -1) {
                    GameController.instance.map.Zone(zoneId).RemoveSpawned(this);
                }
                alive = false;
                GameController.instance.sound.PlaySfx(itemAsset.deadSound);
                
                if ((int)itemAsset.deathEffect > 10000) {
                    GameObject eff = FastPoolManager.GetPool((int)itemAsset.deathEffect).FastInstantiate();
                    eff.transform.position = myTransform.position;
                }
                
                sprite.DOFade(0f, 0.5f).OnComplete(Remove);
                return false;
            }
        }
        return true;
    }
    
    [PunRPC]
    protected void RpcTakeHit(int dmg) {
        // Receivers subtract the same damage but leave zone removal and the fade to the authority,
        // whose network destroy removes this copy.
        currentHP -= dmg;
        if (currentHP <= 0) {
            alive = false;
        }
        GameController.instance.sound.PlaySfx(itemAsset.hitSound);
        DamageText(dmg);
    }
    
    protected void DamageText(int damage) {
        GameObject textObj = FastPoolManager.GetPool(Definitions.kDmgTextPoolId).FastInstantiate();
        DamageText text = textObj.GetComponent<DamageText>();
        text.SetTrapDamage(damage, null, false, myTransform.position);
    }

    protected virtual void OnTriggerEnter2D(Collider2D col) {
        if (hasTrigger) {
            if (col.gameObject.layer == Definitions.kEnemyLayer) {
                Unit unit = col.GetComponent<Unit>();
                Use(unit);
            }
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D col) {
    }
}
