/*
 * An upgrade shop panel that stages stat purchases before applying them. Each Upgrade button call
 * adds the next upgrade price to curPrice and raises a staged value such as newStr, showing
 * "current => staged" text. Gold is only checked, not spent, until ConfirmUpgrades. That method
 * applies the differences to PlayerStats, spends the total and loads the next level. OnEnable and
 * ResetUpgradeStats copy the live stats back into the staged fields, dropping anything
 * unconfirmed.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsUIController : MonoBehaviour
{
    /// <summary>
    /// Max HP gained per Health point bought, so 3 points add 30.
    /// </summary>
    private const int MAX_HP_INCREASE = 10;
    /// <summary>
    /// Purchase count committed by ConfirmUpgrades; newUpgradesBought counts on from it while
    /// shopping, so the price tier carries over between visits.
    /// </summary>
    private int upgradesBought = 1;
    private int baseUpgradePrice = 100;
    private int newUpgradesBought = 1;
    public Text str;
    public Text hp;
    public Text def;
    public Text luck;
    public Text price;
    public Text totalPrice;
    public PlayerController playerController;
    private int curPrice;
    private int newStr;
    private int newHp;
    private int newDef;
    private int newLuck;

    private int CountUpgradePrice()
    {
        // Integer division steps the price every ten purchases: counts 1 to 9 cost 100, 10 to 19
        // cost 125, 20 to 29 cost 150.
        return baseUpgradePrice + (newUpgradesBought / 10) * 25;
    }
 
    private bool CanBuyUpgrade()
    {
        // Gold is not deducted until confirmation, so the check includes everything already
        // staged: with 250 gold, two picks at 100 succeed and the third is refused.
        return playerController.GetGold() >= CountUpgradePrice() + curPrice;
    }

    private void IncreaseStr(int increaseBy)
    {
        PlayerStats.Strength += increaseBy;
        str.text = "Strength: " + PlayerStats.Strength;
    }

    private void IncreaseHp(int increaseBy)
    {
        PlayerStats.Health += increaseBy;
        hp.text = "Health: " + PlayerStats.Health;
        // Adds max HP only for the points gained, not for the new total.
        playerController.IncreaseMaxHP(MAX_HP_INCREASE * increaseBy);
    }

    private void IncreaseDef(int increaseBy)
    {
        PlayerStats.Defence += increaseBy;
        def.text = "Defence: " + PlayerStats.Defence;
    }

    private void IncreaseLuck(int increaseBy)
    {
        PlayerStats.Luck += increaseBy;
        luck.text = "Luck: " + PlayerStats.Luck;
    }

    private bool BuyUpgrade()
    {
        if (CanBuyUpgrade())
        {
            curPrice += CountUpgradePrice();
            newUpgradesBought++;
            SetPriceTexts();
            return true;
        }
        return false;
    }
    public void UpgradeStr()
    {if (BuyUpgrade())
        {
            newStr++;
            str.text = "Strength: " + PlayerStats.Strength + " => " + newStr;
        }
    }
    public void UpgradeHp()
    {
        if (BuyUpgrade())
        {
            newHp++;
            hp.text = "Health: " + PlayerStats.Health + " => " + newHp;
        }
    }

    public void UpgradeDef()
    {
        if (BuyUpgrade())
        {
            newDef++;
            def.text = "Defence: " + PlayerStats.Defence + " => " + newDef;
        }
    }
    public void UpgradeLuck()
    {
        if (BuyUpgrade())
        {
            newLuck++;
            luck.text = "Luck: " + PlayerStats.Luck + " => " + newLuck;
        }
    }

    public void ConfirmUpgrades()
    {
        // Each stat changes by staged minus current, so a stat with no purchases gets zero added.
        IncreaseStr(newStr - PlayerStats.Strength);
        IncreaseDef(newDef - PlayerStats.Defence);
        IncreaseHp(newHp - PlayerStats.Health);
        IncreaseLuck(newLuck - PlayerStats.Luck);
        upgradesBought = newUpgradesBought;
        playerController.SpendGold(curPrice);
        curPrice = 0;
        // Runs after the totals are applied, so the staged fields and texts restart from the new
        // values.
        ResetUpgradeStats();
        GameController.instance.LoadNewLevel();
        //Start countdown
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().StartCountdown();
    }

    void SetPriceTexts()
    {
        price.text = "Upgrade cost: " + CountUpgradePrice();
        totalPrice.text = "Total price: " + curPrice;
    }

    void SetStatsText()
    {
        str.text = "Strength: " + PlayerStats.Strength;
        hp.text = "Health: " + PlayerStats.Health;
        def.text = "Defence: " +  PlayerStats.Defence;
        luck.text = "Luck: " + PlayerStats.Luck;
        SetPriceTexts();
    }
    void Start()
    {
        SetStatsText();
    }

    public void ResetUpgradeStats()
    {
        
        newStr = PlayerStats.Strength;
        newHp = PlayerStats.Health;
        newDef = PlayerStats.Defence;
        newLuck = PlayerStats.Luck;
        newUpgradesBought = upgradesBought;
        curPrice = 0;
        SetStatsText();
    }

    /// <summary>
    /// Runs each time the panel is enabled, discarding any unconfirmed picks from an earlier visit.
    /// </summary>
    private void OnEnable()
    {
        ResetUpgradeStats();
    }
}
