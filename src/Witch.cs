/*
 * An enemy that attacks from range. On the owning client, its attack loop fires a bullet whenever
 * it may attack and a target lies within unit.rangeAttackDistance, then waits unit.attackSpeed.
 * Offline, bullets come from a pool; online, a local call plus an RPC has each client spawn its
 * own.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

public class Witch : Enemy
{
    protected override IEnumerator<float> _Attack()
    {
        while (alive && GameController.instance.Playing)
        {
            if (photonView.isMine)
            {
                if (canAttack && target != null && WithinRangeAttackDistance(targetTransform))
                {
                    // Holds the witch still while it attacks; the else branch lets it move again
                    // and polls after 0.25 seconds.
                    canMove = false;

                    anim.SetTrigger(Definitions.anim_Attack);

                    if (PhotonNetwork.offlineMode)
                    {
                        RpcAttack(-1, false);
                    }
                    else
                    {
                        RpcAttack(-1, false);
                        photonView.RPC("RpcAttack", PhotonTargets.Others, -1, false);
                    }

                    yield return Timing.WaitForSeconds(unit.attackSpeed);
                }
                else
                {
                    canMove = true;
                    yield return Timing.WaitForSeconds(0.25f);
                }
            }
            else
            {
                // Non-owning clients just idle in 5-second steps until the witch dies or play
                // stops.
                yield return Timing.WaitForSeconds(5f);
            }
        }

        yield return 0f;
    }

    private bool WithinRangeAttackDistance(Transform trans)
    {
        return Vector2.Distance(trans.position, myTransform.position) <= unit.rangeAttackDistance;
    }

    [PunRPC]
    protected override void RpcAttack(int id, bool special)
    {
        // Any dir other than -1 counts as facing left, which maps to shoot direction 0.
        bool left = dir != -1;

        if (PhotonNetwork.offlineMode)
        {
            GameObject item = FastPoolManager.GetPool(unit.rangeAttack.id, unit.rangeAttack.prefab).FastInstantiate();
            item.GetComponent<Ammo>().Shoot(left ? 0 : 1, myTransform.position, 0);
        }
        else if (photonView.isMine)
        {
            // Only the owner fires, once for every client; the copies sent this RPC fire nothing.
            RpcFireBullet(unit.rangeAttack.id, left, myTransform.position, 0);
            photonView.RPC("RpcFireBullet", PhotonTargets.Others, unit.rangeAttack.id, left, myTransform.position, 0);
        }
    }

    [PunRPC]
    void RpcFireBullet(int ammoId, bool left, Vector3 pos, int extraDmg)
    {
        ItemAsset ammo = GameController.instance.itemList.Item(ammoId);
        GameObject item = FastPoolManager.GetPool(ammo.id, ammo.prefab).FastInstantiate();
        // Fires with 0 extra damage, whatever extraDmg carries.
        item.GetComponent<Ammo>().Shoot(left ? 0 : 1, pos, 0);
    }
}
