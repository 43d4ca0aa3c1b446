using UnityEngine;
using UnityEngine.EventSystems;

// A square of the set-up grid. A press places or removes a troop, sliding onto further squares in
// the same press does the same there, and the release ends the gesture.
public class ArmyButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler
{
    public Ui_Manager ui_Manager;
    [HideInInspector] public ButtonArmyValues buttonArmyValues;

    private static bool pressed;

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
        ui_Manager.ButtonsEvent(buttonArmyValues);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (pressed)
        {
            ui_Manager.ButtonsEvent(buttonArmyValues);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
        ui_Manager.previousResult = Ui_Manager.EventResultTroop.None;
    }
}
