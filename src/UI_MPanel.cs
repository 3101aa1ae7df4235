/*
 * Panel that keeps itself, main and bg hidden: Awake and OnEnable both deactivate all three, so
 * enabling the object switches it straight back off.
 */
using UnityEngine;
using MovementEffects;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_MPanel : MonoBehaviour
{
    public ItemAssetList list;
    public Transform itemList;
    public GameObject itemListPrefab;
    public GameObject main;
    public InputField input;
    public TextMeshProUGUI title;
    ItemAsset selected;
    public TextMeshProUGUI[] p1n;
    public Text[] p1i;
    public Transform refreshList;
    public GameObject refreshItemPrefab;
    public TextMeshProUGUI purch;
    public TextMeshProUGUI gc;
    public TextMeshProUGUI gtc;
    public GameObject bg;
    /// <summary>
    /// Holds refresh item objects; it starts empty and nothing in this code adds to it.
    /// </summary>
    List<GameObject> refreshitemslist = new List<GameObject>();

    void Awake()
    {
        gameObject.SetActive(false);
        main.SetActive(false);
        bg.SetActive(false);
    }

    void OnEnable()
    {
        gameObject.SetActive(false);
        main.SetActive(false);
        bg.SetActive(false);
    }
}
