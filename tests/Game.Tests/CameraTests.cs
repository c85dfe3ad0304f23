// Tests the camera: turning about the player with walls and particles following, and objects fading out of its way.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    [Fact]
    public void J6_TurningTheCameraBroadcastsAndTogglesWallsAndParticles()
    {
        LoadLevel(Level.AlternateReality);
        GameObject sparks = null;
        UnityHost.Build(() =>
        {
            sparks = Scenes.Make("Sparks", new Vector3(-5, 1, 3), null, typeof(ParticleSystemAngleToogle));
            sparks.GetComponent<ParticleSystemAngleToogle>().angleStatesToShow = CameraAngleState.NINETY;
        });
        var camera = Camera.main.transform;
        var player = ThePlayer.transform;
        var heard = new List<CameraAngleState>();
        camera.GetComponent<CameraMovement>().OnChangeAngleState += state => heard.Add(state);
        var wall = GameObject.Find("FadingWall");
        var wallRenderer = wall.GetComponent<Renderer>();
        var wallCollider = wall.GetComponent<BoxCollider>();

        // At 45° (ZERO) in its reference room the wall hides.
        UnityHost.Run(1.1f);
        Assert.False(wallRenderer.enabled || wallCollider.enabled);
        Assert.False(sparks.activeSelf);

        // Through the door into the other room, where ZERO is not among the flipped angles.
        ClickAt(new Vector3(-0.1f, 1.25f, 0));
        UnityHost.Run(2.5f);
        Assert.True(wallRenderer.enabled && wallCollider.enabled);

        UnityHost.PressKey(KeyCode.RightArrow);
        UnityHost.Run(0.6f);
        Assert.Equal(135, camera.eulerAngles.y, 1);
        PlayerTests.Near(new Vector3(-7, 10, 7), camera.position - player.position);
        Assert.Equal(new[] { CameraAngleState.NINETY }, heard);
        Assert.True(wallCollider.enabled);
        Assert.True(sparks.activeSelf);

        // ONE_HUNDRED_EIGHTY is flipped from ZERO: outside the reference room the wall hides.
        UnityHost.PressKey(KeyCode.RightArrow);
        UnityHost.Run(1.6f);
        Assert.False(wallRenderer.enabled || wallCollider.enabled);
        Assert.False(sparks.activeSelf);
    }

    [Fact]
    public void J9_ObjectsBetweenCameraAndPlayerFadeOutAndBackIn()
    {
        LoadLevel(Level.AlternateReality);
        FadeComponent sign = null, lamp = null;
        UnityHost.Build(() =>
        {
            // A sign hanging over the player's way, seen in front of the player from the camera.
            var board = Scenes.Box("Sign", new Vector3(-7, 3.2f, -2), new Vector3(1, 2, 1), typeof(MeshRenderer), typeof(FadeComponent));
            board.layer = LayerMask.NameToLayer(Constants.ObjectsToHideLayerName);
            var bulb = Scenes.Make("Lamp", new Vector3(-7, 4.4f, -2), board.transform, typeof(MeshRenderer), typeof(FadeComponent));
            bulb.GetComponent<Renderer>().sharedMaterial = Scenes.PlainMaterial();
            sign = board.GetComponent<FadeComponent>();
            lamp = bulb.GetComponent<FadeComponent>();
            sign.fadeTime = lamp.fadeTime = 0.5f;
        });
        var faders = new[] { sign, lamp };

        ClickAt(new Vector3(-8.5f, 0, -3.5f));
        UnityHost.Run(0.7f);
        Assert.All(faders, f => Assert.Equal(FadeState.fadingOut, f.FadeState));
        Assert.All(faders, f => Assert.False(f.GetComponent<Renderer>().enabled));

        UnityHost.Run(1);
        Assert.All(faders, f => Assert.Equal(FadeState.fadingIn, f.FadeState));
        Assert.All(faders, f => Assert.True(f.GetComponent<Renderer>().enabled));
    }
}
