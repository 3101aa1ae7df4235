/*
 * Healing zone that, once per trapAttackInterval seconds, adds trapDmg to the local player's HP
 * while that player stands inside it, and also to MP when manaHeal is set. Init starts both a
 * lifetime timer and the heal loop. Start on non-master clients starts only the heal loop, so each
 * client heals its own player. When the lifetime ends, the trap fades out and Remove clears alive,
 * which stops the heal loop at its next check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using DG.Tweening;

public class LifeTimeTrap : Trap {
    bool playerOnMe = false;
    bool started = false;
    public bool manaHeal = false;

    protected override void Start () {
        base.Start();
        if (!PhotonNetwork.isMasterClient) {
            Timing.RunCoroutine(_DoInterval(itemAsset.trapAttackInterval), GetInstanceID().ToString());
            GameController.instance.sound.PlaySfx(itemAsset.usedSound);
        }
    }

    public override void Init(int zone, bool left) {
        if (zone != -1) {
            GameController.instance.map.Zone(zone).AddSpawned(this);
        } else {
            GameController.instance.map.AddSpawned(this);
        }
        
        GameController.instance.sound.PlaySfx(itemAsset.usedSound);
        alive = true;
        sprite.color = Color.white;
        
        try {
            Timing.RunCoroutine(_DieIn(itemAsset.trapLifeTime).CancelWith(gameObject), GetInstanceID().ToString());
        } catch (System.NullReferenceException e) { }
        try {
            Timing.RunCoroutine(_DoInterval(itemAsset.trapAttackInterval), GetInstanceID().ToString());
        } catch (System.NullReferenceException e) { }
    }
    
    void Action() {
        if (playerOnMe) {
            GameController.instance.player.AddHP(itemAsset.trapDmg);
            if (manaHeal) {
                GameController.instance.player.AddMP(itemAsset.trapDmg);
            }
        }
    }

    IEnumerator<float> _DoInterval(float interval) {
        while (alive) {
            // The first heal comes one full interval after the loop starts, not at once.
            yield return Timing.WaitForSeconds(interval);
            Action();
        }
    }

    IEnumerator<float> _DieIn(float life) {
        yield return Timing.WaitForSeconds(life);
        GameController.instance.sound.PlaySfx(itemAsset.deadSound);
        
        // Only deathEffect values above 10000 are used as a pool id; smaller values spawn no
        // effect.
        if ((int)itemAsset.deathEffect > 10000) {
            GameObject eff = FastPoolManager.GetPool((int)itemAsset.deathEffect).FastInstantiate();
            eff.transform.position = myTransform.position;
        }
        
        sprite.DOFade(0f, 0.5f).OnComplete(Remove);
    }
    
    protected override void OnTriggerEnter2D(Collider2D col) {
        // Only a player whose PhotonView is owned here sets the flag, so remote players standing
        // on the trap cause no heals on this client.
        if (col.gameObject.layer == Definitions.kPlayerLayer && col.GetComponent<PlayerController>().PhotonView.isMine) {
            playerOnMe = true;
        }
    }

    protected override void OnTriggerExit2D(Collider2D col) {
        if (col.gameObject.layer == Definitions.kPlayerLayer && col.GetComponent<PlayerController>().PhotonView.isMine) {
            playerOnMe = false;
        }
    }
}
