/*
 * Manages a pool of three PlayerIndicator components, each bound to a networked player's
 * PlayerController transform and given a sprite chosen by that player's "race" custom property.
 * Show and Hide only toggle the container, and Reset deactivates the indicators without destroying
 * them, so later Add calls can reuse them. Add fills the first slot that is either empty or
 * inactive, creating the indicator from the prefab on first use. If all three are active, the
 * player gets no indicator.
 */
using UnityEngine;
using System.Collections;

public class PlayerIndicatorController: MonoBehaviour
{
	public Transform myTransform;
	public GameObject mainContainer;
	public GameObject indicatorPrefab;
	private bool inited;
	/// <summary>
	/// Capacity is fixed at three. A slot stays null until first used and is never set back to
	/// null, only deactivated.
	/// </summary>
	private PlayerIndicator[] indicators =new PlayerIndicator[3];
	
	/// <summary>
	/// Cached delay for _Remove, so each call does not allocate a new WaitForSeconds.
	/// </summary>
	private WaitForSeconds wait=new WaitForSeconds(2.5f);
	
	public void Show()
	{
		mainContainer.SetActive(true);
	}
	
	public void Hide()
	{
		mainContainer.SetActive(false);
	}
	
	public void Reset()
	{
		for(int i=0;i<indicators.Length;i++)
		{
			if(indicators[i]!=null)
			{
				indicators[i].MakeActive(false);
			}
		}
	}
	
	public void Add(PhotonPlayer player)
	{
		_Add(player);
	}
	
	void _Add(PhotonPlayer player)
	{
		// Players whose TagObject is still null are skipped silently. The casts below expect
		// TagObject to be a PlayerController.
		if(player.TagObject==null) return;
		try{
			bool added=false;
			int i=0;
			
			for(i=0;i<indicators.Length;i++)
			{
				if(indicators[i]==null)
				{
					GameObject newInd=GameObject.Instantiate(indicatorPrefab);
					newInd.transform.SetParent(myTransform,false);
					indicators[i]=newInd.GetComponent<PlayerIndicator>();
					indicators[i].photonPlayer=player;
					indicators[i].target=((PlayerController)player.TagObject).transform;
					indicators[i].player=GameController.instance.player;
					// A missing "race" property falls back to race 0. A value that is not an int
					// throws, which the catch below turns into a new exception.
					int raceid=player.customProperties["race"]==null?0:(int)player.customProperties["race"];
					indicators[i].image.sprite=GameController.instance.hud.characterCreate.RaceAssetAtIndex(raceid).sprite;
					return;
				}else if(indicators[i]!=null && !indicators[i].IsActive)
				{
					indicators[i].MakeActive(true);
					indicators[i].photonPlayer=player;
					indicators[i].target=((PlayerController)player.TagObject).transform;
					indicators[i].player=GameController.instance.player;
					int raceid=player.customProperties["race"]==null?0:(int)player.customProperties["race"];
					indicators[i].image.sprite=GameController.instance.hud.characterCreate.RaceAssetAtIndex(raceid).sprite;
					added=true;
					break;
				}
			}
			
		}catch(System.Exception ex)
		{
			// Rethrown as a new exception that carries only the original message text.
			throw(new System.Exception("fail to add player indicator "+ex.Message));
		}
	}
	
	public void Remove(PhotonPlayer player)
	{
	}
	
	IEnumerator _Remove(PhotonPlayer player)
	{
		// Waits 2.5 seconds, then deactivates every indicator bound to that player.
		yield return wait;
		for(int i=0;i<indicators.Length;i++)
		{
			
			if(indicators[i].photonPlayer==player)
			{
				indicators[i].MakeActive(false);
			}
		}
	}
}
