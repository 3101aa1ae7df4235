/*
 * Opens and closes the options panel with a scale tween and a dimmed backdrop, and decides which
 * account buttons to show when it opens. Open works as a toggle and calls Close if the panel is
 * already up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Options : MonoBehaviour
{
	public Image alpha;
	public GameObject mainContainer;

	Transform myTransform;

	public GameObject googleSigninButton;
	public GameObject loadCloudButton;
	public GameObject redeem;

	void Awake()
	{
		myTransform = mainContainer.transform;
		mainContainer.SetActive(false);
		loadCloudButton.SetActive(false);
	}

	public void Close(float speed = 0.05f)
	{
		if (mainContainer.activeInHierarchy)
		{
			myTransform.DOComplete();
			myTransform.DOScale(0.75f, speed).OnComplete(Hide);
			alpha.enabled = false;
		}
	}

	void Hide()
	{
		mainContainer.SetActive(false);
	}

	public void EnableCloudButton()
	{
		loadCloudButton.SetActive(CanShowCloud());
	}

	bool CanShowCloud()
	{
		// Returns false in every case, so the load-cloud button stays hidden wherever this result
		// is used.
		return false;
	}

	public void Open(float speed = 0.05f)
	{
		if (!mainContainer.activeInHierarchy)
		{
			if (GameController.instance.social.IsLoggedInGoogle())
			{
				googleSigninButton.SetActive(false);
				loadCloudButton.SetActive(CanShowCloud());
			}
			else
			{
				googleSigninButton.SetActive(true);
				loadCloudButton.SetActive(false);
			}

			// While a player object exists, cloud loading and redeem stay hidden whatever the
			// sign-in state.
			if (GameController.instance.player != null)
			{
				loadCloudButton.SetActive(false);
				redeem.SetActive(false);
			}
			else
			{
				redeem.SetActive(true);
			}
			// Completing pending tweens first lets a half-run close finish its Hide before the
			// panel is switched back on.
			myTransform.DOComplete();
			alpha.color = Definitions.m_FadedBlack;
			myTransform.DOScale(1f, speed);
			// The backdrop starts from the faded black colour and fades to 0.85 alpha over 0.3 s.
			alpha.DOFade(0.85f, 0.3f);
			alpha.enabled = true;
			mainContainer.SetActive(true);
		}
		else
		{
			Close(0.05f);
		}
	}

	public void SupportEmail()
	{
		string emailAddress = "support@studio.example";
		string subject = MyEscapeURL("Account Support");
		// The UID goes in the body so a support mail carries the account id.
		string body = MyEscapeURL("Please enter your inquiry. \n\n --- DO NOT REMOVE --- \nUID: "+GameController.instance.uid);
		Application.OpenURL("mailto:" + emailAddress + "?subject=" + subject + "&body=" + body);
	}

	string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	void OnDisable()
	{
		myTransform.DOKill();
	}
}
