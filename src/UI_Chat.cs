/*
 * Chat panel. The no-argument ChatMessage sends the typed text prefixed with the Photon player
 * name. The string overload shows a line by taking a pooled message entry and parenting it under
 * the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UI_Chat : MonoBehaviour {
    public GameObject mainContainer;
    public Transform list;
    public GameObject messagePrefab;
    public InputField input;
    public GameObject emoteButton;
    public Sprite[] emotes;
    public GameObject emoteContainer;
    
    StringBuilder sb = new StringBuilder();

    void Awake() {
        emoteContainer.SetActive(false);
    }

    public Sprite EmoteAtIndex(int index) {
        return emotes[index];
    }
    
    public void HideActions(bool hide) {
        // An inactive panel always hides the input and emote button, whatever hide was passed.
        if (!mainContainer.activeSelf) {
            hide = true;
        }
        input.gameObject.SetActive(!hide);
        emoteButton.SetActive(!hide);
    }
    
    public void Show(bool enable) {
        mainContainer.SetActive(enable);
    }

    public void ToggleEmote() {
        GameController.instance.sound.PlayClick();
        if (emoteContainer.activeInHierarchy) {
            emoteContainer.SetActive(false);
        } else {
            emoteContainer.SetActive(true);
        }
    }
    
    public void SendEmote(int i) {
        GameController.instance.player.ShowEmote(i);
        emoteContainer.SetActive(false);
    }
    
    public void ChatMessage() {
        if (input.text.Length > 0) {
            // Clearing the shared builder keeps earlier text out; an empty field sends nothing.
            sb.Remove(0, sb.Length);
            sb.Append(PhotonNetwork.player.name);
            sb.Append(": ");
            sb.Append(input.text);
            GameController.instance.server.SendChat(sb.ToString());
            input.text = string.Empty;
        }
    }

    public void ChatMessage(string str) {
        // Pool id 10101010 must match the one UI_ChatMessage returns itself to after its timeout.
        GameObject obj = FastPoolManager.GetPool(10101010, messagePrefab).FastInstantiate();
        obj.transform.SetParent(list, false);
        obj.GetComponent<UI_ChatMessage>().ChatMessage(str);
    }
}
