/*
 * Shared flags for one enemy, read and written by the movement, hitbox, line-of-sight and attack
 * scripts. attackDir holds the claiming hitbox.
 */
using UnityEngine;

public class EnemyStateList : MonoBehaviour
{
    
    [Header("Walk")]
    public bool walking;
    public bool patrolling;

    [Header("Attack")]
    public bool attacking;
    public bool casting;
    public GameObject attackDir;
    public bool playerInRange;
    public bool playerOnLineOfSign;

    [Header("Others")]
    public bool knockbacked;
}
