/*
 * Resource nodes in the world lose hit points when harvested with the right kind of tool and are
 * removed when those points run out. Harvest checks the tool, TakeDamage applies the hit locally
 * and, when online, relays it to other clients through the zone's photon view, and RPCTakeDamage
 * applies each hit. On the hit that empties the node, the master client rolls the loot, and Remove
 * fades the sprite before the base removal runs.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using DG;

public class Resource : Objects
{
    public int currentHp;
    public Zone myZone;

    protected override void Setup()
    {
        sprite.sprite = itemAsset.sprite;
    }

    /// <summary>
    /// Puts the node back into play: z is fixed at -5, hit points refill to maxhp and the collider
    /// is turned back on. When flipping is allowed, the sprite is mirrored with a 50% chance.
    /// </summary>
    public virtual void Init(float x, float y, Sprite sprite = null){
        inited = true;
        this.sprite.color = Color.white;
        if (sprite != null) {
            this.sprite.sprite = sprite;
        }

        if(itemAsset.canFlip){
            this.sprite.flipX = UnityEngine.Random.Range(0,2) == 1;
        }

        myTransform.localPosition = new Vector3(x,y, -5f);
        currentHp = itemAsset.maxhp;
        alive = true;
        collider.enabled = true;
    }

    /// <summary>
    /// Returns true only while the node survives the hit. A wrong tool type, a dead node or a null
    /// item gives false with no effect, while a tool of the right type but too low a level shows a
    /// message instead.
    /// </summary>
    public override bool Harvest(ItemAsset item){
        if(alive && item != null && item.type == itemAsset.toolType){
            if(item.toolLevel >= itemAsset.minLevelReq){
                TakeDamage(item.toolDamage);
                if(currentHp <= 0){
                    alive = false;
                    return false;
                }
                return true;
            }else{
                GameController.instance.hud.message.Show(Definitions.kNeedBetterEquipement, true);
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Offline, the hit always applies. Online, a hit on a dead node is dropped, so it is neither
    /// applied nor relayed. The zone's RPC names this node by networkObjectId.
    /// </summary>
    protected virtual void TakeDamage(int dmg = 1){
        if(PhotonNetwork.offlineMode)
        {
            RPCTakeDamage(dmg);
        }else{
            if(alive){
                RPCTakeDamage(dmg);
                myZone.photonView.RPC("RPCNodeTakeDamage", PhotonTargets.Others, networkObjectId, dmg);
            }
        }
    }

    public override void RPCTakeDamage(int dmg)
    {
        GameController.instance.sound.PlaySfx(itemAsset.hitSound);

        currentHp -= dmg;
        spriteTransform.DOShakePosition(0.25f, 0.25f, 10, 90, false, true);

        // The alive check stops the loot roll and removal from running twice on an already emptied
        // node.
        if (alive && gameObject.activeInHierarchy && currentHp <= 0)
        {
            alive = false;
            
            // Loot is rolled on the master client only, so a kill is not paid out once per client.
            if (PhotonNetwork.isMasterClient && !NetworkManager.resumeWipe) 
            {
                Drop();
            }

            Remove();
        }
    }


    protected void Drop(){
        // The int overload of Random.Range excludes its maximum, hence the +1: minDrop 1 and
        // maxDrop 3 give 1, 2 or 3.
        int amount = Random.Range(itemAsset.minDrop, itemAsset.maxDrop + 1);
        if(amount > 0){
            if(itemAsset.drops != null){
                // Setting rdsCount before reading rdsResult makes the table produce that many
                // results.
                itemAsset.drops.lootTable.rdsCount = amount;

                var enumerator = itemAsset.drops.lootTable.rdsResult.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    RDSItem item = enumerator.Current as RDSItem;
                    if(item.ItemAsset.prefab != null){
                        GameController.instance.dropManager.DropItem(myTransform.position, Random.Range(-150, 150), Random.Range(200, 250), item.ItemAsset, 1, myZone.zoneAsset.zoneId, false);
                    }
                }
            }
        }
    }

	public override void Remove()
	{
        myZone.RemoveNetworkObject(networkObjectId);

        GameController.instance.sound.PlaySfx(itemAsset.deadSound);

		alive = false;
		collider.enabled = false;

		// The zone forgets the node and its collider is off at once, but the base removal waits
		// for the 0.5 s fade to finish.
		sprite.DOFade(0f, 0.5f).OnComplete(base.Remove);
	}

    void OnEnable(){
        alive = true;
    }

    /// <summary>
    /// Kills the fade and shake tweens so none keeps running on an object that has been disabled.
    /// </summary>
    void OnDisable(){
        sprite.DOKill();
        spriteTransform.DOKill();
    }

}
