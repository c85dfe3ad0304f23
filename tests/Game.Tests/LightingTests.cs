// Tests the six-colour lighting (its lights, light areas, the player's light scaling) and the shader values that follow the player or a transform.
using UnityEngine;
using Xunit;
using SixColorLighting;
using Lighting = SixColorLighting.SixColorLighting;

public class LightingTests : GameTest
{
    /// <summary>
    /// Builds a root object with a PointLight at the position and sets its range.
    /// </summary>
    static PointLight Point(Vector3 position, float range)
    {
        var light = Scenes.Make("PointLight", position, null, typeof(PointLight)).GetComponent<PointLight>();
        light.Range = range;
        return light;
    }

    [Fact]
    public void J17_LightsReachTheMaterialAndLightAreasLendTheirLightToThePlayer()
    {
        LoadLevel(Level.AlternateReality);
        var player = ThePlayer.gameObject;
        // A new material with the lighting shader is assigned as sharedMaterial. The component
        // then writes into this exact instance, which the asserts read.
        var material = new Material(Shader.Find("Custom/SixColorLighting/SixColorLighting"));
        Lighting lighting = null;
        PointLight areaLight = null;
        UnityHost.Build(() =>
        {
            player.GetComponent<Renderer>().sharedMaterial = material;
            lighting = player.AddComponent<Lighting>();
            lighting.spotLight = Scenes.Make("Spot", new Vector3(-5, 4, 0), null, typeof(SpotLight)).GetComponent<SpotLight>();
            lighting.spotLight.LightColor = Color.red;
            // After the 0.5 light scale below, (1, 0.5, 0, 0) becomes (0.5, 0.25, 0, 0) in the
            // material.
            lighting.spotLight.LightIntensities = new Vector4(1, 0.5f, 0, 0);
            lighting.pointLight0 = Point(new Vector3(-6, 1, 0), 2);
            // Scaled by 0.5, this becomes (0.4, 0.2, 0.1, 0).
            lighting.pointLight0.LightIntensities = new Vector4(0.8f, 0.4f, 0.2f, 0);
            lighting.pointLight1 = Point(new Vector3(-4, 1, 0), 3);
            lighting.directionalLight = Scenes.Make("Sun", Vector3.zero, null, typeof(DirectionalLight)).GetComponent<DirectionalLight>();
            lighting.directionalLight.LightColor = Color.blue;
            lighting.directionalLight.transform.rotation = Quaternion.Euler(60, 30, 0);
            lighting.shadowProjector = Scenes.Make("Shadow", new Vector3(-5, 10, 0), null, typeof(ShadowProjector)).GetComponent<ShadowProjector>();
            // The area's point light sits at (-8, 1, 3) with range 1. It is the light the player
            // should get inside the area.
            areaLight = Point(new Vector3(-8, 1, 3), 1);
            // The LightArea is a child of its light with a 1×2×1 box centred there, spanning x
            // -8.5..-7.5, y 0..2 and z 2.5..3.5.
            Scenes.Make("Area", new Vector3(-8, 1, 3), areaLight.transform, typeof(LightArea)).GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
            // The separate modifier's 0.5 scale is what halves the intensities written by the
            // lighting.
            Scenes.Make("Dimmer", Vector3.zero, null, typeof(PlayerCustomLightModifier)).GetComponent<PlayerCustomLightModifier>().lightScale = 0.5f;
        });
        UnityHost.Frame();

        Assert.Equal(Color.red, material.GetColor("_SpotLightColor"));
        Assert.Equal(lighting.pointLight0.transform.worldToLocalMatrix, material.GetMatrix("_PointLightMatrixC0"));
        Assert.Equal(lighting.pointLight1.transform.worldToLocalMatrix, material.GetMatrix("_PointLightMatrixC1"));
        Assert.Equal(Color.blue, material.GetColor("_DirectionalLightColor"));
        // Unity's Vector3 == allows tiny float differences, so forward vectors compare equal after
        // the shader round trip.
        Assert.True(lighting.directionalLight.transform.forward == (Vector3)material.GetVector("_DirectionalLightForward"));
        Assert.Equal(lighting.shadowProjector.data.MappingMatrix, material.GetMatrix("_ShadowMapMat"));
        Assert.NotNull(material.GetTexture("_ShadowMapTexture"));
        // The shadow texture is the projector camera's own render target, the same instance rather
        // than a copy.
        Assert.Same(lighting.shadowProjector.GetComponent<Camera>().targetTexture, material.GetTexture("_ShadowMapTexture"));
        // With all four light slots filled, every matching shader keyword is on.
        foreach (var keyword in new[] { "SC_SPOT_LIGHT", "SC_POINT_LIGHT", "SC_DIRECTIONAL_LIGHT", "SC_RECEIVESHADOWS" })
            Assert.True(material.IsKeywordEnabled(keyword), keyword);
        // The player's light modifier halves the intensities after the lighting has written them.
        Assert.True(new Vector4(0.4f, 0.2f, 0.1f, 0) == material.GetVector("_PointLightIntensities"));
        Assert.True(new Vector4(0.5f, 0.25f, 0, 0) == material.GetVector("_SpotLightIntensities"));

        // Clearing the spot slot turns its keyword off on the next frame.
        lighting.spotLight = null;
        UnityHost.Frame();
        Assert.False(material.IsKeywordEnabled("SC_SPOT_LIGHT"));

        // (-8, 0, 3) is inside the area's box. There, pointLight0 becomes the area's light and its
        // matrix reaches the material.
        player.transform.position = new Vector3(-8, 0, 3);
        UnityHost.Frame();
        Assert.Same(areaLight, lighting.pointLight0);
        Assert.Equal(areaLight.transform.worldToLocalMatrix, material.GetMatrix("_PointLightMatrixC0"));
        Assert.True(material.IsKeywordEnabled("SC_POINT_LIGHT"));
        // Back at spawn, outside any area, the point light is dropped. Both usePointLight and the
        // keyword go off, even though point lights were set at the start.
        player.transform.position = new Vector3(-5, 0, 0);
        UnityHost.Frame();
        Assert.False(lighting.usePointLight);
        Assert.False(material.IsKeywordEnabled("SC_POINT_LIGHT"));
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void J19_ShaderValuesFollowThePlayerAndTheSun()
    {
        LoadLevel(Level.AlternateReality);
        Material floor = Scenes.PlainMaterial(), sky = Scenes.PlainMaterial(), skybox = Scenes.PlainMaterial();
        Transform sun = null, skySun = null;
        UnityHost.Build(() =>
        {
            var colorFloor = Scenes.Make("ColorFloor", Vector3.zero, null, typeof(ColorFloorManager)).GetComponent<ColorFloorManager>();
            colorFloor.material = floor;
            // Diameter and colour are copied into the floor material on the first frame.
            colorFloor.diameter = 3;
            colorFloor.color = Color.green;
            Scenes.Make("Wires", Vector3.zero, null, typeof(WireFollowerManager)).GetComponent<WireFollowerManager>().diameter = 2;
            // A trigger box at (-8, 1, 3) of size 1×2×1 raises the global wire diameter from 2 to
            // 6 while the player is inside.
            Scenes.Trigger("WideWires", new Vector3(-8, 1, 3), new Vector3(1, 2, 1), typeof(WireFollowerDiameterChanger)).GetComponent<WireFollowerDiameterChanger>().newDiameter = 6;
            sun = Scenes.Make("Sun", Vector3.zero, null, typeof(SunDirection)).transform;
            sun.GetComponent<SunDirection>().sky = sky;
            skySun = Scenes.Make("SkySun", Vector3.zero, null, typeof(ProceduralSkySunDirection)).transform;
            skySun.GetComponent<ProceduralSkySunDirection>().skyboxMaterial = skybox;
        });
        UnityHost.Frame();
        Assert.Equal(3f, floor.GetFloat("_MixinColorDiameter"));
        Assert.Equal(Color.green, floor.GetColor("_MixinColor"));
        // The sky-sun component installs its material as the scene skybox.
        Assert.Same(skybox, RenderSettings.skybox);

        var player = ThePlayer.transform;
        player.position = new Vector3(-8, 0, 3);
        sun.rotation = Quaternion.Euler(30, 60, 0);
        skySun.rotation = Quaternion.Euler(-20, 90, 0);
        UnityHost.Frame();
        // The floor centre and the global wire centre both follow the player's position each
        // frame.
        Assert.True(player.position == (Vector3)floor.GetVector("_MixinColorCenter"));
        Assert.True(player.position == (Vector3)Shader.GetGlobalVector("_WIRE_TargetObjectCenter"));
        Assert.Equal(6f, Shader.GetGlobalFloat("_WIRE_TargetObjectDiameter"));
        // The sky receives the sun's forward vector as it is, while the skybox receives it
        // negated.
        Assert.True(sun.forward == (Vector3)sky.GetVector("_SunDirection"));
        Assert.True(-skySun.forward == (Vector3)skybox.GetVector("_sunDir"));

        // Leaving the trigger returns the wire diameter to its manager's 2.
        player.position = new Vector3(-5, 0, 0);
        UnityHost.Frame();
        Assert.True(player.position == (Vector3)Shader.GetGlobalVector("_WIRE_TargetObjectCenter"));
        Assert.Equal(2f, Shader.GetGlobalFloat("_WIRE_TargetObjectDiameter"));
        Assert.Empty(UnityHost.Errors);
    }
}
