/*
 * Maps players to trade nodes. Node 0 is set to the local player, and each remote player takes the
 * first node from 1 onward that has no owner; if none is free, that player gets no node. Clear,
 * FindAndClear, FindAndLoad and PlayerLeft look only at nodes 1 onward, so they never change the
 * local node.
 */
using UnityEngine;
using DG.Tweening;

public class TradeController : MonoBehaviour {

	public TradeNode[] nodes;

	public void PlayerJoin (PhotonPlayer player)
	{
		if (player.isLocal) {
			nodes [0].SetOwner (player);

			return;
		}

		for (int i = 1; i < nodes.Length; i++) {
			
			if (nodes [i].Owner == null) {

				nodes [i].SetOwner (player);
				nodes [i].LoadItemContent ();
				break;
			}
		}

	}
	
	public void Clear()
	{
		for (int i = 1; i < nodes.Length; i++) {

			nodes [i].SetOwner (null);
		}
	}

	public void FindAndClear(PhotonPlayer player)
	{

		for (int i = 1; i < nodes.Length; i++) {
			
			if (nodes [i].Owner == player) {
				
				// The -1 id with zero values empties the node's shown item but keeps its owner.
				nodes [i].LoadNetworkItem (-1, 0, 0);

				break;
			}
		}
	}

	public void FindAndLoad(PhotonPlayer player, int id, int cost, int qty)
	{

		for (int i = 1; i < nodes.Length; i++) {

			if (nodes [i].Owner == player) {

				// The arguments go in the order id, qty, cost, which differs from this method's
				// own parameter order of id, cost, qty.
				nodes [i].LoadNetworkItem (id, qty,cost);

				break;
			}
		}
	}

	public void PlayerLeft (PhotonPlayer player)
	{

		if (player.isLocal) {

			return;
		}

		for (int i = 1; i < nodes.Length; i++) {
			
			if (nodes [i].Owner == player) {
				
				nodes [i].SetOwner (null);

				break;
			}
		}

	}

}
