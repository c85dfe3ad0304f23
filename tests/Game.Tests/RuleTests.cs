// Tests the game's rules: room sets, angles, time interpolation, fading, wireframe modes and the six-colour lighting's keywords and static mode.
using UnityEngine;
using Xunit;
using Lighting = SixColorLighting.SixColorLighting;

public class RuleTests : GameTest
{
    /// <summary>
    /// A unit box whose RoomObject carries the given room flags, returned as its renderer so tests
    /// can check visibility.
    /// </summary>
    static Renderer RoomBox(RoomNames rooms)
    {
        var box = Scenes.Box("Object", Vector3.zero, Vector3.one, typeof(MeshRenderer), typeof(RoomObject));
        box.GetComponent<RoomObject>().room = rooms;
        return box.GetComponent<Renderer>();
    }

    [Fact]
    public void ObjectsInSeveralRoomsShowInEachOfThemOnly()
    {
        RoomManager manager = null;
        Renderer both = null, dinerOnly = null;
        UnityHost.Build(() =>
        {
            manager = Scenes.Make("RoomManager", Vector3.zero, null, typeof(RoomManager)).GetComponent<RoomManager>();
            // The office start room matches neither box, so both start hidden.
            manager.startRoom = RoomNames.GAS_STATION_OFFICE;
            both = RoomBox(RoomNames.GAS_STATION_DINER | RoomNames.GAS_STATION_WC);
            dinerOnly = RoomBox(RoomNames.GAS_STATION_DINER);
        });
        UnityHost.Frame();
        Assert.False(both.enabled || dinerOnly.enabled);
        // An object shows when its flags include the entered room: the diner-and-WC box shows in
        // the WC, while the diner-only box does not.
        manager.PlayerEnterRoom(RoomNames.GAS_STATION_WC);
        Assert.True(both.enabled);
        Assert.False(dinerOnly.enabled);
        manager.PlayerEnterRoom(RoomNames.GAS_STATION_DINER);
        Assert.True(both.enabled && dinerOnly.enabled);
        manager.PlayerEnterRoom(RoomNames.GAS_STATION_OFFICE);
        Assert.False(both.enabled || dinerOnly.enabled);
    }

    [Fact]
    public void AngleRangesWrapThroughZeroAndAnglesClampToOneTurn()
    {
        // With from greater than to, the range wraps through 0, so 350..10 contains 5 and 355 but
        // not 180.
        Assert.True(MathUtils.IsAngleBetween(5, 350, 10));
        Assert.True(MathUtils.IsAngleBetween(355, 350, 10));
        Assert.False(MathUtils.IsAngleBetween(180, 350, 10));
        // Both ends of the range count, so 90 is inside 0..90 and 91 is not.
        Assert.True(MathUtils.IsAngleBetween(90, 0, 90));
        Assert.False(MathUtils.IsAngleBetween(91, 0, 90));
        // Results fall in [0, 360): -30 + 360 = 330 and 370 - 360 = 10.
        Assert.Equal(330f, MathUtils.AngleClamp(-30));
        Assert.Equal(10f, MathUtils.AngleClamp(370));
        Assert.Equal(90f, MathUtils.AngleClamp(90));
    }

    [Fact]
    public void TimeInterpolatorStartsAtZeroAndRunsPastOne()
    {
        var interpolator = new TimeInterpolator(1);
        UnityHost.Frame(0.5f);
        // Each Step returns the current value before advancing it by 0.5 over the 1 s duration, so
        // the values run 0, 0.5, 1, 1.5 with no clamp at 1.
        Assert.Equal(new[] { 0f, 0.5f, 1f, 1.5f }, new[] { interpolator.Step(), interpolator.Step(), interpolator.Step(), interpolator.Step() });
        interpolator.Reset();
        Assert.Equal(0f, interpolator.Step());
    }

    [Fact]
    public void FadeOutHidesFadeInInterruptsItAndDestroyRestoresTheAlpha()
    {
        var material = Scenes.PlainMaterial();
        // 0.8 is the resting alpha that the component must restore when it is destroyed.
        material.SetFloat("_Alpha", 0.8f);
        FadeComponent fade = null;
        UnityHost.Build(() =>
        {
            fade = Scenes.Make("Crate", Vector3.zero, null, typeof(MeshRenderer), typeof(FadeComponent)).GetComponent<FadeComponent>();
            fade.GetComponent<Renderer>().sharedMaterial = material;
            fade.fadeTime = 0.5f;
        });
        var renderer = fade.GetComponent<Renderer>();
        int completed = 0;
        fade.OnCompletedEvent += () => completed++;

        // Fading in a hidden renderer neither shows it nor fires completion, even after the full
        // 0.5 s.
        renderer.enabled = false;
        fade.FadeIn();
        UnityHost.Run(0.6f);
        Assert.False(renderer.enabled);
        Assert.Equal(0, completed);

        fade.FadeOut();
        UnityHost.Run(0.2f);
        // At 0.2 of the 0.5 s fade-out, alpha is somewhere between the ends.
        Assert.InRange(material.GetFloat("_Alpha"), 0.01f, 0.79f);
        fade.FadeIn();
        // FadeIn interrupts the fade-out and re-enables the renderer at once; it then climbs back
        // to about 0.8 and completes once.
        Assert.True(renderer.enabled);
        UnityHost.Run(0.6f);
        Assert.True(renderer.enabled);
        Assert.InRange(material.GetFloat("_Alpha"), 0.75f, 0.8f);
        Assert.Equal(1, completed);

        fade.FadeOut();
        UnityHost.Run(0.6f);
        Assert.Equal(0f, material.GetFloat("_Alpha"), 3);
        // A full fade-out ends at alpha 0 with the renderer disabled and fires a second
        // completion.
        Assert.False(renderer.enabled);
        Assert.Equal(2, completed);

        Object.DestroyImmediate(fade);
        Assert.Equal(0.8f, material.GetFloat("_Alpha"));
    }

