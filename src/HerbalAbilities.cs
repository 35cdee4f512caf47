/*
 * Runs the enemy's melee attack. Once the player is in a claimed hitbox and the cooldown has
 * elapsed, it shows that hitbox, waits out a cast time, then damages and knocks back the target.
 * Update starts a new Attack coroutine every frame. Those that find no attack ready end at once,
 * after adding that frame's deltaTime to timeSinceAttack. A knockback during the cast cancels the
 * attack. Either way the hitbox sprite stays shown for attackDuration before it is hidden and
 * attackDir is released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HerbalAbilities : MonoBehaviour
{
    private EnemyStateList eState;
    private EnemyInformation eInfo;
    

    [Header("Hitbox")]
    [SerializeField] private float attackFrontLength;
    [SerializeField] private float attackFrontWidth;
    [SerializeField] private float attackUpLength;
    [SerializeField] private float attackUpWidth;

    [Space(10)]
    [SerializeField] private GameObject attackFront;
    [SerializeField] private GameObject attackUp;

    [Space(5)]
    [SerializeField] private Vector2 targetPos;
    [SerializeField] private Vector2 enemyPos;


    // Start is called before the first frame update
    void Start()
    {
        eState = GetComponent<EnemyStateList>();
        eInfo = GetComponent<EnemyInformation>();
    }

    // Update is called once per frame
    void Update()
    {
        // Because Attack does its timer work before its first yield, starting it each frame also
        // serves as the per-frame cooldown tick.
        StartCoroutine(Attack());
    }

    IEnumerator Attack()
    {
        // Runs once per started coroutine, before any yield, so the timer advances exactly one
        // frame's time per Update.
        eInfo.timeSinceAttack += Time.deltaTime;
        // playerInRange outlives an attack while the player stays in the hitbox, so the attack
        // also waits for a hitbox to claim attackDir again.
        if (eState.playerInRange == true && eState.attackDir != null && (eInfo.timeSinceAttack >= eInfo.attackCD))
        {
            // Resetting here holds off the next attack until the cooldown passes again.
            eInfo.timeSinceAttack = 0;
            eState.attacking = true;
            eState.attackDir.GetComponent<SpriteRenderer>().color = Color.grey;
            eState.attackDir.GetComponent<SpriteRenderer>().enabled = true;
            // Waits about attackCastTime one frame at a time; for example, 0.5 s at 60 fps is
            // roughly 30 frames. Checking knockbacked after each yield lets a hit during the cast
            // cancel it.
            for (float t = 0; t <= eInfo.attackCastTime; t += Time.deltaTime)
            {
                yield return null;

                if (eState.knockbacked == true)
                {
                    eState.attackDir.GetComponent<SpriteRenderer>().color = Color.magenta;
                    eState.attacking = false;
                    // Setting t to the cast time ends the loop once the increment pushes t past
                    // it.
                    t = eInfo.attackCastTime;
                }
            }
            if (eState.attacking == true)
            {
                // Re-checked after the cast, so a player who steps out of the hitbox in time takes
                // no damage.
                if (eState.playerInRange == true)
                {
                    // The target must carry both PlayerStats and PlayerMovement.
                    eInfo.target.GetComponent<PlayerStats>().TakeDamage(eInfo.attackDMG);
                    eInfo.target.GetComponent<PlayerMovement>().Knockback(transform);
                }
                eState.attackDir.GetComponent<SpriteRenderer>().color = Color.black;
                // attacking is cleared only after attackDuration, so EnemyMovement keeps the enemy
                // still while the hit marker shows.
                StartCoroutine(attackWaitTime());
            }
            else
            {
                // The cancelled-cast colour stays visible for attackDuration, as the hit marker does.
                yield return new WaitForSeconds(eInfo.attackDuration);
                eState.attackDir.GetComponent<SpriteRenderer>().enabled = false;
                eState.attackDir = null;
            }          
        }
    }

    IEnumerator attackWaitTime()
    {
        yield return new WaitForSeconds(eInfo.attackDuration);
        // Hides the sprite and frees attackDir so that a hitbox can claim the next attack.
        eState.attackDir.GetComponent<SpriteRenderer>().enabled = false;
        eState.attackDir = null;
        eState.attacking = false;
    }

    /// <summary>
    /// Draws red wire boxes of the configured hitbox sizes at the two hitbox objects in the Scene
    /// view.
    /// </summary>
    private void OnDrawGizmos() 
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(attackFront.transform.position, new Vector3(attackFrontLength, attackFrontWidth, 0));
        Gizmos.DrawWireCube(attackUp.transform.position, new Vector3(attackUpLength, attackUpWidth, 0));
    }
}
