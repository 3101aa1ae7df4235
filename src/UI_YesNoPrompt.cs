/*
 * Modal yes/no prompt that scales in and out with DOTween behind a fading overlay, types its
 * description in, and rebinds its two buttons to the given callbacks on each ShowPrompt.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_YesNoPrompt : MonoBehaviour {
	public TextMeshProUGUI desc;
	public Button yesButton;
	public Button noButton;
	public TextMeshProUGUI yesText;
	public TextMeshProUGUI noText;
	public Image alpha;

	private UnityAction yesCallback;
	private UnityAction noCallback;
	private Transform myTransform;

	private void Awake() {
		myTransform = transform;
		gameObject.SetActive(false);
	}

	public void Close(float speed = 0.05f) {
		if (gameObject.activeInHierarchy) {
			// Finishing any running tween first makes the scale-down start from the opened size.
			myTransform.DOComplete();
			// The object is deactivated only when the 0.75 scale tween ends.
			myTransform.DOScale(0.75f, speed).OnComplete(Hide);
			alpha.enabled = false;
		}
	}

	private void Hide() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A close still running is finished first; then it runs only when hidden, so a repeated Open
	/// does not restart the fade.
	/// </summary>
	public void Open(float speed = 0.05f) {
		myTransform.DOComplete();
		if (!gameObject.activeInHierarchy) {
			// The overlay is reset to m_FadedBlack before fading to 0.85, so each open fades from
			// the same start.
			alpha.color = Definitions.m_FadedBlack;
			myTransform.DOScale(1f, speed);
			alpha.DOFade(0.85f, 0.3f);
			alpha.enabled = true;
			gameObject.SetActive(true);
		}
	}

	public void ShowPrompt(string desc, System.Action yesCallback, string yesText, System.Action noCallback, string noText) {
		Open();
		GameController.instance.sound.PlaySfx(Sfx.dialog);
		this.desc.text = string.Empty;
		this.desc.DOText(desc, 0.15f);
		this.yesText.text = yesText;
		this.noText.text = noText;
		// The listeners from the previous prompt are removed first so a button doesn't run the
		// earlier callbacks too.
		if (this.yesCallback != null) {
			yesButton.onClick.RemoveListener(this.yesCallback);
		}
		if (this.noCallback != null) {
			noButton.onClick.RemoveListener(this.noCallback);
		}
		if (yesCallback != null) {
			// Each callback is wrapped in a stored UnityAction so the exact same delegate can be
			// passed to RemoveListener on the next prompt.
			this.yesCallback = delegate {
				yesCallback();
			};
			yesButton.onClick.AddListener(this.yesCallback);
		}
		if (noCallback != null) {
			this.noCallback = delegate {
				noCallback();
			};
			noButton.onClick.AddListener(this.noCallback);
		}
		noButton.gameObject.SetActive(true);
	}

	public void Quit() {
		MyAnalytics.LogClick("Quit", "Click");
		GameController.instance.Quit();
	}

	private void OnDisable() {
		// Kills this transform's tweens when disabled so they don't keep running on a hidden
		// prompt.
		myTransform.DOKill();
	}
}
