/*
 * Moves its object left at Speed units per second, frame-rate independent.
 */
using UnityEngine;

public class BestIMG : MonoBehaviour
{
    public float Speed = 1.0f;

    void Update()
    {
        transform.Translate(Vector3.left * Speed * Time.deltaTime);
    }
}
