/*
 * Defensive trap that fires homing missiles at enemies passed to Fire, which records each target
 * once; RemoveUnit drops a target. A looping timer runs every two seconds. Start begins it on
 * copies this client does not own, and Init begins it on the placing copy. On the owning client,
 * each tick picks one recorded enemy at random, launches a missile at it and empties the list. A
 * launch spends one ammo and spawns the missile from a pool offline or through the network online.
 * Online, an RPC copies the new ammo count and sound to other clients.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HousingMissle : GunTrap {
    public GameObject[] offsets;

    /// <summary>
    /// Targets gathered since the last tick. The list is cleared after each shot, so an enemy must
    /// be passed to Fire again to be picked next time.
    /// </summary>
    private List<GameObject> enemies = new List<GameObject>();
    private bool canShoot;
    private Vector3 launchPos;
    
    protected override void Start() {
        base.Start();
        if (!photonView.isMine) {
            StopAllCoroutines();
            StartCoroutine(Timer());
        }
    }
    
    public override void Init(int zone, bool left) {
        base.Init(zone, left);
        StopAllCoroutines();
        StartCoroutine(Timer());
    }
    
    IEnumerator Timer() {
        while (true) {
            yield return new WaitForSeconds(2f);
            if (photonView.isMine) {
                if (enemies.Count > 0) {
                    // At most one missile per tick. With three recorded enemies, Random.Range(0,
                    // 3) picks index 0, 1 or 2, and the clear drops the other two.
                    FireMissile(enemies[Random.Range(0, enemies.Count)].gameObject);
                    enemies.Clear();
                }
                yield return null;
            }
        }
    }
    
    public void FireMissile(GameObject unit) {
        if (photonView.isMine && ammo > 0) {
            if (PhotonNetwork.offlineMode) {
                LaunchMissile(unit, false);
            } else {
                LaunchMissile(unit, true);
            }
        }
    }
    
    void LaunchMissile(GameObject unit, bool online) {
        if (unit != null && unit.activeInHierarchy) {
            ammo -= 1;
            ammoText.text = ammo.ToString();
            
            // The missile starts half a unit below the trap, on the z = 0 plane.
            launchPos = myTransform.position;
            launchPos.z = 0f;
            launchPos.y -= 0.5f;
        
            GameObject missile;
            if (!online) {
                missile = FastPoolManager.GetPool(itemAsset.ammo.id, itemAsset.ammo.prefab).FastInstantiate();
            } else {
                missile = PhotonNetwork.Instantiate(itemAsset.ammo.prefab.name, launchPos, Quaternion.identity, 0);
                photonView.RPC("RpcFireMissile", PhotonTargets.Others, ammo);
            }
            GameController.instance.sound.PlaySfx(Sfx.missiles);
            missile.transform.position = launchPos;
            HomingMissle hom = missile.GetComponent<HomingMissle>();
            hom.target = RandomOffset;
            hom.mainTarget = unit;
            hom.kProportionalConst = 0.55f;
            hom.maxSpeed = 0.35f;
            hom.initialTargetChangeTimer = 0.5f;
            hom.isTrackingInitialTarget = true;
            hom.fuelAmount = 5f;
        }
    }
    
    GameObject RandomOffset {
        get {
            // Integer Random.Range excludes its upper bound, so only offsets 0 to 2 are ever
            // chosen, and offsets needs at least three entries.
            return offsets[Random.Range(0, 3)];
        }
    }
    
    public void RemoveUnit(GameObject unit) {
        enemies.Remove(unit);
    }
    
    public override void Fire(GameObject targ) {
        if (!enemies.Contains(targ)) {
            enemies.Add(targ);
        }
    }
    
    [PunRPC]
    void RpcFireMissile(int ammo) {
        this.ammo = ammo;
        ammoText.text = ammo.ToString();
        GameController.instance.sound.PlaySfx(Sfx.missiles);
    }
}
