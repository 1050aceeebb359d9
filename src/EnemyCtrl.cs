/*
 * Holds an enemy's state in one public EnemyState field.
 */
using UnityEngine;

public class EnemyCtrl : MonoBehaviour
{
    public EnemyState ES;
}
