/*
 * Holds an enemy's health, attack timings, damage values and the references read by the movement,
 * hitbox and attack scripts, and destroys the enemy once damage takes its health to zero or below.
 */
using UnityEngine;

public class EnemyInformation : MonoBehaviour
{ 
    [Header("Enemy Stats")]
    [SerializeField] private int maxHealth;
    [SerializeField] private int currentHealth;

    [Space(5)]
    [Header("Others")]
    public GameObject pPivot;
    public GameObject ePivot;
    public GameObject target;

    [Space(5)]
    [Header("Stats")]
    [SerializeField] public float attackDuration;
    [SerializeField] public float attackCastTime;
    [SerializeField] public float attackCD;
    [SerializeField] public int attackDMG;
    /// <summary>
    /// Advanced each frame by the attack coroutine, reset to 0 when an attack starts, and compared
    /// against attackCD by the hitboxes and the attack.
    /// </summary>
    [SerializeField] public float timeSinceAttack;

    [Space(5)]
    [SerializeField] public int knockbackDamage;


    [SerializeField] public float minimumDistanceToAttack;

    // Last location
    public Transform lastRoutePoint;

    // Start is called before the first frame update
    void Start()
    {
        // Health starts full, so any currentHealth set in the Inspector is overwritten here.
        currentHealth = maxHealth;
    }

    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        // With maxHealth 10, two hits of 5 bring health to 0 and destroy the enemy.
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        // Destroys the whole game object this sits on, children such as hitboxes included.
        Destroy(gameObject);
    }
}
