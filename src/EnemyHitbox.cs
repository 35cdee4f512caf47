/*
 * A trigger on a child of an enemy. While the player stays inside it and the cooldown has passed,
 * it claims itself as the enemy's attack direction, and the player leaving clears the in-range
 * flag. It reads and writes the root object's EnemyInformation and EnemyStateList, which the
 * attack coroutine then consumes.
 */
using UnityEngine;

public class EnemyHitbox : MonoBehaviour
{
    private GameObject enemy;
    private EnemyInformation eInfo;
    private EnemyStateList eState;
    // Start is called before the first frame update
    private void Start() 
    {
        enemy = gameObject.transform.root.gameObject;
        eInfo = enemy.GetComponent<EnemyInformation>();
        eState = enemy.GetComponent<EnemyStateList>();
    }
    

    private void OnTriggerStay2D(Collider2D other) 
    {
        if (other.CompareTag("Player"))
        {
            // Only one hitbox can hold attackDir at a time. The first to see the player after
            // cooldown wins, and the others wait until the attack coroutine sets it back to null.
            if (eState.attackDir == null && eInfo.timeSinceAttack > eInfo.attackCD)
            {
                eState.attackDir = gameObject;
                eState.playerInRange = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other) 
    {
        if (other.CompareTag("Player"))
        {
            // attackDir is left as it is here and is released by the attack coroutine.
            eState.playerInRange = false;
        }
    }
}
