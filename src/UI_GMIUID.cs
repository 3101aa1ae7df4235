/*
 * Holds a parent panel reference and a Text field, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_GMIUID : MonoBehaviour {
	public UI_MPanel parent;
	public Text text;
}
