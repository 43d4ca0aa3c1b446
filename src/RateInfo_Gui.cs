/*
 * Holds references to a panel and its title and description texts, with no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateInfo_Gui : MonoBehaviour
{
    public GameObject thisPanel;
    public Text title_Txt;
    public Text description_Txt;
}
