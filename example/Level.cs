/*
 * Builds a small test scene through the stubbed engine and reads its state back as a single line
 * of text. Build first resets the engine, then creates objects with box colliders through Box and
 * Child, attaches the game's components and fills their serialized fields by reflection through
 * Set. The public static fields keep handles to those objects for Status, so Build must run before
 * Status is called. Status and Flags read public and private fields by name through Get and Field,
 * so a renamed field in a game script fails here at run time with a NullReferenceException rather
 * than at compile time.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Builds the level that the game's scene would hold, and reports its state in one line.
public static class Level
{
    /// <summary>
    /// Filled by Build and read by Status; each is null until Build has run.
    /// </summary>
    public static GameObject player, enemy, camera, sign, hitFront, hitUp, dialogBox, pressButton;

    public static void Build()
    {
        // Reset empties the engine's object list, so objects from an earlier Build are dropped
        // before the new scene is created.
        Engine.Reset();
        // Layer 6 matches the groundLayer mask 1 << 6 given to PlayerStateList below, so the
        // ground and the ceiling count for the ground and roof checks.
        Box("Ground", null, 10, -0.5f, 60, 1).layer = 6;
        Box("Ceiling", null, -10, 4, 4, 1).layer = 6;

        GameObject prefabs = new GameObject("Prefabs");
        // The holder is inactive, so the seed beneath it is skipped by frames, physics and overlap
        // queries; Instantiate makes each root clone active.
        prefabs.SetActive(false);
        GameObject seed = Box("MagicSeed", prefabs, 0, 0, 0.4f, 0.4f);
        // With gravityScale 0, Physics2D.Step adds no fall, so a clone moves only by the velocity
        // its scripts give it.
        seed.AddComponent<Rigidbody2D>().gravityScale = 0;
        // Placed 0.2 below the seed's centre, which is the bottom edge of its 0.4-high box.
        Child(seed, "Root", 0, -0.2f);

        player = Box("Player", null, 0, 1, 1, 2);
        player.tag = "Player";
        // At gravityScale 6 and a step of 0.02, each frame takes 9.81 * 6 * 0.02 ≈ 1.18 off the
        // vertical velocity.
        player.AddComponent<Rigidbody2D>().gravityScale = 6;
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<TrailRenderer>();
        // The order of this array matters: the code below reads the points by index, from 0 for
        // GroundCheck to 9 for Pivot.
        GameObject[] points = new[]
        {
            Child(player, "GroundCheck", 0, -1), Child(player, "RoofCheck", 0, 1),
            Child(player, "AttackFront", 1, 0), Child(player, "AttackUp", 0, 1.5f),
            Child(player, "AttackDown", 0, -1.5f), Child(player, "ChargedAttack", 1.5f, 0),
            Child(player, "ChargedPointA", 0.5f, 0.75f), Child(player, "ChargedPointB", 3, -0.75f),
            Child(player, "SeedLaunch", 0.8f, 0), Child(player, "Pivot", 0, 0)
        };
        // Skip(2).Take(4) selects indices 2 to 5, which are AttackFront, AttackUp, AttackDown and
        // ChargedAttack.
        foreach (GameObject attack in points.Skip(2).Take(4))
        {
            attack.AddComponent<SpriteRenderer>().enabled = false;
        }
        // Set takes name and value pairs. Literals such as 0.1 are converted to each field's own
        // type, and the LayerMask is passed as it is because it is not IConvertible.
        Set(player.AddComponent<PlayerStateList>(), "groundTransform", points[0].transform, "groundCheckY", 0.1,
            "groundCheckX", 0.4, "roofTransform", points[1].transform, "roofCheckY", 0.1, "roofCheckX", 0.4,
            "groundLayer", (LayerMask)(1 << 6));
        player.AddComponent<PlayerInput>();
        Set(player.AddComponent<PlayerMovement>(), "walkSpeed", 5, "chargingWalkSpeed", 2, "dashSpeed", 20,
            "dashCD", 0.5, "dashTime", 0.2, "knockbackVel", 8, "knockbackTime", 0.2, "jumpSpeed", 12,
            "fallSpeed", 20, "jumpSteps", 15, "jumpThreshold", 5, "playerPivot", points[9].transform);
        Set(player.AddComponent<PlayerAbilities>(), "attackTime", 0.2, "attackDMG", 1, "attackCD", 0.3,
            "attackRadius", 0.6, "attackFront", points[2], "attackUp", points[3], "attackDown", points[4],
            "maxChargeAttackStrength", 3, "chargeAttackCD", 0.5, "chargeAttackTime", 0.2,
            "chargedAttack", points[5], "chargedAttackPointA", points[6], "chargedAttackPointB", points[7],
            "magicSeedSpeed", 10, "magicSeedCD", 1, "magicSeedTravelMaxTime", 0.5, "magicSeedPlantMaxTime", 3,
            "magicSeedWaitFallTime", 0.3, "magicSeedPrefab", seed, "magicSeedLaunch", points[8],
            "attackableLayer", (LayerMask)(1 << 7));
        Set(player.AddComponent<PlayerStats>(), "maxHealth", 10);

        dialogBox = new GameObject("DialogBox");
        dialogBox.SetActive(false);
        pressButton = new GameObject("PressButton");
        pressButton.SetActive(false);
        sign = Box("Sign", null, -5, 1, 2, 2);
        // Without isTrigger the sign would be a wall in Physics2D.Step, since it has no
        // Rigidbody2D, and it would push the player out.
        sign.GetComponent<Collider2D>().isTrigger = true;
        // The Text for the dialog sits on the first child of dialogBox, and Status reads it
        // through GetChild(0).
        Set(sign.AddComponent<WriteOnObject>(), "dialog", "The seed takes root where it falls.",
            "dialogBox", dialogBox, "dialogText", Child(dialogBox, "DialogText", 0, 0).AddComponent<Text>(),
            "pressButton", pressButton.AddComponent<Text>());

        GameObject routePoint1 = Child(null, "RoutePoint1", 12, 1), routePoint2 = Child(null, "RoutePoint2", 18, 1);
        enemy = Box("Enemy", null, 15, 1, 1, 2);
        // Layer 7 matches the attackableLayer mask 1 << 7 given to PlayerAbilities, so the
        // player's attack queries find the enemy.
        enemy.layer = 7;
        Rigidbody2D enemyBody = enemy.AddComponent<Rigidbody2D>();
        enemyBody.gravityScale = 6;
        // Drag 5 scales the velocity by 1 / (1 + 5 * 0.02) ≈ 0.91 each frame.
        enemyBody.drag = 5;
        // Sight has to be created before HitFront and HitUp, because the loop below reaches it as
        // the enemy's child 0.
        Box("Sight", enemy, 0, 0, 10, 3).AddComponent<EnemyLineOfSign>();
        hitFront = Box("HitFront", enemy, 1.2f, 0, 1.4f, 1.5f);
        hitUp = Box("HitUp", enemy, 0, 1.7f, 1.5f, 1.4f);
        // These children have no Rigidbody2D, so as solid boxes they would act as walls and push
        // the enemy itself out where they overlap its box.
        foreach (GameObject hitbox in new[] { enemy.transform.GetChild(0).gameObject, hitFront, hitUp })
        {
            hitbox.GetComponent<Collider2D>().isTrigger = true;
        }
        foreach (GameObject hitbox in new[] { hitFront, hitUp })
        {
            hitbox.AddComponent<EnemyHitbox>();
            // The renderers start disabled; Status lists only the hitboxes whose renderer a script
            // has enabled.
            hitbox.AddComponent<SpriteRenderer>().enabled = false;
        }
        Set(enemy.AddComponent<EnemyInformation>(), "maxHealth", 5, "attackDuration", 0.3, "attackCastTime", 0.5,
            "attackCD", 1, "attackDMG", 2, "knockbackDamage", 1, "target", player);
        enemy.AddComponent<EnemyStateList>();
        Set(enemy.AddComponent<EnemyMovement>(), "walkSpeed", 2, "knockbackVel", 6, "knockbackTime", 0.3,
            "routePoint1", routePoint1.transform, "routePoint2", routePoint2.transform);
        Set(enemy.AddComponent<HerbalAbilities>(), "attackFront", hitFront, "attackUp", hitUp,
            "attackFrontLength", 1.4, "attackFrontWidth", 1.5, "attackUpLength", 1.5, "attackUpWidth", 1.4);
        enemy.AddComponent<EnemyKnockbackTrigger>();

        camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0, 2, -10);
        Set(camera.AddComponent<CameraController>(), "target", player.transform, "offset", new Vector3(0, 1, -10));
    }

    // The game's state in one line: time, player, magic seed, enemy, camera and sign.
    public static string Status()
    {
        PlayerStateList state = player.GetComponent<PlayerStateList>();
        PlayerAbilities abilities = player.GetComponent<PlayerAbilities>();
        // The order of the checks decides the state: a seed that is not travelling and not ready
        // to teleport counts as falling, and the planted position is read from the private
        // magicSeedInstance.
        string seed = !abilities.thereIsMagicSeed ? "none"
            : abilities.magicSeedTraveling ? "travelling"
            : abilities.magicSeedReadyToTeleport
                ? "planted at " + (Vector2)((GameObject)Get(abilities, "magicSeedInstance")).transform.position
                : "falling";
        // Time is printed with two decimals, so after 20 frames of 0.02 it reads "t 0.40".
        string text = $"t {Engine.time:0.00} | player {(Vector2)player.transform.position}"
            + $" v {player.GetComponent<Rigidbody2D>().velocity} {(state.lookingRight ? "right" : "left")}"
            + $" hp {Get(player.GetComponent<PlayerStats>(), "currentHealth")} {player.GetComponent<SpriteRenderer>().color}"
            + Flags(state) + (player.GetComponent<TrailRenderer>().emitting ? " trail" : "") + $" | seed {seed} | enemy ";
        // A destroyed enemy is marked destroyed by the engine, which makes activeInHierarchy
        // false, so it prints "destroyed".
        if (enemy.activeInHierarchy)
        {
            text += $"{(Vector2)enemy.transform.position} hp {Get(enemy.GetComponent<EnemyInformation>(), "currentHealth")}"
                + Flags(enemy.GetComponent<EnemyStateList>());
            foreach (GameObject hitbox in new[] { hitFront, hitUp }.Where(h => h.GetComponent<SpriteRenderer>().enabled))
            {
                text += $" {hitbox.name} {hitbox.GetComponent<SpriteRenderer>().color}";
            }
        }
        else
        {
            text += "destroyed";
        }
        text += $" | camera {camera.transform.position} | sign";
        // When the press button is hidden, " -" stands in for the sign's state.
        text += pressButton.activeInHierarchy ? $" \"{pressButton.GetComponent<Text>().text}\"" : " -";
        return text + (dialogBox.activeInHierarchy ? $" \"{dialogBox.transform.GetChild(0).GetComponent<Text>().text}\"" : "");
    }

    // The bool fields that are set, but for the can* permissions and the facing.
    private static string Flags(object states)
    {
        // GetFields() without flags returns only public fields, so private bools never show up as
        // flags.
        return string.Concat(states.GetType().GetFields()
            .Where(f => f.FieldType == typeof(bool) && (bool)f.GetValue(states))
            .Where(f => !f.Name.StartsWith("can") && f.Name != "lookingRight").Select(f => " " + f.Name));
    }

    private static GameObject Child(GameObject parent, string name, float x, float y)
    {
        GameObject child = new GameObject(name);
        // A null parent leaves the object at the root, with its local position equal to its world
        // position.
        child.transform.parent = parent?.transform;
        child.transform.localPosition = new Vector3(x, y);
        return child;
    }

    private static GameObject Box(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject box = Child(parent, name, x, y);
        box.AddComponent<Collider2D>().size = new Vector2(width, height);
        return box;
    }

    // Reads a field, private ones included.
    public static object Get(object target, string field)
    {
        // An unknown field name makes Field return null, so GetValue then throws.
        return Field(target, field).GetValue(target);
    }

    // Sets serialized fields, private ones included, as the scene loading does.
    private static void Set(object target, params object[] pairs)
    {
        // The pairs must alternate name and value; an odd count throws when pairs[i + 1] is read.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            FieldInfo field = Field(target, (string)pairs[i]);
            object value = pairs[i + 1];
            // For example, the int 5 goes into a float field as 5f; a GameObject or Vector3 is not
            // IConvertible and is assigned unchanged.
            field.SetValue(target, value is IConvertible ? Convert.ChangeType(value, field.FieldType) : value);
        }
    }

    private static FieldInfo Field(object target, string name)
    {
        // These flags do not return private fields declared in a base class, only those of the
        // object's own class.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }
}
