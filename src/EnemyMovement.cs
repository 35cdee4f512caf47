/*
 * Moves the enemy each frame. While the player is in sight it chases the target; otherwise it
 * walks back to routePoint1 and then shuttles between the two route points. Walk and Patrol both
 * run on every Update, and the patrolling flag hands control from one to the other. The flags live
 * in EnemyStateList, shared with the hitbox, sight and attack scripts, and the last route point
 * reached is stored in EnemyInformation. Knockback sets a rigidbody velocity and a timed flag that
 * pauses chasing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    private Rigidbody2D rb;
    private EnemyStateList eState;
    // References 
    private EnemyInformation eInfo;

    [Header("Walk")]
    [SerializeField] public float walkSpeed;

    [Space(10)]
    [Header("Flip")] 
    private float enemyPosition;
    private float enemyPrevPosition;
    private bool isFacingLeft;

    [Space(10)]
    [Header("Knockback")]
    [SerializeField] private float knockbackVel;
    [SerializeField] private float knockbackTime;

    [Space(10)]
    [Header("Routes")] 
    [SerializeField] private Transform routePoint1;
    [SerializeField] private Transform routePoint2;

    [Space(10)]
    [Header("Attack")]
    public float minimumDistanceToAttack;
    void Start()
    {
        eState = GetComponent<EnemyStateList>();
        eInfo = GetComponent<EnemyInformation>();
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        Walk();
        Patrol();
    }

    public void Walk()
    {
        // Seeing the player cancels patrol, so after losing sight the enemy returns to routePoint1
        // before patrolling resumes.
        if (eState.playerOnLineOfSign == true)
        {
            eState.patrolling = false;

            // The enemy holds still while a hitbox holds the player, during an attack, or while
            // knocked back.
            if (eState.playerInRange == false && eState.attacking == false && eState.knockbacked == false)
            {
                eState.walking = true;
                // Moves by setting the transform directly at walkSpeed units per second, not
                // through the rigidbody.
                transform.position = Vector2.MoveTowards(transform.position, eInfo.target.transform.position, walkSpeed * Time.deltaTime);
                CheckFacing();  
            }
        }
        else
        {
            if (eState.patrolling == false)
            {
                transform.position = Vector2.MoveTowards(transform.position, routePoint1.position, walkSpeed * Time.deltaTime);
                CheckFacing();

                // Arrival counts within 0.5 units. Recording routePoint1 as the last point makes
                // Patrol head for routePoint2 next.
                if (Vector3.Distance(transform.position, routePoint1.position) < 0.5f)
                {
                    eInfo.lastRoutePoint = routePoint1;
                    eState.patrolling = true;
                }
            }
        }

        
    }
    public void Patrol()
    {
        if (eState.patrolling == true)
        {
            // Both checks run in sequence. On arrival a Go method records the point and steps
            // toward the other one at once, so the second check can step again in the same frame.
            // If lastRoutePoint is neither point, patrol moves nothing.
            if (eInfo.lastRoutePoint == routePoint2)
            {
                GoTowardsRoutePoint1();
            }
            if (eInfo.lastRoutePoint == routePoint1)
            {
                GoTowardsRoutePoint2();
            }      
            CheckFacing();      
        }
    }

    public void GoTowardsRoutePoint1()
    {
        transform.position = Vector2.MoveTowards(transform.position, routePoint1.position, walkSpeed * Time.deltaTime);

        if (Vector3.Distance(transform.position, routePoint1.position) < 0.5f)
        {
            eInfo.lastRoutePoint = routePoint1;
            GoTowardsRoutePoint2();
        }
    }

    public void GoTowardsRoutePoint2()
    {
        transform.position = Vector2.MoveTowards(transform.position, routePoint2.position, walkSpeed * Time.deltaTime);

        if (Vector3.Distance(transform.position, routePoint2.position) < 0.5f)
        {
            eInfo.lastRoutePoint = routePoint2;
            GoTowardsRoutePoint1();
        }
    }

    public void Knockbacked(Transform t)
    {
        // Points from the hitter t to this enemy, so the enemy is pushed away. For example, a
        // hitter at x=0 and the enemy at x=2 give (1,0).
        Vector2 knockDir = (transform.position - t.position).normalized;
        eState.knockbacked = true;
        rb.velocity = knockDir * knockbackVel;
        StartCoroutine(StopKnockback());
    }

    IEnumerator StopKnockback()
    {
        // Only the flag is timed; the velocity set in Knockbacked is not reset here.
        yield return new WaitForSeconds(knockbackTime);
        eState.knockbacked = false;
    }

    public void CheckFacing()
    {
        // Compares x with the value from the previous call. Moving right faces right, and anything
        // else, no movement included, faces left. The 180° yaw is applied only when the facing
        // changes.
        enemyPosition = transform.position.x;

        if (enemyPrevPosition < enemyPosition)
        {
            enemyPrevPosition = enemyPosition;
            if (isFacingLeft == true)
            {
                transform.Rotate(0f, 180f, 0f);
                isFacingLeft = false;
            }
        }
        else
        {
            enemyPrevPosition = enemyPosition;
            if (isFacingLeft == false)
            {
                transform.Rotate(0f, 180f, 0f);
                isFacingLeft = true;
            }
        }
    }
}
