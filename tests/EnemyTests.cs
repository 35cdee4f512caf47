/*
 * Drives the enemy through patrol, chase, return to its route, its cast-then-hit attack and death.
 * It holds keys through LevelTest.Play and reads state flags, hitbox colors and private health
 * fields afterwards. Frame counts add up within a test, so each assertion depends on every earlier
 * Play call.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class EnemyTests : LevelTest
{
    /// <summary>
    /// These are expression-bodied, so every access reads the objects of the current Level instead
    /// of a value captured once.
    /// </summary>
    private static GameObject enemy => Level.enemy;
    private static EnemyStateList eState => enemy.GetComponent<EnemyStateList>();
    private static SpriteRenderer HitFront => Level.hitFront.GetComponent<SpriteRenderer>();
    private static int PlayerHealth => Private<int>(player.GetComponent<PlayerStats>(), "currentHealth");
    private static int EnemyHealth => Private<int>(enemy.GetComponent<EnemyInformation>(), "currentHealth");

    [Fact]
    public void PatrolsBetweenRoutePointsThenChasesThePlayerOnSight()
    {
        Play(70);
        Assert.True(eState.patrolling);
        // The bounds start at the opposite extremes so the first sampled position replaces both.
        float least = float.MaxValue, most = float.MinValue;
        for (int i = 0; i < 400; i++)
        {
            Play(1);
            least = Math.Min(least, enemy.transform.position.x);
            most = Math.Max(most, enemy.transform.position.x);
        }
        // Over 400 sampled frames the enemy must get near both ends of its route, about 12 and 18
        // on x, without passing either.
        Assert.InRange(least, 12, 12.6f);
        Assert.InRange(most, 17.4f, 18);

        Play(80, "d");
        Assert.True(eState.playerOnLineOfSign);
        Assert.False(eState.patrolling);
        float x = enemy.transform.position.x;
        Play(5, "d");
        // A smaller x five frames later shows it now moves left, toward the player.
        Assert.True(enemy.transform.position.x < x);
        Assert.True(Level.hitFront.transform.position.x < enemy.transform.position.x, "the front hitbox turns with it");
    }

    [Fact]
    public void LostSightSendsTheEnemyBackToItsFirstRoutePoint()
    {
        // The player walks into sight, waits, then retreats left so sight is lost while the enemy
        // has followed past x 11.5.
        Play(85, "d");
        Play(50);
        Play(40, "a");
        Assert.False(eState.playerOnLineOfSign);
        Assert.False(eState.patrolling);
        Assert.True(enemy.transform.position.x < 11.5f);
        Play(20);
        Assert.True(eState.patrolling);
        Assert.Equal("RoutePoint1", enemy.GetComponent<EnemyInformation>().lastRoutePoint.gameObject.name);
    }

    [Fact]
    public void AttackCastsGreyThenHitsBlackHurtingAndKnockingBackThePlayer()
    {
        Play(100, "d");
        Assert.True(eState.attacking);
        Assert.True(HitFront.enabled);
        // Grey marks the cast; 25 frames later the hitbox is black and the player has dropped from
        // 10 to 8 health.
        Assert.Equal(Color.grey, HitFront.color);
        float x = Position.x;
        Play(25);
        Assert.Equal(Color.black, HitFront.color);
        Assert.Equal(8, PlayerHealth);
        Assert.Equal(Color.black, player.GetComponent<SpriteRenderer>().color);
        Assert.True(pState.knockbacked);
        Play(15);
        Assert.True(Position.x < x - 1);
        Assert.Equal(Color.cyan, player.GetComponent<SpriteRenderer>().color);
        Assert.False(HitFront.enabled);
        Assert.Null(eState.attackDir);
    }

    [Fact]
    public void KnockbackDuringTheCastCancelsTheAttack()
    {
        Play(102, "d");
        // A two-frame tap knocks the enemy back mid-cast, and magenta marks the cancelled cast.
        Play(2, "j");
        Play(1);
        Assert.Equal(Color.magenta, HitFront.color);
        Assert.False(eState.attacking);
        Play(40);
        Assert.Null(eState.attackDir);
        Assert.Equal(10, PlayerHealth);
    }

    [Fact]
    public void PlayerStillInTheHitboxAfterACancelledCastIsAttackedAgain()
    {
        Play(102, "d");
        Play(2, "j");
        Play(10, "d");
        Assert.True(eState.playerInRange);
        Play(80);
        Assert.Equal(8, PlayerHealth);
    }

    [Fact]
    public void PlayerWhoLeftTheHitboxWhenTheCastEndsTakesNoDamage()
    {
        Play(85, "d");
        Play(50);
        Assert.True(eState.attacking);
        // Backing off for 30 frames lets the hit land (black) with nobody inside it, so health
        // stays 10.
        Play(30, "a");
        Assert.Equal(Color.black, HitFront.color);
        Assert.Equal(10, PlayerHealth);
    }

    [Fact]
    public void TouchingTheEnemyKnocksThePlayerBackAndHurtsIt()
    {
        // Console output is redirected for the run so the knockback message can be searched, then
        // restored before asserting.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Play(114, "d");
        Console.SetOut(console);
        Assert.Contains("Knockbacked", log.ToString());
        Assert.Equal(9, PlayerHealth);
        Assert.True(pState.knockbacked);
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.x < 0);
    }

    [Fact]
    public void DiesWithItsChildrenWhenHealthRunsOut()
    {
        WalkUpAndTapTheEnemy();
        Assert.Equal(4, EnemyHealth);
        // A 145-frame charge deals 4, taking the enemy from 4 to exactly 0.
        Play(145, "j");
        Play(10);
        Assert.False(enemy.activeInHierarchy);
        Assert.False(Level.hitFront.activeInHierarchy);
        Assert.Contains("destroyed", Level.Status());
    }

    [Fact]
    public void DamageThatOvershootsStillKills()
    {
        WalkUpAndTapTheEnemy();
        // 100 frames deals 3 (4 to 1), then 30 frames deals 2 (1 to -1); health below zero must
        // also deactivate the enemy.
        Play(100, "j");
        Play(10);
        Assert.Equal(1, EnemyHealth);
        Play(30, "j");
        Play(10);
        Assert.Equal(-1, EnemyHealth);
        Assert.False(enemy.activeInHierarchy);
    }
}
