/*
 * Equipment version of the shop item button: the same price and currency choice as the base class,
 * but the label shows the item title instead of the quantity, and the stat texts are filled from
 * the item for comparison.
 */
using UnityEngine;
using TMPro;

public class UI_IAPEquipmentItemButton : UI_IAPItemButton
{
    public TextMeshProUGUI hpText, mpText, staText, atkText, matkText, defText, spdText;

    /// <summary>
    /// The base Init is not called, so title is never set here and every field is assigned again.
    /// </summary>
    public override void Init(ItemAsset item, int cost, int coinCost, int survivalCost, int quantity)
    {
        product = item;
        gemCost = cost;
        this.quantity = quantity;
        this.coinCost = coinCost;
        this.survivalCost = survivalCost;
        desc.text = item.Title;
        
        // Currency order is gem, then token, then coin; for example cost 0, survivalCost 4 and
        // coinCost 300 shows the token price.
        if (cost > 0) {
            price.text = Definitions.GemPrice(gemCost);
            gemBuy = true;
            survivalBuy = false;
        } else if (survivalCost > 0) {
            price.text = Definitions.TokenString(survivalCost);
            survivalBuy = true;
            gemBuy = false;
        } else {
            price.text = Definitions.PriceString(coinCost);
            gemBuy = false;
            survivalBuy = false;
        }

        image.sprite = product.sprite;
        hpText.text = Definitions.HpStr(item.extraHP);
        mpText.text = Definitions.MpStr(item.extraMP);
        staText.text = Definitions.StaminaStr(item.extraStam);
        // This row shows MeleeAttack, while the confirm panel shows extraAtk.
        atkText.text = Definitions.AtkStr(item.MeleeAttack);

        // spdText is optional, so prefabs without a speed label still work.
        if (spdText != null)
        {
            spdText.text = Definitions.SpdStr(item.WeaponSpeed);
        }

        // Same magic-attack rule as UI_IAP.ShowConfirm: the ammo's melee attack is added when the
        // item has ammo.
        if (item.ammo != null)
        {
            matkText.text = Definitions.MAtkStr(item.ammo.MeleeAttack + item.extraMagicAtk);
        } else {
            matkText.text = Definitions.MAtkStr(item.extraMagicAtk);
        }
        defText.text = Definitions.DefStr(item.extraDef);
    }
}
