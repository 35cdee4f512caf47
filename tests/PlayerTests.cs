/*
 * Checks walking, jumping, dashing, tap and charged attacks and the magic seed. Each test holds
 * keys for counted frames, then reads PlayerStateList flags, the Rigidbody2D and private fields of
 * PlayerAbilities. Peak samples the height every frame, because one reading at the end of a run
 * would miss the top of an arc. LaunchASeedAndLetItPlant bundles the cooldown wait, the launch and
 * the planting, so the seed tests can start from a planted seed. A few tests call Level.Build
 * again mid-test to compare several runs from the same starting state.
 */
using System;
using UnityEngine;
using Xunit;

public class PlayerTests : LevelTest
{
    private PlayerAbilities Abilities => player.GetComponent<PlayerAbilities>();
    private Rigidbody2D Body => player.GetComponent<Rigidbody2D>();

    // Runs frames one at a time with the keys held and returns the highest point reached.
    private float Peak(int frames, params string[] keys)
    {
        // Starting from the current height means a run that never rises returns where it began.
        float peak = Position.y;
        for (int i = 0; i < frames; i++)
        {
            Play(1, keys);
            peak = Math.Max(peak, Position.y);
        }
        return peak;
    }

    // Waits for the cooldown, launches a seed and waits until it is planted.
    private void LaunchASeedAndLetItPlant()
    {
        Play(60);
        Play(1, "k");
        Play(50);
        Assert.True(Abilities.magicSeedReadyToTeleport);
    }

    [Fact]
    public void WalksRightThenLeftTurningToFaceTheWay()
    {
        Play(25, "d");
        // 25 frames right covers about 2.3 to 2.6 units and 25 frames left brings the player back
        // near 0; facing flips the rotation between 0 and 180 degrees.
        Assert.InRange(Position.x, 2.3f, 2.6f);
        Assert.True(pState.lookingRight);
        Assert.Equal(0, player.transform.rotation.yAngle);

        Play(25, "a");
        Assert.InRange(Position.x, -0.1f, 0.3f);
        Assert.False(pState.lookingRight);
        Assert.Equal(180, player.transform.rotation.yAngle);
        // Standing on the ground puts the player at y 1, checked to three decimals; the landing
        // tests check the same height.
        Assert.Equal(1, Position.y, 3);
    }

    [Fact]
    public void JumpsWhileHeldThenFallsAtCappedSpeedAndLands()
    {
        Play(1);
        // A peak of 4.5 to 5.5 is 3.5 to 4.5 above the ground height of 1.
        Assert.InRange(Peak(30, "space"), 4.5f, 5.5f);
        float slowest = 0;
        for (int i = 0; i < 40; i++)
        {
            Play(1);
            slowest = Math.Min(slowest, Body.velocity.y);
        }
        // Fall speed is capped near -20. The lower bound allows one more frame of gravity at scale
        // 6, 9.81 * 6 * Time.deltaTime, plus a 0.01 margin. The upper bound of -19 shows the cap
        // was nearly reached.
        Assert.InRange(slowest, -20 - 9.81f * 6 * Time.deltaTime - 0.01f, -19);
        Assert.Equal(1, Position.y, 3);
    }

    [Fact]
    public void JumpPressedInTheAirDoesNothing()
    {
        Play(1);
        // After 10 frames rising and 5 released the player is airborne, so the single press must
        // leave jumping false and the fall going on.
        Play(10, "space");
        Play(5);
        Play(1, "space");
        Assert.False(pState.jumping);
        Assert.True(Body.velocity.y < 0);
    }

    [Fact]
    public void EarlyReleaseGivesALowerJumpThanAFullOne()
    {
        Play(1);
        float full = Peak(20, "space");
        // Rebuilding resets the level so the full, quick and slow jumps all start from the same
        // ground position.
        Level.Build();
        Play(1);
        Play(8, "space");
        Play(1);
        Assert.True(Body.velocity.y < 0, "a release past jumpThreshold stops the rise at once");
        float quick = Peak(60);
        Level.Build();
        Play(1);
        Play(3, "space");
        float slow = Peak(60);
        // Both shortened jumps must peak more than one unit below the full one; the message prints
        // all three heights.
        Assert.True(quick < full - 1 && slow < full - 1, $"{quick} {slow} {full}");
    }

