/*
 * One real-money gem product button: Init shows the store's localized description and price, keeps
 * the product id, and picks the gem art by index. Purchase saves the game and passes the id on to
 * pppp.BuyProductID.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TMPro;

public class UI_IAPButton : MonoBehaviour
{
	public Image image;
    public GameObject[] gems2;
    public GameObject[] gems3;
    public Sprite[] bgImages;
    public GameObject bg;
    public Image bgImage;
    
	public Text price;
	public TextMeshProUGUI desc;

	public string product;

    void Awake() {
        // All four extra gem objects start hidden; only the index branches in Init show them.
        gems2[0].SetActive(false);
        gems2[1].SetActive(false);
        gems3[0].SetActive(false);
        gems3[1].SetActive(false);
    }

    public void Init(Product product, string id, int index) {
        bg.SetActive(false);

        this.product = id;
        desc.text = product.metadata.localizedDescription;
        price.text = product.metadata.localizedPriceString;
    
        // Index 1 replaces the main image with the gems2 pair, 2 adds the pair, 3 also shows bg,
        // and 4 adds gems3 as well; any other index keeps only the main image.
        if (index == 1) {
            image.gameObject.SetActive(false);
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        } else if (index == 2) {
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        } else if (index == 3) {
            bg.SetActive(true);
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        } else if (index == 4) {
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
            gems3[0].SetActive(true);
            gems3[1].SetActive(true);
        }
    }

    public void Purchase() {
        // The game is saved before the purchase starts.
        GameController.instance.Save();
        GameController.instance.pppp.BuyProductID(product);
    }
}
