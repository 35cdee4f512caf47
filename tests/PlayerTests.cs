using UnityEngine;
using Xunit;

public class PlayerTests : LevelTest
{
    [Fact]
    public void WalksRightThenLeftTurningToFaceTheWay()
    {
        Play(25, "d");
        Assert.InRange(Position.x, 2.3f, 2.6f);
        Assert.True(pState.lookingRight);
        Assert.Equal(0, player.transform.rotation.yAngle);

        Play(25, "a");
        Assert.InRange(Position.x, -0.1f, 0.3f);
        Assert.False(pState.lookingRight);
        Assert.Equal(180, player.transform.rotation.yAngle);
        Assert.Equal(1, Position.y, 3);
    }
}
