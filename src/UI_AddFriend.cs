/*
 * Friend popup that starts hidden. A non-empty name is passed to the friends list, and then, as
 * with Cancel, the field is cleared and the popup hidden.
 */
using UnityEngine;
using TMPro;

public class UI_AddFriend : MonoBehaviour {
    public TMP_InputField input;

    public void Awake() {
        gameObject.SetActive(false);
    }
    
    public void AddFriend() {
        if (input.text.Length > 0) {
            GameController.instance.friends.AddFriend(input.text, string.Empty, false);
            input.text = string.Empty;
            gameObject.SetActive(false);
        }
    }
    
    public void Cancel() {
        input.text = string.Empty;
        gameObject.SetActive(false);
    }
}
