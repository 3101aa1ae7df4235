using UnityEngine;

/// <summary>
/// The account's gems and its payer and cheater flags. They belong to the account, not to a character,
/// and every change is written at once to the character save (so a cloud upload of that file carries
/// it); the HUD gem label is kept equal to the balance, which the shops check it against.
/// </summary>
public class Goods : MonoBehaviour
{
    static readonly string gemsPath = Definitions.m_CharacterSavePath + "&tag=gems";
    static readonly string spentPath = Definitions.m_CharacterSavePath + "&tag=gemsSpent";
    static readonly string purchasedPath = Definitions.m_CharacterSavePath + "&tag=purchased";
    static readonly string cheaterPath = Definitions.m_CharacterSavePath + "&tag=wtf";

    int gems;
    int spent;
    bool purchased;
    bool cheater;

    void Start()
    {
        RefreshFromSave();
    }

    public int Gems
    {
        get { return gems; }
    }

    public void AddGem(int amount)
    {
        SetGems(gems + amount);
    }

    /// <summary>
    /// Takes the gems off the balance; a balance too small for the amount is left as it is.
    /// </summary>
    public void RemoveGems(int amount)
    {
        if (amount > gems) return;
        SetGems(gems - amount);
    }

    /// <summary>
    /// Adds to the total of gems the account has offered to spend (the balance is not changed).
    /// </summary>
    public void Spent(int amount)
    {
        spent += amount;
        ES2.Save(spent, spentPath);
    }

    public bool Purchased()
    {
        return purchased;
    }

    /// <summary>
    /// Marks the account as a payer.
    /// </summary>
    public void HasPurchased()
    {
        purchased = true;
        ES2.Save(true, purchasedPath);
    }

    /// <summary>
    /// Flags the account as a cheater (read as GameController.FukNut).
    /// </summary>
    public void ManWTF()
    {
        cheater = true;
        ES2.Save(true, cheaterPath);
    }

    public bool Cheater
    {
        get { return cheater; }
    }

    /// <summary>
    /// Lifts the cheater flag (GameController.FreeWilly).
    /// </summary>
    public void Pardon()
    {
        cheater = false;
        ES2.Delete(cheaterPath);
    }

    /// <summary>
    /// Reads the balance and the flags back from the save (at start, and after a restore replaced it).
    /// </summary>
    public void RefreshFromSave()
    {
        gems = ES2.Exists(gemsPath) ? ES2.Load<int>(gemsPath) : 0;
        spent = ES2.Exists(spentPath) ? ES2.Load<int>(spentPath) : 0;
        purchased = ES2.Exists(purchasedPath) && ES2.Load<bool>(purchasedPath);
        cheater = ES2.Exists(cheaterPath) && ES2.Load<bool>(cheaterPath);
        GameController.instance.hud.uiGems.UpdateGemCount(gems);
    }

    void SetGems(int value)
    {
        gems = value;
        ES2.Save(gems, gemsPath);
        GameController.instance.hud.uiGems.UpdateGemCount(gems);
    }
}
