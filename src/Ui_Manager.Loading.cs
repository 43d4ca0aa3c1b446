/*
 * Runs the UI startup sequence and shows interstitial ads. StartActive shows only the loading
 * panel and loads the shop objects with their camera off. After the loading delay it restores
 * every panel, switches the panels off, and opens the VIP panel if ShouldOpenVIP allows. It then
 * hides the shop, starts featuresManager.alManager, and schedules ad caching.
 * ShowInterstitialDelayed waits on the shared delay, then shows an interstitial from the first ad
 * manager that has one.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public partial class Ui_Manager : MonoBehaviour
{
    public enum EventResultTroop
    {
        None,
        AddTroop,
        RemoveTroop,
        FailAddTroop,
    }

    private IEnumerator StartActive()
    {
        //Set canvas
        main_Gui.SetCanvas(true);
        loading_Gui.SetCanvas(true);
        // The loading panel is the only one left visible, because every other panel's CanvasGroup
        // alpha is set to 0.
        settings_Gui.thisCanvasGroup.alpha = 0.0f;
        inApp_Gui.thisCanvasGroup.alpha = 0.0f;
        setUpArmy_Gui.thisCanvasGroup.alpha = 0.0f;
        game_Gui.thisCanvasGroup.alpha = 0.0f;
        shop_Gui.thisCanvasGroup.alpha = 0.0f;
        multiplayerConnect_Gui.thisCanvasGroup.alpha = 0.0f;
        gameOver_Gui.thisCanvasGroup.alpha = 0.0f;
        pause_Gui.thisCanvasGroup.alpha = 0.0f;
        message_Gui.thisCanvasGroup.alpha = 0.0f;
        animation_Gui.thisCanvasGroup.alpha = 0.0f;
        vip_Gui.thisCanvasGroup.alpha = 0.0f;
        loading_Gui.thisCanvasGroup.alpha = 1.0f;

        //Set camera
        level_Manager.ShopGOs.SetActive(true);
        // The shop objects are active during loading, but their camera is off, so it renders
        // nothing.
        level_Manager.ShopGOs.transform.Find("Shop Camera").GetComponent<Camera>().enabled = false;

        //Wait for loading
        yield return new WaitForSeconds(loading_Gui.Loading_Delay);



        //Reset
        settings_Gui.thisCanvasGroup.alpha = 1.0f;
        // Alpha goes back to 1 before the canvases are switched off, so each panel is fully
        // visible when SetCanvas(true) later turns it on.
        inApp_Gui.thisCanvasGroup.alpha = 1.0f;
        setUpArmy_Gui.thisCanvasGroup.alpha = 1.0f;
        game_Gui.thisCanvasGroup.alpha = 1.0f;
        shop_Gui.thisCanvasGroup.alpha = 1.0f;
        multiplayerConnect_Gui.thisCanvasGroup.alpha = 1.0f;
        gameOver_Gui.thisCanvasGroup.alpha = 1.0f;
        pause_Gui.thisCanvasGroup.alpha = 1.0f;
        message_Gui.thisCanvasGroup.alpha = 1.0f;
        animation_Gui.thisCanvasGroup.alpha = 1.0f;
        vip_Gui.thisCanvasGroup.alpha = 1.0f;
        loading_Gui.thisCanvasGroup.alpha = 1.0f;

        //Set canvas
        settings_Gui.SetCanvas(false);
        inApp_Gui.SetCanvas(false);
        setUpArmy_Gui.SetCanvas(false);
        game_Gui.SetCanvas(false);
        shop_Gui.SetCanvas(false);
        multiplayerConnect_Gui.SetCanvas(false);
        gameOver_Gui.SetCanvas(false);
        pause_Gui.SetCanvas(false);
        message_Gui.SetCanvas(false);
        animation_Gui.SetCanvas(false);
        // vip_Gui is not in this list; the VIP check below decides whether its canvas is on or
        // off.
        loading_Gui.SetCanvas(false);

        //Set VIP
        if (ShouldOpenVIP())
        {
            OpenVip();
            // The current time is saved only when the VIP panel is actually opened.
            PlayerPrefs_Saves.SaveLastDayOpen(DateTime.Now);
        }
        else
            vip_Gui.SetCanvas(false);


        // Set ignore parent groups
        setUpArmy_Gui.bonusGold_Btn.transform.GetChild(0).GetComponent<CanvasGroup>().ignoreParentGroups = true;
        // With ignoreParentGroups set, the first child of each bonus button uses only its own
        // CanvasGroup settings and ignores those of its parent groups.
        setUpArmy_Gui.bonusArmy_Btn.transform.GetChild(0).GetComponent<CanvasGroup>().ignoreParentGroups = true;
        //Hide Shop
        level_Manager.ShopGOs.SetActive(false);
        level_Manager.ShopGOs.transform.Find("Shop Camera").GetComponent<Camera>().enabled = true;
        // The shop camera is turned back on, and given an AudioListener, only after the shop
        // objects are hidden again.
        level_Manager.ShopGOs.transform.Find("Shop Camera").gameObject.AddComponent<AudioListener>();

        //Begin 
        featuresManager.alManager.Begin();

        // Invoke looks up CacheAds by name and calls it one second later, so the string must match
        // a method name on this component.
        Invoke("CacheAds", 1);
    }

    private IEnumerator ShowInterstitialDelayed()
    {
        yield return delay;

        bool hasUnityAds = unityAds_Manager.HasInterstitial();
        bool hasAdmob = admob_Manager.HasInterstitial();
        // Unity Ads is tried first and AdMob only when Unity Ads has no interstitial; if neither
        // has one, nothing is shown.
        if (hasUnityAds)
            unityAds_Manager.ShowInterstitial();
        else if (hasAdmob)
            admob_Manager.ShowInterstitial();
    }
}
