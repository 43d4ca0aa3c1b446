using UnityEngine;

// A battle camera: it moves only while canPlay, following its target if it has one.
public class CameraControl : MonoBehaviour
{
    public bool canPlay;
    [HideInInspector] public Transform target;

    private Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    void Update()
    {
        if (canPlay && target != null)
        {
            transform.position = target.position;
        }
    }

    public void ResetCamera()
    {
        transform.localPosition = startPosition;
    }
}