    [Fact]
    public void CeilingEndsTheJump()
    {
        Play(1);
        // 100 frames left puts the player near x -10, where the ceiling stops the peak between 2.4
        // and 2.55.
        Play(100, "a");
        Assert.InRange(Position.x, -11, -9);
        Assert.InRange(Peak(10, "space"), 2.4f, 2.55f);
        Assert.False(pState.jumping);
    }

    [Fact]
    public void DashesInTheFacingDirectionWithTrail()
    {
        Play(30);
        Play(1, "leftShift");
        Assert.True(pState.dashing);
        Assert.True(player.GetComponent<TrailRenderer>().emitting);
        // The dash sets horizontal speed to exactly 20 in the facing direction, which is right at
        // the start.
        Assert.Equal(20, Body.velocity.x);
        Play(25);
        Assert.InRange(Position.x, 4, 5);
        Assert.False(pState.dashing);
        Assert.False(player.GetComponent<TrailRenderer>().emitting);
        // Gravity scale is back at 6 once the dash ends.
        Assert.Equal(6, Body.gravityScale);
        // These 11 frames come after the 25 in which the dash ended, and a new dash is then
        // accepted.
        Play(11);
        Play(1, "leftShift");
        Assert.True(pState.dashing, "the cooldown counts from the end of the dash");
    }

    [Fact]
    public void DashInCooldownIsDroppedAndDashRechargesOnLanding()
    {
        Play(30);
        Play(1, "leftShift");
        Play(15);
        // Pressed 15 frames after the first dash began, the second dash is dropped.
        Play(1, "leftShift");
        Assert.False(pState.dashing);

        Play(40);
        Play(10, "space");
        Play(1, "leftShift");
        Assert.True(pState.dashing);
        Play(12);
        // Still above 1.5 twelve frames into an air dash, the player cannot dash again until the
        // 40 frames that follow bring it down.
        Assert.True(Position.y > 1.5f);
        Assert.False(pState.canDash);
        Play(40);
        Assert.True(pState.canDash);
        Play(1, "leftShift");
        Assert.True(pState.dashing);
    }

    [Fact]
    public void TapAttackDamagesAndKnocksBackTheEnemy()
    {
        Play(102, "d");
        float enemyX = Level.enemy.transform.position.x;
        Play(2, "j");
        Play(1);
        Assert.True(pState.attacking);
        GameObject attack = Private<GameObject>(Abilities, "attackInstance");
        Assert.True(attack.GetComponent<SpriteRenderer>().enabled);
        // One tap leaves the enemy at 4 health and knocks it more than half a unit right within 15
        // frames.
        Assert.Equal(4, Private<int>(Level.enemy.GetComponent<EnemyInformation>(), "currentHealth"));
        Assert.True(Level.enemy.GetComponent<EnemyStateList>().knockbacked);
        Play(15);
        Assert.True(Level.enemy.transform.position.x > enemyX + 0.5f);
        Assert.False(attack.activeInHierarchy);
        Assert.False(pState.attacking);
    }

    [Fact]
    public void HeldUpOrDownPicksTheUpOrDownHitbox()
    {
        Play(20);
        Play(2, "w", "j");
        Play(1, "w");
        GameObject attack = Private<GameObject>(Abilities, "attackInstance");
        Assert.Equal("AttackUp(Clone)", attack.name);
        // The up hitbox sits 1.5 above the player's y of 1.
        Assert.Equal(2.5f, attack.transform.position.y, 3);
        Play(20);
        Play(2, "s", "j");
        Play(1, "s");
        Assert.Equal("AttackDown(Clone)", Private<GameObject>(Abilities, "attackInstance").name);
    }

    [Fact]
    public void ChargePreviewDarkensWithStrengthAndReleaseHitsTheArea()
    {
        SpriteRenderer preview = Private<GameObject>(Abilities, "chargedAttack").GetComponent<SpriteRenderer>();
        Play(30, "j");
        Assert.True(pState.chargingAttack);
        Assert.True(preview.enabled);
        // The green channel of the preview falls from 0.8 at 30 held frames to 0.5 at 90 and 0.2
        // at 140.
        Assert.Equal(new Color(0, 0.8f, 0), preview.color);
        Play(60, "j");
        Assert.Equal(new Color(0, 0.5f, 0), preview.color);
        Play(50, "j");
        Assert.Equal(new Color(0, 0.2f, 0), preview.color);
        Play(1);
        Assert.False(pState.chargingAttack);
        Assert.False(preview.enabled);
        Assert.Equal("ChargedAttack(Clone)", Private<GameObject>(Abilities, "attackInstance").name);
        // Holding again 22 frames after release starts a new charge but shows no preview yet.
        Play(22, "j");
        Assert.True(pState.chargingAttack);
        Assert.False(preview.enabled, "the cooldown counts from the release");
    }

