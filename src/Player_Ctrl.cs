/*
 * Holds a character's active form object and its invincibility flag.
 */
using UnityEngine;

public class Player_Ctrl : MonoBehaviour
{
    public GameObject activePlayObj;
    public bool Invincible;
}
