/*
 * Lists pending friend requests using pooled rows. AddRequest skips a uid that already has a row,
 * and Clear hands each row back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_FriendRequest : MonoBehaviour {
	/// <summary>
	/// Pool id shared with UI_FriendRequestAction, which returns rows to the same pool.
	/// </summary>
	public static int m_PrefabID = 5767;
	public GameObject mainContainer;
	public Transform list;

	public void Show(){
		mainContainer.SetActive (true);
	}

	public void Clear(){
		for (int i = 0; i < list.childCount; i++) {
			list.GetChild (i).GetComponent<UI_FriendRequestAction> ().Hide ();
		}
	}

	public void AddRequest(string uid, string nickname){
		bool newFriend = true;
		for (int i = 0; i < list.childCount; i++) {			
			if (list.GetChild (i).GetComponent<UI_FriendRequestAction> ().requester == uid) {
				newFriend = false;
				break;
			}
		}
		if (newFriend) {
			GameObject go = FastPoolManager.GetPool (m_PrefabID).FastInstantiate ();
			go.transform.SetParent (list,false);
			go.GetComponent<UI_FriendRequestAction> ().Init (uid, nickname);
		}
	}
}
