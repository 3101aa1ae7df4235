/*
 * Routes game-wide actions over one PhotonView: public methods send RPCs to the master client, to
 * the other players or to a single player, and the [PunRPC] handlers apply them to the
 * GameController singleton. StartingGame and ResetZone run locally first and then send to Others,
 * so each client runs them exactly once. The fields given and ok track one item received through
 * RpcAdd, and restoring blocks overlapping restores. Account restore runs ReAcc, then ReAccount
 * (lookup and hash check), then RestoreAcc (download), then LoadData (write the save and refresh
 * the UI).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerController : MonoBehaviour
{
	public PhotonView photonView;
	/// <summary>
	/// Running total of the quantity of item 1136452 received through RpcAdd. Once the total passes
	/// 100, ok latches to true.
	/// </summary>
	private int given=0;
	private bool ok=false;
	/// <summary>
	/// True while a ReAccount request is in flight. ReAcc ignores new codes until it is cleared.
	/// </summary>
	private bool restoring=false;
	void Awake () 
	{
		// Replaces any Inspector-assigned value with the PhotonView on this GameObject. Every RPC
		// below goes through it.
		photonView=GetComponent<PhotonView>();
	}
	
	/// <summary>
	/// Base query for ReAccount, which appends the restore code and this client's uid as the c and
	/// r parameters.
	/// </summary>
	string restoreUrl="https://talvoria.com/app/PSG2RE.php?hash=psg2check&c=";
	public void SendChat(string str)
	{
		photonView.RPC("RpcChat",PhotonTargets.All,new object[]{str});
	}
	
	[PunRPC]
	void RpcChat(string str)
	{
		GameController.instance.hud.chat.ChatMessage(str);
	}
	
	

	public void GetEnabledTeleporter(PhotonPlayer player)
	{
		// The player is passed along so the master knows whom to answer in
		// RpcGetEnabledTeleporter.
		photonView.RPC("RpcGetEnabledTeleporter",PhotonTargets.MasterClient,new object[]{player});
	}

	
	[PunRPC]
	void RpcGetEnabledTeleporter(PhotonPlayer player)
	{
		int index=GameController.instance.town.GetActiveTeleporter();
		if(index>=0)
		{
			// The index is sent back only when the master's own current zone is -1. The zone
			// request below is made either way.
			if(GameController.instance.map.myCurrentZone==-1)
			{
				photonView.RPC ("RpcReceiveEnabledTeleporter",player,new object[]{index});
			}
			GameController.instance.map.Zone(GameController.instance.town.Teleporter(index).zoneAsset.zoneId).RequestZone(player);
		}
	}
	
	[PunRPC]
	void RpcReceiveEnabledTeleporter(int index)
	{
		GameController.instance.town.EnableTeleporterFromMaster(index);
	}
	
	public void StartingGame()
	{
		//User presses start Game button
		RpcStartingGame();
		// The local call plus Others means every client, this one included, starts the game once.
		this.photonView.RPC("RpcStartingGame",PhotonTargets.Others,new object[]{});
	}
	[PunRPC]
	void RpcStartingGame()
	{
		GameController.instance.StartGame();
	}
	
	
	//PLAYER ARRIVAL IN ZONE----------------------------------------
	public void GetTime(PhotonPlayer player)
	{
		// The master resets its time loop and broadcasts the current time and day to Others
		// through RpcSetTime.
		this.photonView.RPC("RpcGetTime",PhotonTargets.MasterClient,new object[]{});
	}
	
	public void CheckLastManForReset()
	{
		// This client counts as the last one in the zone unless another player's "zone" property
		// matches. That property is cast to int, so a missing value makes the cast throw.
		bool lastMan=true;
		int zone=GameController.instance.map.myCurrentZone;
		for(int i=0;i<PhotonNetwork.otherPlayers.Length ; i ++)
		{
			if((int)PhotonNetwork.otherPlayers[i].customProperties["zone"]==zone)
			{
				lastMan=false;
				break;
			}
		}
		// Zone -1 is never reset, and ResetZone also returns early on -1.
		if(lastMan && zone!=-1)
		{
		
			ResetZone(zone);
		}
	}
	
	public void ResetZone(int i)
	{
		if(i==-1) return;
		GameController.instance.map.ResetZone(i);
		// Resets the zone locally, then on Others, so each client resets it once.
		photonView.RPC("RpcResetZone",PhotonTargets.Others,new object[]{i});
	}
	[PunRPC]
	void RpcResetZone(int i)
	{
		GameController.instance.map.ResetZone(i);
	}
	
	[PunRPC]
	public void RpcGetTime()
	{
		// ResetLoop runs before currentTime is read, so other clients receive the time after the
		// reset.
		GameController.instance.time.ResetLoop();
		int day=GameController.instance.time.day;
		this.photonView.RPC("RpcSetTime",PhotonTargets.Others, new object[]{GameController.instance.time.currentTime,day});
	}
	
	
	[PunRPC]
	void RpcSetTime(int time,int day)
	{
		GameController.instance.time.SetTime(time,day);
	}
	
	[PunRPC]
	void RpcReturnHome()
	{
		// playerList includes the local player, so every player in the room, the sender too, gets
		// its own targeted RpcGoingHome.
		for(int i=0;i<PhotonNetwork.playerList.Length ;i ++)
		{
			photonView.RPC("RpcGoingHome",PhotonNetwork.playerList[i],new object[]{});
		}
	}
	
	[PunRPC]
	void RpcGoingHome()
	{
		GameController.instance.player.TeleportToTown();
		GameController.instance.map.Reset();
		GameController.instance.town.ClosePortals();
	}
	
	
	[PunRPC]
	void SpawnABoss(int id)
	{
		UnitAsset original=GameController.instance.unitsList.Unit(id);
		// Unknown unit ids and units without a prefab are ignored.
		if(original==null  || original.prefab==null)
		{
			return;
		}
		
		GameController.instance.map.CurrentZone.SpawnABoss(original);
	}
	
	#region loading things
	[PunRPC]
	private void RpcLoadCld(string file)
	{
		GameController.instance.social.LoadSaveFromUID(file);
	}
	
	// Not an RPC: only this client's own restore (RestoreAcc) may overwrite its save.
	private void LoadData(byte[] data)
	{
		// The current uid is read before SaveRaw overwrites the save, then written back under the
		// _userid tag along with this device's id. The restored data therefore keeps this client's
		// uid and device id.
		string olduid=GameController.instance.uid;
		ES2.SaveRaw(data,Definitions.m_CharacterSavePath);
		ES2.Save(olduid,Definitions.m_CharacterSavePath+"&tag=_userid");
		ES2.Save(SystemInfo.deviceUniqueIdentifier,Definitions.m_CharacterSavePath+"&tag=did");
		
		GameController.instance.goods.RefreshFromSave();
		// Inventory, equipment and storage are reloaded only when a player object exists.
		if(GameController.instance.player!=null)
		{
			GameController.instance.hud.inventory.Load();
			GameController.instance.hud.inventory.LoadEquipment();
			GameController.instance.hud.storage.Load();
		}
		
		GameController.instance.hud.message.Show("Data restored",true);
	}
	#endregion
	
	/// <summary>Another player bought this player's stall: the price is paid and the stall empties.</summary>
	[PunRPC]
	void RpcTradeSold(int price)
	{
		GameController.instance.hud.inventory.AddToInventory(GameController.instance.coinCurrency, price);
		GameController.instance.myTradeNode.LoadItem(-1, 0, 0);
	}

	[PunRPC]
	void RpcRemoveItemFromStore(int slotid)
	{
		GameController.instance.hud.storage.ClearExactSlot(slotid);
	}
	
	[PunRPC]
	private void RPCRequestInv(PhotonPlayer req)
	{
		// Snapshot of the 25 inventory slots, plus gems, the displayed gem text and the purchase
		// flag. It is sent only to the requester through PunVerifyItemsExtra.
		int []ids=new int[25];
		int []qty=new int[25];
		for(int i=0;i<25;i++)
		{
			ids[i]=GameController.instance.hud.inventory.InventorySlotItemId(i);
			qty[i]=GameController.instance.hud.inventory.InventorySlotItemQty(i);
		}
		
		int gems=GameController.instance.goods.Gems;
		string gemsStr=GameController.instance.hud.uiGems.inGameGemCount.text;
		bool paid=GameController.instance.goods.Purchased();
		double age=GameController.instance.HowOldAreYou();
		photonView.RPC("PunVerifyItemsExtra",req, new object[]{ids,qty,gems,gemsStr,paid});
		
	}
	
	[PunRPC]
	void RpcBootAll(PhotonPlayer me,bool excludeMyself)
	{
		// Only otherPlayers are disconnected, so the client running this handler stays connected.
		// excludeMyself also spares the player passed as me.
		for(int i=0;i<PhotonNetwork.otherPlayers.Length;i++)
		{
			if(excludeMyself && PhotonNetwork.otherPlayers[i]==me)
			{
				continue;
			}
			this.photonView.RPC("RpcDc",PhotonNetwork.otherPlayers[i],new object[]{});
			
		}
	}
	[PunRPC]
	void RpcDc()
	{
		
		// Saves before disconnecting so local progress is kept before returning to the menu.
		GameController.instance.Save();
		GameController.instance.networkManager.DisconnectAndSync();	
		GameController.instance.hud.ReturnToMenu();
	}
	
	[PunRPC]
	void RpcCloseRoom(int limit)
	{
		// Caps the player count and hides the room from listings. Players already inside are not
		// affected.
		PhotonNetwork.room.maxPlayers=limit;
		PhotonNetwork.room.visible=false;
	}
	
	[PunRPC]
	void RpcFreeWillly()
	{
		GameController.instance.FreeWilly();
	}
	
	[PunRPC]
	void RpcJailWillly()
	{
		GameController.instance.goods.ManWTF();
	}
	#region storage
	[PunRPC]
	private void RPCRequestStore(PhotonPlayer req)
	{
		// Same snapshot as RPCRequestInv, but over the 150 storage slots and without the extra
		// fields.
		int []ids=new int[150];
		int []qty=new int[150];
		for(int i=0;i<150;i++)
		{
			ids[i]=GameController.instance.hud.storage.InventorySlotItemId(i);
			qty[i]=GameController.instance.hud.storage.InventorySlotItemQty(i);
		}
		
		photonView.RPC("PunVerifyItems",req, new object[]{ids,qty});
		
	}
	#endregion
	
	
	#region cheater-stuff
	
	[PunRPC]
	void RpcAdd(int id,int qty)
	{
		ItemAsset original=GameController.instance.itemList.Item(id);
		// Items with no prefab or with id 0 are ignored.
		if(original.prefab==null || original.id==0)
		{
			
			return;
		}
		
		GameController.instance.hud.inventory.AddToInventory(original,qty,false);
		// Only this item id feeds the counter. For example, quantities of 60 and then 50 total
		// 110, which passes 100, so HasPurchased is called. It is called only once, because ok
		// stays true.
		if(id==1136452)
		{
			this.given+=qty;
			if(given>100 && !this.ok)
			{
				this.ok=true;
				GameController.instance.goods.HasPurchased();
			}
		}
	}
	
	#endregion
	#region Friend stuff
	public void RequestFriend(string requestUID)
	{
		//look for guy in room, send request.
		PhotonPlayer[] mates= PhotonNetwork.otherPlayers;
		for(int i=0;i<mates.Length ; i ++)
		{
			// Matches on Photon userId and sends only to the first match. Nothing is sent if the
			// uid is not in the room.
			if(mates[i].userId==requestUID)
			{
				photonView.RPC("FriendRequestFrom",mates[i],new object[]{GameController.instance.uid,GameController.instance.hero.nickname});
				break;
			}
		}
	}
	
	public void AcceptFriendRequest(string accept)
	{
		
		PhotonPlayer[] mates= PhotonNetwork.otherPlayers;
		for(int i=0;i<mates.Length ; i ++)
		{
			if(mates[i].userId==accept)
			{
				// The RPC named AcceptFriendRequest is handled by the (uid, nickname) overload on
				// the target, which adds this client as a friend there.
				photonView.RPC("AcceptFriendRequest",mates[i],new object[]{GameController.instance.uid,GameController.instance.hero.nickname});
				break;
			}
		}
		// The local list is refreshed whether or not the uid was found in the room.
		GameController.instance.hud.playerList.UpdateList();
	}
	
	[PunRPC]
	void AcceptFriendRequest(string uid, string nickname)
	{
		GameController.instance.friends.AddFriend(uid,nickname,true);
		GameController.instance.hud.message.Show(Definitions.kAddedFriendText,true);
		
		GameController.instance.hud.playerList.UpdateList();
		
	}
	
	[PunRPC]
	void FriendRequestFrom(string requester, string nickname)
	{
		GameController.instance.hud.friendRequest.AddRequest(requester,nickname);
	}
	#endregion
	
	#region resync
	IEnumerator RestoreAcc(string loadUID)
	{
		string myURL = "https://talvoria.com/app/PSG2S.php";
		ES2Web web = new ES2Web(myURL);
		web.settings.encrypt = true;
		web.settings.webPassword="YOUR_WEB_PASSWORD";
		web.settings.webUsername="YOUR_WEB_USERNAME";
		// The server file name is the value that ReAccount got from the restore lookup.
		web.settings.webFilename=loadUID;
		// Waits for the download coroutine to finish before isError is checked.
		yield return StartCoroutine(web.Download());
		if(web.isError == false)
		{
			LoadData(web.data);
		}
		else
		{
			MyAnalytics.LogFail("RestoreFail_"+GameController.instance.uid,"Fail");
		}
	}
	
	public void ReAcc(string code)
	{
		if(restoring==false)
		{
			// Set before the coroutine starts so repeated calls are dropped. ReAccount clears it
			// on both error and success.
			restoring=true;
			StartCoroutine(ReAccount(code));
		}
	}
	IEnumerator ReAccount(string code)
	{
		WWW hs_get = new WWW(restoreUrl+code+"&r="+GameController.instance.uid);
		yield return hs_get;
		if(hs_get.error != null)
		{
			restoring=false;
		}
		else
		{
			restoring=false;
			if(hs_get.text.Length > 0 && hs_get.text!=string.Empty)
			{
				// The reply is split on commas. rows[0] is the file passed to RestoreAcc, and
				// rows[1] must equal the MD5 of this client's uid, or the restore is logged as
				// failed.
				string[] rows = hs_get.text.Split(new char[1] {','});
				if(rows.Length>1 && Helpers.Md5Sum(GameController.instance.uid)==rows[1])
				{
					StartCoroutine(RestoreAcc(rows[0]));
					// Logged as a success as soon as the download starts, before its result is
					// known.
					MyAnalytics.LogSuccess("restored");
				}else
				{
					MyAnalytics.LogFail("fakeRestore","Fail");
				}
				
			}else
			{
				yield return null;
			}
		}
	}
	#endregion
}
