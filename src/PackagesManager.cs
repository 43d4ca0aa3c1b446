/*
 * Holds the app store the build targets; Ui_Manager offers restore only for Apple.
 */
using UnityEngine;

public class PackagesManager : MonoBehaviour
{
    public App_Stores whichStore = App_Stores.Google;
}