    [Theory]
    [InlineData(GENERATE.Original, WIRE_INSIDE.Color)]
    [InlineData(GENERATE.Original, WIRE_INSIDE.Tangent)]
    [InlineData(GENERATE.Advanced, WIRE_INSIDE.Tangent)]
    [InlineData(GENERATE.Optimized, WIRE_INSIDE.Color)]
    [InlineData(GENERATE.Optimized, WIRE_INSIDE.Tangent)]
    [InlineData(GENERATE.Full, WIRE_INSIDE.Tangent)]
    public void WireframeModesGiveEveryTriangleTheWholeMass(GENERATE mode, WIRE_INSIDE inside)
    {
        // The simple colouring can't handle the fan, so the original mode gets the quad.
        Mesh mesh = EffectTests.Fan(mode != GENERATE.Original);
        // Masses in colours and the full mode take a mesh without tangents, as many are.
        if (inside == WIRE_INSIDE.Color || mode == GENERATE.Full) mesh.tangents = new Vector4[0];
        // Generate takes the mesh by ref, so the mesh passed to AssertWireframe is the one
        // Generate left behind.
        Mesh wire = WireframeGenerator.Generate(ref mesh, mode, inside);
        EffectTests.AssertWireframe(mesh, wire, inside == WIRE_INSIDE.Color || mode == GENERATE.Full);
        // found is seeded with Color, and the only Advanced case uses Tangent, so that check can
        // only pass if IsMeshWireframed writes found.
        var found = WIRE_INSIDE.Color;
        // Only Advanced output is recognised as wireframed.
        Assert.Equal(mode == GENERATE.Advanced, WireframeGenerator.IsMeshWireframed(wire, ref found));
        if (mode == GENERATE.Advanced) Assert.Equal(inside, found);
    }

    static Material Lit(out Lighting lighting)
    {
        var material = new Material(Shader.Find("Custom/SixColorLighting/SixColorLighting"));
        // The out parameter cannot be captured by the lambda, so a local carries the component out
        // of the build callback.
        Lighting made = null;
        UnityHost.Build(() =>
        {
            made = Scenes.Make("Lit", Vector3.zero, null, typeof(MeshRenderer), typeof(Lighting)).GetComponent<Lighting>();
            made.GetComponent<Renderer>().sharedMaterial = material;
        });
        lighting = made;
        return material;
    }

    static void AssertKeywords(Material material, string on, string off)
    {
        // Each assertion passes the keyword as its message, so a failure names it.
        Assert.True(material.IsKeywordEnabled(on), on);
        Assert.False(material.IsKeywordEnabled(off), off);
    }

    [Fact]
    public void SixColorKeywordPairsHaveExactlyOneOnAndCustomLightmappingWins()
    {
        var material = Lit(out var lighting);
        // Unity lightmapping is turned on while custom lightmapping is still on, and the custom
        // SC_LIGHTMAPPING keyword wins.
        lighting.useUnityLightmapping = true;
        UnityHost.Frame();
        AssertKeywords(material, "SC_SYMETRIC_COLORS_ON", "SC_SYMETRIC_COLORS_OFF");
        AssertKeywords(material, "SC_LIGHTMAPPING", "SC_UNITY_LIGHTMAPPING");
        // Turning off three lights switches the symmetric-colours pair to OFF; turning off custom
        // lightmapping lets the Unity keyword through.
        lighting.useThreeLights = false;
        lighting.useCustomLightmapping = false;
        UnityHost.Frame();
        AssertKeywords(material, "SC_SYMETRIC_COLORS_OFF", "SC_SYMETRIC_COLORS_ON");
        AssertKeywords(material, "SC_UNITY_LIGHTMAPPING", "SC_LIGHTMAPPING");
    }

    [Fact]
    public void StaticSixColorLightingIsWrittenOnlyBySetup()
    {
        var material = Lit(out var lighting);
        lighting.isStaticLighting = true;
        lighting.ambientLight = Color.red;
        // In static mode the first frame writes the ambient colour once; later edits are ignored
        // until Setup is called.
        UnityHost.Frame();
        Assert.Equal(Color.red, material.GetColor("_Ambient_Light"));
        lighting.ambientLight = Color.blue;
        UnityHost.Run(0.1f);
        Assert.Equal(Color.red, material.GetColor("_Ambient_Light"));
        lighting.Setup();
        Assert.Equal(Color.blue, material.GetColor("_Ambient_Light"));
    }
}
