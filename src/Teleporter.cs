/*
 * A portal object moves the local player into or out of a zone. The trigger callbacks mark the
 * portal usable only while the local player's own character is inside it. TakeHit then either
 * leaves the source zone or starts the target zone, and it fires automatically on entry when
 * isTriggerEnter is set. EnableTeleporter decides whether opening or closing happens locally or is
 * broadcast by the master client through RPCEnableTeleporter, which switches the collider, sprite,
 * title and opening effects.
 */
using UnityEngine;
using DG.Tweening;
using DG;
using TMPro;
using Facebook.Unity;

public class Teleporter : Objects {
    public Transform destination;
    public bool exit;
    public ZoneAsset zoneAsset;
    public int fromZone = -1;

    public TextMeshPro title;
    public DeathEffect enableEffect;

    private bool usable;
    public bool isTriggerEnter;
    public Sfx sfx;

	public void Reset(){
        RPCEnableTeleporter(false);
    }

    void Start(){
        title.gameObject.SetActive(false);

        if (zoneAsset != null)
        {
            sprite.sprite = zoneAsset.portalSprite;
            title.text = GameController.instance.lang.Translate(zoneAsset.zoneTitle);
        }
    }

    /// <summary>
    /// Always returns true, whether or not the portal was usable or did anything.
    /// </summary>
    public override bool TakeHit(int hit){
        if(usable){
            if(exit){
                ExitZone(isTriggerEnter);
            }else{
                if(zoneAsset.zoneId != -1){
                    EnterZone(isTriggerEnter);
                }
            }
        }
        return true;
    }

    void ExitZone(bool isTriggerEnter){
        GameController.instance.map.Zone(fromZone).ExitZone(!isTriggerEnter);

        // Portals with fromZone -1 and closeOnUse shut after a single use.
        if(fromZone == -1 && zoneAsset.closeOnUse){
            RPCEnableTeleporter(false);
        }
    }

    void EnterZone(bool isTriggerEnter){
        // Offline, a target zone whose NPC owner still has a quest is not entered at all.
        if(PhotonNetwork.offlineMode && zoneAsset.npcOwner != null && zoneAsset.npcOwner.HasQuest())
                {
                }else{

                    if (zoneAsset.npcOwner != null && zoneAsset.npcOwner.HasQuest())
                {
                }

                    if(zoneAsset.EighItemsMax || zoneAsset.OneItemMax){
                        // The inventory must hold fewer than 8 or fewer than 1 items, depending on
                        // the flag. Otherwise the owner NPC's error dialog is shown and the zone
                        // is not started.
                        int required = zoneAsset.EighItemsMax ? 8 : 1;
                        if(!GameController.instance.hud.inventory.ItemCountUnder(required)){
                            GameController.instance.hud.conversation.Show(zoneAsset.npcOwner.dialogAnim, GameController.instance.lang.Translate(zoneAsset.npcOwner.npcName), zoneAsset.npcOwner.errorDialog, null);
                            return;
                        }   
                    }


                    if(fromZone == -1 && zoneAsset.closeOnUse){
                        RPCEnableTeleporter(false);
                    }

                    // Passing !isTriggerEnter lets the zone know whether the player activated the
                    // portal rather than walking into it.
                    GameController.instance.map.Zone(zoneAsset.zoneId).Init(!isTriggerEnter);
                    if(fromZone == -1){
                        GameController.instance.Save();
                    }
                }
    }

    void OnTriggerEnter2D(Collider2D col){
		// Only the local player's own character counts, so other players walking through do not
		// trigger this client's portal.
		if(col.gameObject.layer == Definitions.kPlayerLayer && col.GetComponent<PlayerController>().PhotonView.isMine){
            usable = true;
            title.gameObject.SetActive(true);
            if(isTriggerEnter){
                TakeHit(1);
            }
        }
    }

    void OnTriggerExit2D(Collider2D col){
        if (col.gameObject.layer == Definitions.kPlayerLayer && col.GetComponent<PlayerController>().PhotonView.isMine)
        {
            usable = false;
            title.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Offline, the change applies directly. Online, the master client broadcasts it to everyone,
    /// itself included. Other clients change only their own copy, and only when force is set.
    /// </summary>
    public void EnableTeleporter(bool enable, bool force = false){
        if(PhotonNetwork.offlineMode){
            RPCEnableTeleporter(enable);
        }else if(PhotonNetwork.isMasterClient){
            photonView.RPC("RPCEnableTeleporter", PhotonTargets.All, enable);
        }else if(force){
            RPCEnableTeleporter(enable);
        }
    }

    public bool Enabled{
        get{ return collider.enabled;}
    }

    [PunRPC]
    public void RPCEnableTeleporter(bool enable){
        collider.enabled = enable;
        if(enable)
        {
            sprite.enabled = enable;
            sprite.DOFade(0f, 0f);
            sprite.DOFade(1f, 1f);

            GameController.instance.sound.PlaySfx(Sfx.portalOpen);

            // Only enum values above 10000 spawn an effect, taken from the pool keyed by that
            // value and placed half a unit above the portal.
            if((int)enableEffect > 10000)
            {
                GameObject go = FastPoolManager.GetPool((int)enableEffect).FastInstantiate();
                Vector3 pos = myTransform.position;
                pos.y += 0.5f;
                go.transform.position = pos;
            }

            title.gameObject.SetActive(true);

            // Opening an arena portal also calls StartedReset on its target zone.
            if (zoneAsset.arena)
            {
                GameController.instance.map.Zone(zoneAsset.zoneId).StartedReset();
            }
        }else{
            sprite.enabled = enable;
            title.gameObject.SetActive(false);
        }
    }
}
