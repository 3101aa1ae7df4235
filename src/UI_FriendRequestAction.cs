/*
 * One friend-request row. Accept tells the server, adds the friend locally and shows a
 * confirmation, while Decline only closes the row; both end in Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_FriendRequestAction : MonoBehaviour {
	public string requester;
	public string nickname;
	public Text nicknameText;

	public void Init(string requester, string nickname){
		this.requester = requester;
		this.nickname = nickname;
		nicknameText.text = nickname;
	}

	public void Accept(){
		GameController.instance.sound.PlayClick ();
		GameController.instance.server.AcceptFriendRequest (requester);
		GameController.instance.friends.AddFriend (requester,nickname, true);
		GameController.instance.hud.message.Show (Definitions.kAddedFriendText, true);
		Hide ();
	}

	public void Decline(){
		GameController.instance.sound.PlayClick ();
		Hide ();
	}

	public void Hide(){
		// Clearing requester before pooling means a reused row carries no old uid until Init sets
		// a new one.
		requester = string.Empty;
		FastPoolManager.GetPool (UI_FriendRequest.m_PrefabID).FastDestroy (gameObject);
	}
}
