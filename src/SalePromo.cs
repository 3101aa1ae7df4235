/*
 * A timed sale banner counts its deadlines in PlayerPrefs as Unix seconds. Init shows the
 * "gg_promo" deal during the three days after the first visit. Once that window has passed, buyers
 * with a past purchase are offered other products through ShowHoliday, which uses a seven-day
 * window keyed by the product id. Hide ends the windows by storing the current time, and Buy
 * purchases whichever product was last shown.
 */
using UnityEngine;
using TMPro;

public class SalePromo : MonoBehaviour {
    private string productId;
    public TextMeshProUGUI text;

    private double endTime;
    private double hourLeft;

    void Awake(){
        gameObject.SetActive(false);
    }

    public void Init(int coins, string price, string productId)
    {
        endTime = PlayerPrefs.GetFloat("promosale", 0);
        if(endTime == 0){
            endTime = Helpers.ConvertToUnixTimestamp(System.DateTime.UtcNow.AddDays(3));
            PlayerPrefs.SetFloat("promosale", (float)endTime);
            // The first call only starts the clock. Products other than "gg_promo" are not shown
            // at this point.
            if(productId != "gg_promo"){
                return;
            }
        }

        hourLeft = endTime - Helpers.GetTimeStamp();
        if(hourLeft < 0){
            if(GameController.instance.goods.Purchased() && productId != "gg_promo"){
                ShowHoliday(coins, price, productId);
            }
            return;
        }else if(productId != "gg_promo"){
            return;
        }

        // Seconds are turned into whole hours: 9000 s left shows as 2.
        hourLeft = Mathf.Floor((float)(hourLeft / 3600));
        this.productId = productId;

        text.text = GameController.instance.lang.Translate(Definitions.kDealIap).Replace("%s", price).Replace("%t", hourLeft.ToString()).Replace("%c", Definitions.GemPrice(coins));
        gameObject.SetActive(true);

    }

    void ShowHoliday(int coins, string price, string productId){
        endTime = PlayerPrefs.GetFloat(productId, 0);
        if(endTime == 0){
            endTime = Helpers.ConvertToUnixTimestamp(System.DateTime.UtcNow.AddDays(7));
            PlayerPrefs.SetFloat(productId, (float)endTime);
        }

        hourLeft = endTime - Helpers.GetTimeStamp();
        hourLeft = Mathf.Floor((float)(hourLeft / 3600));

        if(hourLeft < 0){
            return;
        }

        // The banner shows only in the last 48 hours of the seven-day window.
        if(hourLeft > 48){
            return;
        }

        this.productId = productId;

        text.text = GameController.instance.lang.Translate(Definitions.kDealIap).Replace("%s", price).Replace("%t", hourLeft.ToString()).Replace("%c", Definitions.GemPrice(coins));
        gameObject.SetActive(true);

    }

    public void Hide(){
        gameObject.SetActive(false);
        // Saving the current time as the end time makes the next Init treat the promo as expired.
        PlayerPrefs.SetFloat("promosale", (float)Helpers.GetTimeStamp());
        if(PlayerPrefs.GetFloat(productId, -1) != -1){
            PlayerPrefs.SetFloat(productId, (float)Helpers.GetTimeStamp());
        }
    }

    public void Buy(){
        GameController.instance.pppp.BuyProductID(productId);
    }
}
