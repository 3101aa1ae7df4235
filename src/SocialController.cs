using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class SocialController : MonoBehaviour {
	const string scoreBoardId = "YOUR_LEADERBOARD_ID";
	const string filename = "cloudsave";

	public Texture2D saveImage;
	[SerializeField]
	Button fbShareButton;
	string shareLink;


	bool load;
	bool save;
	ISavedGameMetadata savedGame;
	ISavedGameMetadata CloudSavedGameMetaData;
	string filenameTest = "cloudsavetest"; 
	string subject = "Pixel Survival Game 2"; 
	string body;


	void Awake ()
	{	

		if (!FB.IsInitialized) {
			FB.Init(InitCallback, OnHideUnity);
		} else {
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}

	}

	void Start()
	{
			if(GameController.instance.AMAZON)
			{

				body = " - http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier;
			}else
			{
				body = " - https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;

			}
	
			StartGoogle();
			filenameTest = GameController.instance.uid; 

	}

	void StartGoogle()
	{
		PlayGamesClientConfiguration config = new
			PlayGamesClientConfiguration.Builder()
				.EnableSavedGames()
				.Build();
		
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();




		//Start Google
		if (GameController.instance.AMAZON)
		{
			shareLink = "http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier;
		} else
		{
			shareLink = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
		}
		Social.localUser.Authenticate (GoogleAuthenticated);
	}

	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			//Save To Cloud On Pause


			if(Helpers.GetBatteryLevel() > 2)
			{
				GameController.instance.SaveNoSync();
				if(Social.localUser.authenticated)
				{
					if(CloudSavedGameMetaData!=null)
					{
						SaveToCloud();

						
					} else
					{
						LoadSaveMetaData();
					}
				}
			}
			

			

		} else
		{
			
		}
	}

	//uid linking
	public void LoadSaveFromUID(string uid)
	{
		if (Social.localUser.authenticated) {
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution (uid, 
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, 
				LoadSaveMetaDataUIDCallback);
		}
	}
	
	void LoadSaveMetaDataUIDCallback (SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			LoadGameUIDData (game);
		} else {
		}
	}
	void LoadGameUIDData(ISavedGameMetadata meta ) {
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData(meta, OnSavedGameDataUIDRead);
	}
	
	public void OnSavedGameDataUIDRead (SavedGameRequestStatus status, byte[] data) 
	{
		if (status == SavedGameRequestStatus.Success) {
			ES2.SaveRaw(data, Definitions.m_CharacterSavePath);

			if (ES2.Exists(Definitions.m_CharacterSavePath + "&tag=confirmhack"))
			{
				GameController.fingHacker = true;
			}

			GameController.instance.hud.inventory.Load();
			GameController.instance.hud.inventory.LoadEquipment();
			GameController.instance.hud.storage.Load();
			GameController.instance.goods.RefreshFromSave();
		} 

	}


	//meta data

	void LoadSaveMetaData () {
		if (Social.localUser.authenticated) {
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution (filename, 
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, 
				LoadSaveMetaDataCallback);
		}
	}



	void LoadSaveMetaDataAndRestore () {
		if (Social.localUser.authenticated) {
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution (filename, 
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, 
				LoadSaveMetaDataAndRestoreCallback);
		}
	}

	void LoadSaveMetaDataCallback (SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			CloudSavedGameMetaData = game;
		} else {
			CloudSavedGameMetaData = null;
		}
	}

	void LoadSaveMetaDataAndRestoreCallback (SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			CloudSavedGameMetaData = game;
			LoadGameData ();
		} else {
			CloudSavedGameMetaData = null;
		}
	}

	void LoadAndSaveToCloud()
	{
		if (Social.localUser.authenticated) {
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution (filename, 
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, 
				LoadAndSaveToCloudCallback);
		}
	}

	void LoadAndSaveToCloudCallback (SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			CloudSavedGameMetaData = game;
			SaveToCloud();
		} else {
			CloudSavedGameMetaData = null;
		}
	}

	//actual save to cloud


	

	bool syncing = false;
	float playedSince;
	public void SaveToCloud()
	{
		if(!Social.localUser.authenticated)
		{
			return;
		}
		if(GameController.newAcc)
		{
			return;
		}
		if(GameController.fingHacker)
		{
			return;
		}
		if(GameController.instance.FukNut)
		{
			return;
		}
		if(GameController.instance.Hacker())
		{
			return;
		}
		if(CloudSavedGameMetaData != null && !syncing)
		{
			syncing = true;
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder()
				.WithUpdatedPlayedTime(CloudSavedGameMetaData.TotalTimePlayed + TimeSpan.FromSeconds(Time.unscaledTime - playedSince))
				.WithUpdatedDescription("Saved game at " + DateTime.Now)
					.Build();
			playedSince = Time.unscaledTime;
			
			byte[] myData = ES2.LoadRaw(Definitions.m_CharacterSavePath);
			
			
			savedGameClient.CommitUpdate(CloudSavedGameMetaData, updatedMetadata, myData, OnSavedGameWritten);
			
		} else if(!syncing)
		{
			
			LoadAndSaveToCloud();
		}
	}

	public void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game) 
	{
		syncing = false;
		if (status == SavedGameRequestStatus.Success) {
			MyAnalytics.LogClick("CloudSaved", "Cloud");
		} else {
			MyAnalytics.LogClick("CloudSavedFail", "Cloud");

		}
		LoadSaveMetaData(); 
	}


	public void LoadFromCloud()
	{


		GameController.instance.hud.yesNoPrompt.ShowPrompt(Definitions.kConfirmLoadText, LoadGameData, GameController.instance.lang.Translate(Definitions.kLoad), null,
		                                                   GameController.instance.lang.Translate(Definitions.kCancel));

	}


	void LoadGameData () {
		if (CloudSavedGameMetaData == null) { LoadSaveMetaDataAndRestore(); return; }
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData(CloudSavedGameMetaData, OnSavedGameDataRead);
	}

	public void OnSavedGameDataRead (SavedGameRequestStatus status, byte[] data) 
	{

	}

	#region Facebook

	private void InitCallback ()
	{
		if (FB.IsInitialized) {
			// Signal an app activation App Event
			FB.ActivateApp();
		} else {
			MyAnalytics.LogFail("failed to init fb", "Fail");
		}
	}
	
	void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			// Pause the game - we want to stop the game running when it is in the background.
			Time.timeScale = 0;
		} else {
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}



	public void PostFacebook()
	{

		MyAnalytics.LogClick("PostFB", "Click");
		GameController.instance.sound.PlayClick();

		if(fbShareButton !=null)
			fbShareButton.interactable = false;

		if (GameController.instance.screenshot.ImageData != null)
		{		
			StartCoroutine(UploadAndShareIt());
		} else
		{
			PostFacebookWithoutImage();
		}
	}

	public void PostFacebookWithoutImage()
	{
		MyAnalytics.LogClick("PostFBWOImage", "Click");
		GameController.instance.sound.PlayClick();
		FB.ShareLink(new Uri(shareLink), subject, "Super multiplayer survival fun!", new Uri("http://www.gamestudio.example/app/images/ps2.png"), UploadCallBack);
	}

	IEnumerator UploadAndShareIt()
	{
		string fileName = "survive" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + "_" + SystemInfo.deviceUniqueIdentifier + ".png";
		string uploadURL = "https://www.gamestudio.example/2048/upload.php";

	

		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddBinaryData("image",GameController.instance.screenshot.ImageData,fileName);
		
		
		WWW upload = new WWW(uploadURL, wwwForm);
		yield return upload;
		
		
		if (upload.error == null)
		{
			
		

			FB.ShareLink(
				new Uri(shareLink), 
				"Pixel Survival Game 2",
				"The Sequel to the amazingly fun Pixel Survival Game!", 
				new Uri("http://www.gamestudio.example/2048/2048images/" + fileName),
						UploadCallBack);
		} else
		{


			if(fbShareButton !=null)
				fbShareButton.interactable = true;
			MyAnalytics.LogClick("ImageUploadFail", "Click");
		}
		upload.Dispose();
	}

	void UploadCallBack (IShareResult result) {
		if (result.Cancelled || !String.IsNullOrEmpty(result.Error)) {
			MyAnalytics.LogFail("FB Fail", "Fail");
		} else if (!String.IsNullOrEmpty(result.PostId))
		{
			MyAnalytics.LogSuccess("FBPosted");
		}else {
			MyAnalytics.LogSuccess("FBPosted");
		}


		if(fbShareButton !=null)
		fbShareButton.interactable = true;
	}
	#endregion

	#region Twitter
	public void PostTwitter()
	{

	}


	#endregion

	#region GooglePlay


	public void PostHighScore(int score)
	{
		if (score > 500)
		{
			GameController.instance.Hack();
			return;
		}
		if(Social.localUser.authenticated)
		{
			Social.ReportScore(score, scoreBoardId, (bool success) => {

			});
		}

	}



	public void PostAchievement(string id)
	{
		if(Social.localUser.authenticated)
		{
		Social.ReportProgress(id, 100.0, null);
		}
	}

	public bool IsLoggedInGoogle()
	{
		return Social.localUser.authenticated;
	}

	public void SigninGoogle()
	{
		Social.localUser.Authenticate (GoogleAuthenticated);
	}

	private void GoogleAuthenticated(bool success) {
		if (success) {
			if(GameController.newAcc)
			{

			}
		}
	}

	public void GetHighScores()
	{
		MyAnalytics.LogClick("Scores", "Click");
		GameController.instance.sound.PlayClick();
		Social.localUser.Authenticate (delegate(bool success) {
			if(success)
			{
				PlayerPrefs.SetInt("googleplay", 1);
				PlayGamesPlatform.Instance.ShowLeaderboardUI(scoreBoardId);
			}
		}); 
		
	}
	#endregion

	#region Share
	public void ShareOthers()
	{
		MyAnalytics.LogClick("ShareByMsg", "Click");
		

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),GameController.instance.lang.Translate(Definitions.kShareTextText)  + body);

		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
		
	}
	
	#endregion
}
