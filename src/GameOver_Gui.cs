/*
 * Holds the end-of-battle screen's controls and the result sprites it chooses from. alphaAdButtons
 * defaults to half opacity, and finalReward is hidden from the inspector, so GameScene leaves it
 * unset and it is written through SetRewardNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver_Gui : Gui_Base
{
    public RectTransform thisRect;

    public Text title_Txt;
    public Text consumables_Txt;
    public Text consumablesReward_Txt;

    public Button restart_Btn;
    public Button menu_Btn;
    public Button share_Btn;
    public Button consumables_Btn;

    public Image result_Img;

    [Header("Sprites")]
    public Sprite continue_image;
    public Sprite playagain_image;
    public Sprite result_level_win;
    public Sprite result_level_fail;
    public Sprite result_custom_blue_win;
    public Sprite result_custom_red_win;
    public Sprite result_custom_multi_draw;
    public Sprite result_multi_you_win;
    public Sprite result_multi_you_lose;

    public float alphaAdButtons = 0.5f;

    [HideInInspector] public int finalReward;

    // The ad value is kept for RewardedCompleted; the base reward is saved by the caller.
    public void SetRewardNumber(int reward, int adValue)
    {
        finalReward = adValue;
    }
}
