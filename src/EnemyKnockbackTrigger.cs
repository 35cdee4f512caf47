using UnityEngine;

public class EnemyKnockbackTrigger : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D other) 
    {
        PlayerMovement player = other.collider.GetComponent<PlayerMovement>();
        PlayerStats playerDMG = other.collider.GetComponent<PlayerStats>();
        // Both components must be on the same collider, or the contact does nothing.
        if (player != null && playerDMG != null)
        {
            Debug.Log("Knockbacked");
            player.Knockback(transform);
            // The damage value is read from EnemyInformation on this same object.
            playerDMG.TakeDamage(GetComponent<EnemyInformation>().knockbackDamage);
        }
    }
}
