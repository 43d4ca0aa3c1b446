/*
 * The state of one placement square: its button and picture, the troop on it, its refund and its
 * place by quad, column and row.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ButtonArmyValues
{
    public Button button;
    public Image armyImage;
    public Army armyValue;
    public int returnMoney;
    public QuadID quadID;
    public int column;
    public int row;
}
