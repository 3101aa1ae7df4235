/*
 * Prepares the town scene. It clamps ProCamera2D's numeric boundaries to the map rectangle and
 * registers each child Teleporter with the HUD teleport list under its array index. Init resets
 * HUD, weather and music for town, and resets the map on every call after the first or on any call
 * while offline. Only the master client picks the enabled teleporter, enabling one and disabling
 * the rest. Other clients ask the server which one is enabled and check the host portal.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;

public class TownController : MonoBehaviour {

	public Transform entry;
	public Transform otherEntry;
	public int mapHeight;
	public int mapWidth;
	
	private Teleporter[] teleporters;
	private ProCamera2DNumericBoundaries camBound;
	private Transform myTransform;

	public HostPortal hostPortal;

	private bool started = false;

	// Use this for initialization
	void Awake () {
		myTransform = transform;
		camBound = ProCamera2D.Instance.GetComponent<ProCamera2DNumericBoundaries> ();
		SetBounds ();
	}

	private void SetBounds()
	{

		// The transform position is the bottom-left corner. At (0,0) with width 40 and height 30,
		// the camera is held to x 0 to 39.5 and y 0 to 30.
		camBound.BottomBoundary = myTransform.position.y;
		camBound.TopBoundary = myTransform.position.y + mapHeight;
		camBound.LeftBoundary = myTransform.position.x;
		camBound.RightBoundary = myTransform.position.x + mapWidth - 0.5f;
	}

	// Use this for initialization
	void Start () {
		// The array is filled only in Start, so Reset, ClosePortals and GetActiveTeleporter fail
		// with a null array if called before Start. The index i used here is also the zone index
		// given to the HUD.
		teleporters = transform.GetComponentsInChildren<Teleporter> ();

		for (int i = 0; i < teleporters.Length; i++) {
			
			teleporters [i].EnableTeleporter (false,false);
			GameController.instance.hud.teleport.AddZone (i, teleporters [i].zoneAsset);

		}

	}

	public void Reset()
	{
		started = false;
		ClosePortals ();
	}

	public void ClosePortals()
	{
		for (int i = 0; i < teleporters.Length; i++) {

			teleporters [i].Reset ();
		}

		hostPortal.Disable ();

	}
	
	public void Init(bool boundsOnly=false)
	{

        GameController.instance.hud.suicideButton.SetActive(false);
		GameController.instance.map.myCurrentZone = -1;
		GameController.instance.hud.clock.ShowDay (false);
		GameController.instance.suvivalWeather.ShowWeather (false);

        if (!boundsOnly)
        {
            GameController.instance.sound.PlayTownMusic();
        }
		
		SetBounds ();

		if (started || PhotonNetwork.offlineMode) {
			GameController.instance.map.Reset ();
		}

		started = true;

		if (!PhotonNetwork.isMasterClient) {
			GameController.instance.server.GetEnabledTeleporter (PhotonNetwork.player);
			hostPortal.CheckHostForPortal ();
		}


		GameController.instance.adPromo.CheckForAdPromo ();
		GameController.instance.hud.giftSpinner.CheckForFreeSpin ();

		GameController.instance.suvivalWeather.Town ();

	}

	public int GetActiveTeleporter()
	{
		// Returns the first enabled index, or -1 when none is enabled.
		for (int i = 0; i < teleporters.Length; i++) {
			if (teleporters [i].Enabled) {
				return i;
			}
		}
		return -1;
	}

	public Teleporter Teleporter(int index)
	{
		// No range check is done; an invalid index throws IndexOutOfRangeException.
		return teleporters [index];
	}

	public Transform Transform{
		get{ return myTransform; }
	}

	public void EnableTeleporterFromMaster(int index)
	{
		teleporters [index].EnableTeleporter (true, true);

	}
	
	public void EnableTeleporter(int index)
	{
		if (PhotonNetwork.isMasterClient) {

			for (int i = 0; i < teleporters.Length; i++) {
				if (i == index) {
					teleporters [i].EnableTeleporter (true, false);
				}
				else
				{
					teleporters [i].EnableTeleporter (false, false);

				}
			}

		}
	}
}
