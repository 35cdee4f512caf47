/*
 * A child trigger that sets the root enemy's playerOnLineOfSign when the player enters and clears
 * it on exit, which switches EnemyMovement between chasing and patrolling.
 */
using UnityEngine;

public class EnemyLineOfSign : MonoBehaviour
{
    private GameObject enemy;
    private EnemyInformation eInfo;
    private EnemyStateList eState;
    // Start is called before the first frame update
    void Start()
    {
        enemy = gameObject.transform.root.gameObject;
        eInfo = enemy.GetComponent<EnemyInformation>();
        eState = enemy.GetComponent<EnemyStateList>();
    }

    private void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.CompareTag("Player"))
        {
            eState.playerOnLineOfSign = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other) 
    {
        if (other.CompareTag("Player"))
        {
            // While the enemy is knocked back the flag is kept, so leaving the trigger during the
            // enemy's own knockback does not end the chase.
            if (eState.knockbacked == false)
            {
                eState.playerOnLineOfSign = false;
            }
        }
    }
}
