using System.Linq;
using UnityEngine;

// The match's messages: a square placed or cleared, the army cleared, the army ready. What one
// player does on its own squares the other applies to its enemy squares.
public class MultiplayerController : MonoBehaviour
{
    public Ui_Manager ui_Manager;
    public Level_Manager level_Manager;
    public ConnectionScreen connectionScreen;

    public void Send_Troop(int quad, int army, int column, int row, bool add)
    {
        connectionScreen.Send("PLACE " + quad + " " + army + " " + column + " " + row + " " + (add ? 1 : 0));
    }

    public void Send_ClearArmy()
    {
        connectionScreen.Send("CLEAR");
    }

    public void Send_ControlArmy()
    {
        connectionScreen.Send("READY");
    }

    public void Receive(string line)
    {
        string[] parts = line.Split(' ');
        if (parts[0] == "PLACE" && parts.Length == 6)
        {
            Place((QuadID)int.Parse(parts[1]), (Army)int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), parts[5] == "1");
        }
        else if (parts[0] == "CLEAR" && !ui_Manager.multiplayerStarted)
        {
            // Once the battle is under way the enemy squares have been spawned; a late clear
            // from the other side's reset must not empty them first.
            ui_Manager.ResetEnemyPlayerMultiplayer();
        }
        else if (parts[0] == "READY")
        {
            ui_Manager.MultiplayerEnemyReady();
        }
    }

    void Place(QuadID quad, Army army, int column, int row, bool add)
    {
        ButtonArmyValues square = level_Manager.ButtonsEnemyValues.First(b => b.quadID == quad && b.column == column && b.row == row);
        int price = level_Manager.GetTroop(army).price;

        square.armyValue = add ? army : Army.None;
        square.returnMoney = add ? price : 0;
        square.armyImage.sprite = add ? ui_Manager.TroopToggle(army).transform.Find("Army_Img").GetComponent<UnityEngine.UI.Image>().sprite : null;
        square.armyImage.gameObject.SetActive(add);
        level_Manager.tempEnemyAvailableGold += add ? -price : price;

        ui_Manager.SetAvailableTextsMultiplayer();
    }
}
