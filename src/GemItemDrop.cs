/*
 * A gem pickup that follows the ItemDrop loot flow, except that the looting player gains gems
 * instead of an inventory slot, so a full inventory can't refuse it. Other clients only fade the
 * gem and move it.
 */
using UnityEngine;
using DG.Tweening;

public class GemItemDrop : ItemDrop 
{
	protected override	void	RpcLoot(Vector3 pos, int playerId)
	{
		if (playerId == -1 || GameController.instance.player.NetID == playerId)
		{
			GameController.instance.goods.AddGem(quantity);
			GameController.instance.sound.PlaySfx(Sfx.gem);
			
			sprite.DOFade(0.5f, .5f);
			
			if (playerId == -1)
			{
				myTransform.DOMove(pos, 0.25f).OnComplete(Remove);
			}
			else
			{
				myTransform.DOMove(pos, 0.25f).OnComplete(DoNetworkRemove);
			}
		}
		else
		{
			sprite.DOFade(0f, .5f);
			myTransform.DOMove(pos, .25f);
		}
	}
}
