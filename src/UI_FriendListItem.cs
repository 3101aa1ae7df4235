/*
 * Fills one friend row with the uid, nickname and online icon, and shows a translated Join label
 * only when the friend is in a named game. Join refuses offline friends with a message. Removal
 * goes through a yes/no prompt whose confirm callback removes the friend and hides the row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_FriendListItem : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image onlineIcon;
    public TextMeshProUGUI join;
	public Text nickname;
	public Sprite[] onlineIcons;

    private string gameName;
    private bool online;
    private string uid;

    public void Init(string uid, bool online, string gameName, string nickname)
    {
        title.text = uid;
        this.online = online;
        this.gameName = gameName;
		this.nickname.text = nickname;
        this.uid = uid;
        if (online)
        {
			// onlineIcons holds the offline sprite at index 0 and the online one at index 1.
			onlineIcon.sprite = onlineIcons [1];
        }
        else
        {
			onlineIcon.sprite = onlineIcons [0];
        }
        if (gameName.Length == 0)
        {
            join.gameObject.SetActive (false);
        }
        else
        {
            join.gameObject.SetActive (true);
            join.text = GameController.instance.lang.Translate("Join"); 
        }
    }

    public void Join()
    {
        if (!online)
        {
            GameController.instance.hud.message.Show("Player is offline", true);
            return;
        }
        // An online friend who is not in any game makes Join do nothing.
        if (gameName != string.Empty)
        {
            GameController.instance.networkManager.JoinFriendGame(gameName);
        }
    }

    public void RemoveFriend()
    {
        GameController.instance.hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate(Definitions.kRemoveFriendText), ConfirmRemove,GameController.instance.lang.Translate(Definitions.kYes),null,GameController.instance.lang.Translate(Definitions.kNo));
    }
    private void ConfirmRemove()
    {
        GameController.instance.friends.RemoveFriend(uid);
        gameObject.SetActive(false);
    }

}
