/*
 * A pooled toast: Show moves it to the last sibling, resets its colour and starts a four-second
 * timer, then the text fades out over half a second and the object returns to the pool under
 * poolId.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;

public class UI_MessageItem : MonoBehaviour
{
	public int poolId;
	public Text text;

	Transform myTransform;
	Color baseColor;

	void Awake()
	{
		baseColor = text.color;
		myTransform = transform;
	}

	public void Show(string txt)
	{
		myTransform.SetAsLastSibling();
		// The fade leaves alpha at zero, so a reused item must get its original colour back.
		text.color = baseColor;
		text.text = txt;
		Timing.RunCoroutine(RemoveIn());
	}

	IEnumerator<float> RemoveIn()
	{
		yield return Timing.WaitForSeconds(4f);
		Hide();
	}

	void Hide()
	{
		text.DOFade(0f, 0.5f).OnComplete(Remove);
	}

	void Remove()
	{
		FastPoolManager.GetPool(poolId).FastDestroy(gameObject);
	}

	void OnDisable()
	{
		// Kills any running fade without completing it, so its OnComplete does not run for a
		// disabled object.
		text.DOKill();
	}
}
