using System.Collections;
using System.Linq;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public Ui_Manager ui_Manager;
    public Level_Manager level_Manager;
    public AudioBattleManager audioBattleManager;
    public float battleTime = 5f;

    private bool fighting;

    void Start()
    {
        // The profile and balance modes spawn their armies at start-up, and their battle begins by
        // itself.
        if (level_Manager.IsProfile || level_Manager.IsBalance)
        {
            Begin();
        }
    }

    public void Begin()
    {
        StopCoroutine("Battle_CR");
        StartCoroutine("Battle_CR");
    }

    // The battle lasts battleTime seconds of scaled time; the side with the stronger army wins
    // and the other falls, equal armies draw.
    IEnumerator Battle_CR()
    {
        fighting = true;
        audioBattleManager.PlayAudio_Battle();

        yield return new WaitForSeconds(battleTime);

        Troop[] troops = level_Manager.Battlefield.GetComponentsInChildren<Troop>();
        int playerPower = troops.Where(t => t.isPlayer).Sum(t => t.power);
        int enemyPower = troops.Where(t => !t.isPlayer).Sum(t => t.power);

        BattleResult result = BattleResult.Draw;
        if (playerPower > enemyPower)
        {
            result = BattleResult.Win;
        }
        else if (playerPower < enemyPower)
        {
            result = BattleResult.Defeat;
        }

        foreach (Troop troop in troops.Where(t => result == BattleResult.Draw || t.isPlayer == (result == BattleResult.Defeat)))
        {
            troop.gameObject.SetActive(false);
        }

        fighting = false;
        RemoveHeadCameraFromBot();

        ui_Manager.SetGameOver(result);
        ui_Manager.SetConsumablesReward(result);
        ui_Manager.SetConsumablesTexts();
        ui_Manager.SaveGameOver(result);
        ui_Manager.GameOverBegin();
    }

    // Clears the field and stops a battle under way.
    public void Reset()
    {
        StopCoroutine("Battle_CR");
        fighting = false;
        RemoveHeadCameraFromBot();
        foreach (Transform troop in level_Manager.Battlefield.transform)
        {
            Destroy(troop.gameObject);
        }
    }

    public void FollowTroop(Troop troop)
    {
        if (!fighting)
        {
            return;
        }
        ui_Manager.game_Gui.cameraHead.target = troop.transform;
        ui_Manager.ChangeCamera(Custom_CameraType.Head);
    }

    public void RemoveHeadCameraFromBot()
    {
        ui_Manager.game_Gui.cameraHead.target = null;
    }
}
