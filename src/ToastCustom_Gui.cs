/*
 * Holds references to a toast object, its canvas group and its message text, with no logic of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToastCustom_Gui : MonoBehaviour
{
    public GameObject toast;
    public CanvasGroup toastCanvasGroup;
    public Text toastMessage_Txt;
}
