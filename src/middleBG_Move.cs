/*
 * Scrolls its object left at Speed units per second, 2 by default.
 */
using UnityEngine;

public class middleBG_Move : MonoBehaviour
{
    public float Speed = 2f;

    void Update()
    {
        transform.Translate(Vector3.left * Speed * Time.deltaTime);
    }
}
