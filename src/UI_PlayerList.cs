/*
 * Room roster panel: PlayerJoin and PlayerLeft add and remove pooled UI_RoomListItem rows under
 * actualList, UpdateList refreshes each row's add-friend button, and CanAdd limits friend requests
 * per user ID to one every 30 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_PlayerList : MonoBehaviour {
	public GameObject mainContainer;
	public Transform actualList;
	public GameObject playerListPrefab;
	private List<string> delayList = new List<string>();
	/// <summary>
	/// One cached 30-second wait, reused by every _DelayRemove coroutine.
	/// </summary>
	private WaitForSeconds halfMinute = new WaitForSeconds(30.0f);

	private void Start() {
		mainContainer.SetActive(false);
	}

	public void Hide() {
		mainContainer.SetActive(false);
	}

	public void Toggle() {
		GameController.instance.sound.PlayClick();
		if (mainContainer.activeInHierarchy) {
			mainContainer.SetActive(false);
		} else {
			mainContainer.SetActive(true);
		}
		UpdateList();
	}

	public void UpdateList() {
		for (int i = 0; i < actualList.childCount; i++) {
			actualList.GetChild(i).GetComponent<UI_RoomListItem>().CheckFriend();
		}
	}

	public void ClearList() {
		for (int i = 0; i < actualList.childCount; i++) {
			FastPoolManager.GetPool(playerListPrefab, true).FastDestroy(actualList.GetChild(i).gameObject);
		}
		// Stopping the coroutines together with clearing delayList drops every pending request
		// cooldown at once.
		StopAllCoroutines();
		delayList.Clear();
	}

	public void PlayerJoin(PhotonPlayer player) {
		// Shows at most four rows; any later join gets no row.
		if (actualList.childCount >= 4) {
			return;
		}

		GameObject instance = FastPoolManager.GetPool(playerListPrefab, true).FastInstantiate(null);
		instance.transform.SetParent(actualList, false);
		// A player who has not set the "race" property gets race 0.
		int race = (player.customProperties["race"] == null) ? 0 : (int)player.customProperties["race"];
		instance.GetComponent<UI_RoomListItem>().Init(player.name, player.userId, race, player.isLocal, true);
	}

	public void PlayerLeft(PhotonPlayer player) {
		if (actualList.childCount > 0) {
			for (int i = 0; i < actualList.childCount; i++) {
				if (actualList.GetChild(i).GetComponent<UI_RoomListItem>().uid == player.userId) {
					FastPoolManager.GetPool(playerListPrefab, true).FastDestroy(actualList.GetChild(i).gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Returns true and starts a 30 s cooldown for a new uid; returns false while that uid's
	/// cooldown is still running, so the same request can't be repeated within that window.
	/// </summary>
	public bool CanAdd(string uid) {
		if (delayList.Contains(uid)) {
			return false;
		} else {
			delayList.Add(uid);
			StartCoroutine(_DelayRemove(uid));
			return true;
		}
	}

	private IEnumerator _DelayRemove(string uid) {
		yield return halfMinute;
		delayList.Remove(uid);
	}
}
