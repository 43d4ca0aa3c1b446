/*
 * Declares an empty MonoBehaviour that holds no state and has no behaviour.
 */
using UnityEngine;

public class PlayerPrefs_Players : MonoBehaviour
{
}
