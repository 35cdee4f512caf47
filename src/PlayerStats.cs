/*
 * Tracks player health: Start fills currentHealth from maxHealth, and TakeDamage tints the sprite
 * black, then subtracts the damage from currentHealth.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    [Header("Player Stats")]
    [SerializeField] private int maxHealth;
    [SerializeField] private int currentHealth;

    void Start()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(int damage)
    {
        gameObject.GetComponent<SpriteRenderer>().color = Color.black;
        currentHealth -= damage;
    }
}
