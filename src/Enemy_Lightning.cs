/*
 * Moves a living lightning enemy diagonally down and left, picking a new random speed between 2
 * and 4 every frame.
 */
using UnityEngine;

public class Enemy_Lightning : EnemyCtrl
{
    public float Speed = 1.0f;

    void Update()
    {

        if(ES == EnemyState.Alive)
        {
            Speed = Random.Range(2.0f, 4.0f);
            transform.Translate(Vector3.down * Speed * Time.deltaTime);
            transform.Translate(Vector3.left * Speed * Time.deltaTime);
        }
    }
}
