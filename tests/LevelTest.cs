using UnityEngine;
using Xunit;

// The stand-in's scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the level through the example's own code and plays it with held keys.
public abstract class LevelTest
{
    protected LevelTest()
    {
        Level.Build();
    }

    protected static GameObject player => Level.player;
    protected static PlayerStateList pState => player.GetComponent<PlayerStateList>();

    protected static void Play(int frames, params string[] keys)
    {
        Engine.Hold(keys);
        Engine.Run(frames);
    }

    protected static T Private<T>(object target, string field)
    {
        return (T)Level.Get(target, field);
    }

    // Walks up to the enemy, taps one attack and waits: the enemy is left at 4 health.
    protected static void WalkUpAndTapTheEnemy()
    {
        Play(102, "d");
        Play(2, "j");
        Play(10);
    }

    protected static Vector3 Position => player.transform.position;
}
