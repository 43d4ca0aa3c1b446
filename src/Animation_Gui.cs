/*
 * A screen with no members of its own beyond Gui_Base's canvas fields.
 */
using UnityEngine;

public class Animation_Gui : Gui_Base
{
}
