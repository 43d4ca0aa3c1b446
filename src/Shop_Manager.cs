/*
 * Sells legendary troops for consumables and grants one-time social rewards. Awake binds each buy
 * button to Buy with its price and the matching Ui_Manager unlock method, and each social button
 * to ClaimSocialReward with its PlayerPrefs_Saves flag setter. A purchase checks the saved
 * balance, spends it, unlocks and saves the troop, writes PlayerPrefs to disk, then refreshes the
 * balance text and which buy buttons show.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Shop_Manager : MonoBehaviour
{
    public Ui_Manager ui_Manager;
    public Level_Manager level_Manager;
    public Shop_Gui shop_Gui;

    [HideInInspector] public bool moving;

    /// <summary>
    /// All prices and socialReward are measured in the saved consumables balance, which Buy
    /// compares against and subtracts from.
    /// </summary>
    [Header("Prices In Gems")]
    public int guardPrice = 500;
    public int fireDragonPrice = 1000;
    public int magePrice = 700;
    public int riderPrice = 600;
    public int iceDragonPrice = 900;
    public int socialReward = 100;

    void Awake()
    {
        shop_Gui.buyGuard_Btn.onClick.AddListener(() => Buy(shop_Gui.buyGuard_Btn, guardPrice, ui_Manager.UnlockGuard));
        shop_Gui.buyFireDragon_Btn.onClick.AddListener(() => Buy(shop_Gui.buyFireDragon_Btn, fireDragonPrice, ui_Manager.UnlockFireDragon));
        shop_Gui.buyMage_Btn.onClick.AddListener(() => Buy(shop_Gui.buyMage_Btn, magePrice, ui_Manager.UnlockMage));
        shop_Gui.buyRider_Btn.onClick.AddListener(() => Buy(shop_Gui.buyRider_Btn, riderPrice, ui_Manager.UnlockRider));
        shop_Gui.buyIceDragon_Btn.onClick.AddListener(() => Buy(shop_Gui.buyIceDragon_Btn, iceDragonPrice, ui_Manager.UnlockIceDragon));
        shop_Gui.facebookReward_Btn.onClick.AddListener(() => ClaimSocialReward(shop_Gui.facebookReward_Btn, PlayerPrefs_Saves.SaveFacebookReward));
        shop_Gui.twitterReward_Btn.onClick.AddListener(() => ClaimSocialReward(shop_Gui.twitterReward_Btn, PlayerPrefs_Saves.SaveTwitterReward));
    }

    /// <summary>
    /// The shop panel and level_Manager's shop-menu state always change together.
    /// </summary>
    public void SetCanvas(bool state)
    {
        shop_Gui.SetCanvas(state);
        level_Manager.SetShopMenu(state);
    }

    // A legendary troop's buy button shows only while its toggle in the set-up is locked.
    public void CheckIfBossIsLocked()
    {
        shop_Gui.buyGuard_Btn.gameObject.SetActive(!ui_Manager.IsTroopUnlocked(Army.Guard));
        shop_Gui.buyFireDragon_Btn.gameObject.SetActive(!ui_Manager.IsTroopUnlocked(Army.FireDragon));
        shop_Gui.buyMage_Btn.gameObject.SetActive(!ui_Manager.IsTroopUnlocked(Army.Mage));
        shop_Gui.buyRider_Btn.gameObject.SetActive(!ui_Manager.IsTroopUnlocked(Army.Rider));
        shop_Gui.buyIceDragon_Btn.gameObject.SetActive(!ui_Manager.IsTroopUnlocked(Army.IceDragon));
    }

    /// <summary>
    /// The balance must be at least the price. With 600 saved and riderPrice 600 the purchase goes
    /// through and leaves 0; with 599, FailBuy gets the button's image and nothing is saved. On
    /// success the balance is spent before unlock(true) saves the troop's Locked flag, and
    /// PlayerPrefs.Save then writes both at once.
    /// </summary>
    void Buy(Button button, int price, UnityAction<bool> unlock)
    {
        if (PlayerPrefs_Saves.LoadConsumables() < price)
        {
            ui_Manager.FailBuy(button.image);
            return;
        }

        PlayerPrefs_Saves.SaveConsumables(-price);
        unlock(true);
        PlayerPrefs.Save();
        ui_Manager.SetConsumablesTexts();
        // Running the check again hides the buy button of the troop just unlocked.
        CheckIfBossIsLocked();
    }

    // Each social reward is granted once: its flag is saved false and its button hidden.
    void ClaimSocialReward(Button button, UnityAction<bool> saveFlag)
    {
        // The reward is added through SaveConsumables, so 250 saved becomes 350 with the default
        // socialReward of 100.
        PlayerPrefs_Saves.SaveConsumables(socialReward);
        saveFlag(false);
        PlayerPrefs.Save();
        button.gameObject.SetActive(false);
        ui_Manager.SetConsumablesTexts();
    }
}
