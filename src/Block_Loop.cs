/*
 * Scrolls its object left at Speed units per second, 5.5 by default.
 */
using UnityEngine;

public class Block_Loop : MonoBehaviour
{
    public float Speed = 5.5f;

    void Update()
    {
        transform.Translate(Vector3.left * Speed * Time.deltaTime);
    }
}
