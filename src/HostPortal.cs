/*
 * A portal into the master client's zone. CheckHostForPortal reads the host's "zone" custom
 * property: it shows the portal titled with the host's name, or hides it when the value is -1.
 * Hitting the portal initialises that zone, saves, and hides the portal again.
 */
using UnityEngine;

public class HostPortal : Objects 
{
	int		zone;
	public	TextMesh	title;
	string	hostId;

	void	Awake()
	{
		Disable();
	}

	public	override	bool	TakeHit(int hit)
	{
		Enter();

		return true;
	}

	public	void	ClearOldHostPortal(string uid)
	{
		// Hides the portal only when it was opened for this host user ID.
		if (hostId == uid) 
		{
			Disable();
		}
	}

	public	void	CheckHostForPortal()
	{
		for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
		{
			PhotonPlayer p = PhotonNetwork.otherPlayers[i];
			if (p.isMasterClient)
			{
				if ((int)p.customProperties["zone"] != -1)
				{
					zone = (int)p.customProperties["zone"];
					gameObject.SetActive(true);
					title.text = p.name;
					hostId = p.userId;
				}
				else
				{
					zone = -1;
					Disable();
				}
			}
		}
	}

	void	Enter()
	{
		if (zone != -1)
		{
			GameController.instance.map.Zone(zone).Init(true);
			GameController.instance.Save();
		}
		Disable();
	}

	public	void	Disable()
	{
		gameObject.SetActive(false);
	}
}
