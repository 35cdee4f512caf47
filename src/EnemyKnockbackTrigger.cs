/*
 * On collision with an object carrying both PlayerMovement and PlayerStats, pushes the player away
 * from this enemy and deals the enemy's knockbackDamage.
 */
using UnityEngine;

public class EnemyKnockbackTrigger : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D other) 
    {
        PlayerMovement player = other.collider.GetComponent<PlayerMovement>();
        PlayerStats playerStats = other.collider.GetComponent<PlayerStats>();
        if (player != null && playerStats != null)
        {
            Debug.Log("Knockbacked");
            player.Knockback(transform);
            // EnemyInformation must sit on this same object, whereas the hitboxes read it from the
            // root.
            playerStats.TakeDamage(GetComponent<EnemyInformation>().knockbackDamage);
        }
    }
}
