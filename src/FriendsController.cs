/*
 * Keeps friend ids mapped to nicknames and persists them with ES2 under the character save path
 * plus a tag. Start loads any stored dictionary, and each add, update or remove writes the whole
 * dictionary back through Save. When friends exist, Refresh and RemoveFriend ask PhotonNetwork to
 * look up every stored id; when none remain, they clear the HUD friends list. Clear only shows a
 * yes/no prompt and passes DeleteFriendsList as the callback for the Yes choice.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FriendsController : MonoBehaviour 
{
	/// <summary>
	/// Keys are friend ids, values are nicknames, and an empty string means no nickname.
	/// </summary>
	private Dictionary<string, string> friendss = new Dictionary<string, string>();
	
	void Start()
	{
		Load();
	}

	public void Load() {
		// With nothing saved yet, the empty dictionary from the field initializer stays.
		if(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=friendss")) {
			friendss = ES2.LoadDictionary<string, string>(Definitions.m_CharacterSavePath + "&tag=friendss");
		}
	}

	public void AddFriend(string friend, string nickname = "", bool silent = false)
	{
		if(friend==string.Empty) return;
		
		// A duplicate id is ignored and keeps its old nickname; UpdateFriend changes nicknames.
		if(!friendss.ContainsKey(friend))
		{
			friendss.Add(friend, nickname);
			Save();
			
			if(!silent) Refresh();
		}
	}

	public void Refresh() {
		if(HasFriends()) PhotonNetwork.FindFriends(Friends());
		else GameController.instance.hud.menu.ClearFriendsList();
	}

	public string Nickname(string uid) {
		if(friendss.ContainsKey(uid))
			return friendss[uid].ToString();
		else return string.Empty;
	}

	public void Clear() {
		GameController.instance.sound.PlayClick();
		GameController.instance.hud.yesNoPrompt.ShowPrompt(
			GameController.instance.lang.Translate("Clear friends list?"),
			DeleteFriendsList,
			GameController.instance.lang.Translate("Yes"),
			null,
			GameController.instance.lang.Translate("No")
			);
	}

	void DeleteFriendsList() {
		// The saved entry is deleted too, so a later Load cannot bring the list back.
		ES2.Delete(Definitions.m_CharacterSavePath + "&tag=friendss");
		friendss.Clear();
		Refresh();
	}

	public bool HasFriends()
	{
		return friendss.Count>0;
	}
	
	public string[] Friends()
	{
		return friendss.Keys.ToArray();
	}

	public void UpdateFriend(string uid, string nick)
	{
		// Unknown ids are ignored rather than added.
		if(friendss.ContainsKey(uid))
		{
			friendss[uid]=nick;
			Save();
		}
	}

	public bool IsFriend(string uid)
	{
		return friendss.ContainsKey(uid);
	}
	
	public void RemoveFriend(string friend)
	{
		friendss.Remove(friend);
		// Saves even when the id was not in the list.
		Save();
		// As in Refresh, removing the last friend clears the displayed list.
		if(HasFriends()) PhotonNetwork.FindFriends(Friends());
		else GameController.instance.hud.menu.ClearFriendsList();
	}
	
	void Save()
	{
		ES2.Save(friendss, Definitions.m_CharacterSavePath + "&tag=friendss");
	}
}
