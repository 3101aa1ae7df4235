/*
 * Player row in a room list showing name and race face, with an add-friend button shown only for
 * other players who are not yet friends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RoomListItem : MonoBehaviour {
	public Text title;
	public string uid;
	public GameObject addFriendButton;
	public Image characterFace;

	private string nickname;

	public void Init(string str, string uid, int race, bool self = true, bool canAdd = true) {
		title.text = str;
		this.uid = uid;
		nickname = str;
		characterFace.sprite = GameController.instance.hud.characterCreate.RaceAssetAtIndex(race).sprite;
		// The own row, or a row created with canAdd false, never shows the add-friend button.
		if (!self && canAdd) {
			CheckFriend();
		} else {
			addFriendButton.SetActive(false);
		}
	}

	public void CheckFriend() {
		addFriendButton.SetActive(!GameController.instance.friends.IsFriend(uid));
	}

	public void Join() {
	}

	public void AddFriend() {
		GameController.instance.friends.AddFriend(uid, nickname, true);
		GameController.instance.hud.message.Show(Definitions.kAddedFriendText, true);
		addFriendButton.SetActive(false);
	}

	public void RequestFriend() {
		// CanAdd returns false for a uid still on its 30 s cooldown, so such a click plays no
		// sound and sends nothing.
		if (GameController.instance.hud.playerList.CanAdd(uid)) {
			GameController.instance.sound.PlayClick();
			GameController.instance.server.RequestFriend(uid);
		}
	}
}
