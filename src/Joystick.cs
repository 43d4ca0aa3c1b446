using UnityEngine;

// An on-screen stick; Reset lets go of it.
public class Joystick : MonoBehaviour
{
    public Vector2 direction;

    public void Reset()
    {
        direction = Vector2.zero;
    }
}
