/*
 * A pooled floating number for damage, heal, mana or trap damage. Each public setter calls Show
 * with its own color. Show places the text, raises it 1 to 1.5 units over 0.5 to 1 s while fading
 * it to half alpha over 2 s, and returns it to the damage-text pool when the rise ends.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using MovementEffects;

public class DamageText : MonoBehaviour 
{
	const	float	duration = 2f;

	TextMeshPro	text;
	Transform	myTransform;

	Color critColor = new Color(1.0f, .3529411764705883f, 0, 1f);

	void	Awake()
	{
		text = GetComponent<TextMeshPro>();
		myTransform = transform;
	}

	void	Show(int dmg, Transform parent, bool crit, Vector3 pos, Color color)
	{
		text.text = dmg.ToString();
		// A crit overrides the color passed by every setter.
		text.color = crit ? critColor : color;

		if (parent != null)
		{
			myTransform.SetParent(parent, false);
		}
		pos.z = -20f;
		myTransform.position = pos;

		myTransform.DOLocalMoveY(myTransform.localPosition.y + Random.Range(1f, 1.5f), Random.Range(0.5f, 1f)).OnComplete(KillText);
		text.DOFade(0.5f, duration);
	}

	void KillText()
	{
		// The fade lasts longer than the rise, so it is completed before the object goes back to
		// the pool.
		text.DOComplete();
		FastPoolManager.GetPool(Definitions.kDmgTextPoolId).FastDestroy(gameObject);
	}

	public	void	SetDamage(int dmg, Transform parent, bool crit, Vector3 pos)
	{
		Show(dmg, parent, crit, pos, Color.white);
	}

	public	void	SetHeal(int dmg, Transform parent, bool crit, Vector3 pos)
	{
		Show(dmg, parent, crit, pos, Color.red);
	}

	public	void	SetMana(int dmg, Transform parent, bool crit, Vector3 pos)
	{
		Show(dmg, parent, crit, pos, Color.blue);
	}

	public void SetTrapDamage(int dmg, Transform parent, bool crit, Vector3 pos)
	{
		Show(dmg, parent, crit, pos, Color.cyan);
	}
}
