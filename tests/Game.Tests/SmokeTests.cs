using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void LevelLoads()
    {
        LoadLevel(Level.AlternateReality);
        UnityHost.Run(1);
        Assert.Equal(new Vector3(-5, 0, 0), ThePlayer.transform.position);
        Assert.Empty(UnityHost.Errors);
    }
}
