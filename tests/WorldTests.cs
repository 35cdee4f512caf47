/*
 * Checks the camera follow, the sign's prompt and its E-toggled dialog, and the gizmo shapes the
 * level draws in its starting state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : LevelTest
{
    private static Vector3 Camera => Level.camera.transform.position;
    private static string Prompt => Level.pressButton.GetComponent<Text>().text;

    [Fact]
    public void CameraFollowsThePlayerWithItsOffset()
    {
        Play(40, "d");
        // While the player walks, the camera trails by at least 0.1 on x; 60 idle frames later it
        // sits at the player's x, one unit higher and at z -10.
        Assert.InRange(Camera.x, 1, Position.x - 0.1f);
        Play(60);
        Assert.Equal(Position.x, Camera.x, 2);
        Assert.Equal(Position.y + 1, Camera.y, 2);
        Assert.Equal(-10, Camera.z, 2);
    }

    [Fact]
    public void SignShowsItsPromptAndEOpensAndClosesTheDialog()
    {
        // 40 frames left from the start reach the sign.
        Play(40, "a");
        Assert.True(Level.pressButton.activeInHierarchy);
        Assert.Equal("Press E to read", Prompt);
        Play(1, "e");
        Assert.True(Level.dialogBox.activeInHierarchy);
        Assert.Equal("Press E to close", Prompt);
        Assert.Equal("The seed takes root where it falls.", Level.dialogBox.transform.GetChild(0).GetComponent<Text>().text);
        // A keyless frame separates the two E presses.
        Play(1);
        Play(1, "e");
        Assert.False(Level.dialogBox.activeInHierarchy);
        Assert.Equal("Press E to read", Prompt);
    }

    [Fact]
    public void EAwayFromTheSignDoesNothingAndWalkingAwayClosesIt()
    {
        // Pressing E at the start, away from the sign, opens nothing.
        Play(1, "e");
        Assert.False(Level.dialogBox.activeInHierarchy);
        Assert.False(Level.pressButton.activeInHierarchy);
        Play(40, "a");
        Play(1, "e");
        Assert.True(Level.dialogBox.activeInHierarchy);
        // Walking 40 frames back right leaves the sign's area and hides both the open dialog and
        // the prompt.
        Play(40, "d");
        Assert.False(Level.dialogBox.activeInHierarchy);
        Assert.False(Level.pressButton.activeInHierarchy);
    }

    [Fact]
    public void GizmosDrawTheChecksAttackCirclesAndHitboxes()
    {
        var shapes = Engine.DrawGizmos();
        // Eleven shapes are drawn in all; the asserted ones, two short green segments, a red
        // circle of radius 0.6 and two red boxes, are matched by their exact formatted text.
        Assert.Equal(11, shapes.Count);
        Assert.Contains("line green (0.40, 0.00, 0.00) (0.40, -0.10, 0.00)", shapes);
        Assert.Contains("line green (0.00, 2.00, 0.00) (0.00, 2.10, 0.00)", shapes);
        Assert.Contains("wire sphere red (1.00, 1.00, 0.00) radius 0.60", shapes);
        Assert.Contains("wire cube red (16.20, 1.00, 0.00) size (1.40, 1.50, 0.00)", shapes);
        Assert.Contains("wire cube red (15.00, 2.70, 0.00) size (1.50, 1.40, 0.00)", shapes);
    }
}
