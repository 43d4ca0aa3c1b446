using UnityEngine;
using UnityEngine.EventSystems;

// A spawned troop on the battlefield; tapping it during the battle follows it with the head camera.
public class Troop : MonoBehaviour, IPointerDownHandler
{
    public Army army;
    public bool isPlayer;
    public int power;
    public GameController gc;

    public void OnPointerDown(PointerEventData eventData)
    {
        gc.FollowTroop(this);
    }
}