    [Fact]
    public void TapRightAfterAChargedReleaseLeavesNoHitboxBehind()
    {
        Play(30, "j");
        Play(1);
        GameObject charged = Private<GameObject>(Abilities, "attackInstance");
        Play(1, "j");
        Play(1);
        GameObject tapped = Private<GameObject>(Abilities, "attackInstance");
        // The tap right after the charged release makes a separate hitbox, and both must be gone
        // 20 frames later.
        Assert.NotSame(charged, tapped);
        Play(20);
        Assert.False(charged.activeInHierarchy);
        Assert.False(tapped.activeInHierarchy);
    }

    [Theory]
    [InlineData(30, 2)]
    [InlineData(100, 3)]
    [InlineData(145, 4)]
    public void ChargedAttackDamageGrowsWithTheHold(int frames, int damage)
    {
        EnemyInformation enemy = Level.enemy.GetComponent<EnemyInformation>();
        WalkUpAndTapTheEnemy();
        Assert.Equal(4, Private<int>(enemy, "currentHealth"));
        Play(frames, "j");
        Play(10);
        Assert.Equal(4 - damage, Private<int>(enemy, "currentHealth"));
    }

    [Fact]
    public void ChargeReleasesItselfPastMaxStrength()
    {
        WalkUpAndTapTheEnemy();
        // 180 frames is past the strongest hold, so the charge releases on its own and its 4
        // damage leaves the enemy at exactly 0.
        Play(180, "j");
        Assert.False(pState.chargingAttack);
        Assert.Equal(0, Private<int>(Level.enemy.GetComponent<EnemyInformation>(), "currentHealth"));
    }

    [Fact]
    public void MagicSeedFliesHangsFallsPlantsAndTeleports()
    {
        Play(60);
        Play(1, "k");
        Assert.True(Abilities.magicSeedTraveling);
        Play(30);
        GameObject seed = Private<GameObject>(Abilities, "magicSeedInstance");
        Assert.False(Abilities.magicSeedTraveling);
        // 30 frames after launch the seed hangs at the launch height of 1; 30 more and it has
        // dropped to 0.2 and planted between x 5 and 6.
        Assert.Equal(1, seed.transform.position.y, 3);
        Play(30);
        Assert.True(Abilities.magicSeedReadyToTeleport);
        Assert.Equal(0.2f, seed.transform.position.y, 2);
        float x = seed.transform.position.x;
        Assert.InRange(x, 5, 6);
        Play(50);
        Play(1, "k");
        // Teleporting puts the player on the seed's x and removes the seed.
        Assert.Equal(x, Position.x, 3);
        Assert.False(Abilities.thereIsMagicSeed);
        Assert.False(seed.activeInHierarchy);

        LaunchASeedAndLetItPlant();
        Play(130);
        // 130 frames after LaunchASeedAndLetItPlant returns, the second seed still exists,
        // although the expiry test shows a seed gone by 160.
        Assert.True(Abilities.thereIsMagicSeed, "the teleported seed's plant time does not carry over");
    }

    [Fact]
    public void SecondPressStopsATravellingSeed()
    {
        Play(60);
        Play(1, "k");
        Play(5);
        // A second press five frames into the flight halts the seed early, so it plants between x
        // 1 and 3 instead of 5 and 6.
        Play(1, "k");
        Play(1);
        Assert.False(Abilities.magicSeedTraveling);
        Play(40);
        Assert.True(Abilities.magicSeedReadyToTeleport);
        Assert.InRange(Private<GameObject>(Abilities, "magicSeedInstance").transform.position.x, 1, 3);
    }

    [Fact]
    public void PlantedSeedExpiresAfterItsPlantTime()
    {
        LaunchASeedAndLetItPlant();
        // Between 140 and 160 frames after the seed is confirmed planted it expires, and its
        // instance is deactivated.
        Play(140);
        Assert.True(Abilities.thereIsMagicSeed);
        Play(20);
        Assert.False(Abilities.thereIsMagicSeed);
        Assert.False(Private<GameObject>(Abilities, "magicSeedInstance").activeInHierarchy);
    }
}
