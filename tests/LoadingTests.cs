/*
 * Checks that scene 0 hands over to scene 1 between 0.9 and 1.1 seconds.
 */
using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void LoadingSceneOpensTheGameSceneAfterOneSecond()
    {
        World.Open(0);
        World.Run(0.9f);
        Assert.Equal(0, Host.scene);
        World.Run(0.2f);
        Assert.Equal(1, Host.scene);
        Assert.NotNull(Scenes.game);
    }
}
