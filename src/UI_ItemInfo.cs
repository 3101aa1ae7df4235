/*
 * Fills a tooltip panel from an item asset or from a crafting recipe. Show writes the base stat
 * texts first and then lets pet and ring data overwrite some of them, so the order of the blocks
 * decides which value is displayed. ShowCraft lists up to three recipe materials. The panel starts
 * hidden, and Show, ShowCraft and Close switch it on or off.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Text;

public class UI_ItemInfo : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;

    public TextMeshProUGUI damageText;

    public TextMeshProUGUI defenseText;
    public TextMeshProUGUI mAtkText;
    public TextMeshProUGUI hpText;
    public TextMeshProUGUI mpText;
    public TextMeshProUGUI staText;
    public TextMeshProUGUI spdText;
    public TextMeshProUGUI[] matsText;
    public Image[] matsImage;
    /// <summary>
    /// Shared by ShowCraft for every material line instead of building a new string each time.
    /// </summary>
    StringBuilder sb;

    void Awake()
    {
        sb = new StringBuilder();
        gameObject.SetActive(false);
    }

    public void Show(ItemAsset item)
    {
        gameObject.SetActive(true);
        title.text = item.Title;
        desc.text = item.Desc;

        damageText.text = Definitions.AtkStr(item.MeleeAttack);

        defenseText.text = Definitions.DefStr(item.Def);

        // Ammo adds its melee attack to the magic attack line: ammo 5 plus extraMagicAtk 2 shows
        // 7.
        if (item.ammo == null)
        {
            mAtkText.text = Definitions.MAtkStr(item.extraMagicAtk);
        }
        else
        {
            mAtkText.text = Definitions.MAtkStr(item.ammo.MeleeAttack + item.extraMagicAtk);
        }

        hpText.text = Definitions.HpStr(item.extraHP);
        mpText.text = Definitions.MpStr(item.extraMP);
        staText.text = Definitions.StaminaStr(item.extraStam);

        // Pet stats come from the prefab's Pet component and replace the item's values only for
        // the flags that pet has set.
        if (item.Pet)
        {
            Pet pet = item.prefab.GetComponent<Pet>();
            if (pet.AttackPet)
            {
                damageText.text = Definitions.AtkStr(pet.unit.damage);
            }
            if (pet.HPPet)
            {
                hpText.text = Definitions.HpStr(pet.unit.maxHp);
            }
            if (pet.ManaPet)
            {
                mpText.text = Definitions.MpStr(pet.unit.maxHp);
            }
            if (pet.RangeAttackPet)
            {
                mAtkText.text = Definitions.AtkStr(pet.unit.damage);
            }
            if (pet.StaminaPet)
            {
                staText.text = Definitions.StaminaStr(pet.unit.maxHp);
            }
        }

        // Weapons and tools show their weapon speed and pets show the unit's recheckTarget;
        // everything else shows 0 unless it is a regenerating ring.
        if (item.Weapon || item.Tool)
        {
            spdText.text = Definitions.SpdStr(item.WeaponSpeed);
        }
        else if (item.Pet)
        {
            spdText.text = Definitions.SpdStr(item.prefab.GetComponent<Unit>().unit.recheckTarget);
        }
        else if (item.Ring)
        {
            // Only the first ring property is checked; a regen ring shows its interval as speed
            // and 1 as its HP or MP amount.
            if (item.ringProperties.Length > 0 && item.ringProperties[0] == ItemProperty.HPRegen)
            {
                spdText.text = Definitions.SpdStr(item.interval);
                hpText.text = Definitions.HpStr(1);
            }
            else if (item.ringProperties.Length > 0 && item.ringProperties[0] == ItemProperty.MPRegen)
            {
                spdText.text = Definitions.SpdStr(item.interval);
                mpText.text = Definitions.MpStr(1);
            }
            else
            {
                spdText.text = Definitions.SpdStr(0);
            }

        }
        else
        {
            spdText.text = Definitions.SpdStr(0);
        }
    }

    public void ShowCraft(ReceipesAsset recipe)
    {
        gameObject.SetActive(true);

        int count = recipe.receipes.Length;
        // Always walks three rows, so matsText and matsImage need at least three entries; with two
        // materials the third row is hidden, and with four only the first three appear.
        for (int i = 0; i < 3; i++)
        {
            if (i >= count)
            {
                matsText[i].gameObject.SetActive(false);
            }
            else
            {
                matsText[i].gameObject.SetActive(true);

                // Clearing the shared builder keeps the previous material's text out of this line.
                sb.Remove(0, sb.Length);
                sb.Append(recipe.receipes[i].itemAsset.Title);
                sb.Append(" - ");
                sb.Append(recipe.receipes[i].quantity);

                matsText[i].text = sb.ToString();
                matsImage[i].sprite = recipe.receipes[i].itemAsset.sprite;
            }
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
    }
}
