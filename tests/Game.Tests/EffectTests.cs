// Tests the camera image effects, wireframe meshes, material swapping and the editor gizmos.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class EffectTests : GameTest
{
    /// <summary>
    /// Reflection reaches private fields too, so a test can set the shader and tuning fields the
    /// inspector would fill. A field name that doesn't exist makes GetField return null, and the
    /// call throws.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Three triangles around vertex 0 (a fan the simple colouring can't give red, green and blue),
    // or only the first two (a quad it can).
    internal static Mesh Fan(bool full = true)
    {
        // The three triangles use every pair of the four vertices (01, 12, 20, 23, 30, 31), so
        // each vertex would need a colour of its own. The two-triangle quad never pairs vertices 1
        // and 3, so those two can share one.
        return new Mesh
        {
            vertices = new[] { new Vector3(0, 1, 0), new Vector3(1, 0, 0), new Vector3(-1, 0, 1), new Vector3(-1, 0, -1) },
            normals = Enumerable.Repeat(Vector3.up, 4).ToArray(),
            tangents = Enumerable.Repeat(new Vector4(1, 0, 0, 1), 4).ToArray(),
            uv = new Vector2[4],
            triangles = full ? new[] { 0, 1, 2, 0, 2, 3, 0, 3, 1 } : new[] { 0, 1, 2, 0, 2, 3 },
        };
    }

    // The wireframe keeps the triangles and gives each one's corners red, green and blue masses.
    internal static void AssertWireframe(Mesh original, Mesh wire, bool inColors)
    {
        // Corner positions are compared rather than indices, so the generator may split shared
        // vertices as long as each triangle keeps its corners in order.
        Assert.Equal(original.triangles.Select(i => original.vertices[i]), wire.triangles.Select(i => wire.vertices[i]));
        // The mass is taken from a colour's red, green and blue with alpha dropped, or from a
        // tangent's xyz with w dropped.
        var mass = inColors ? wire.colors.Select(c => (Vector3)(Vector4)c).ToArray() : wire.tangents.Select(t => (Vector3)t).ToArray();
        var rgb = new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };
        int[] triangles = wire.triangles;
        for (int i = 0; i < triangles.Length; i += 3)
        {
            var corners = new[] { mass[triangles[i]], mass[triangles[i + 1]], mass[triangles[i + 2]] };
            Assert.All(corners, corner => Assert.Contains(corner, rgb));
            // Together with the check above, a sum of exactly (1, 1, 1) forces one red, one green
            // and one blue corner; two reds and a blue, for example, sum to (2, 0, 1).
            Assert.Equal(Vector3.one, corners[0] + corners[1] + corners[2]);
        }
    }

    [Fact]
    public void J20_EffectsBlitTheCameraImageThroughTheirMaterials()
    {
        // The two arrays pair up by index. Each effect's shader is found by its type's name, so a
        // blit's shader name tells which effect made it.
        var types = new[] { typeof(ChromaticAberrationEffect), typeof(ColorEdgeDetectionEffect), typeof(ColorfulVignetteEffect), typeof(VignetteEffect), typeof(CinemaEffect), typeof(VertexColorEdgeDetectionEffect), typeof(ScreenFadeEffect) };
        var shaderFields = new[] { "chromaticAberrationShader", "shaderEffect", "effectShader", "vignetteShader", "cinemaShader", "shaderEdgeDetectionFromTexture", "screenFaderShader" };
        GameObject camera = null;
        UnityHost.Build(() =>
        {
            camera = Scenes.Make("Camera", Vector3.zero, null, types);
            for (int i = 0; i < types.Length; i++) Set(camera.GetComponent(types[i]), shaderFields[i], Shader.Find(types[i].Name));
            Set(camera.GetComponent<ChromaticAberrationEffect>(), "chromaticAberration", 0.3f);
            camera.GetComponent<ColorfulVignetteEffect>().radius = 2;
            Set(camera.GetComponent<VignetteEffect>(), "colorVignette", new Color(1, 0, 0, 0.2f));
            camera.GetComponent<VertexColorEdgeDetectionEffect>().edgeColor = Color.blue;
            camera.GetComponent<ColorEdgeDetectionEffect>().lineColor = Color.green;
            camera.GetComponent<ScreenFadeEffect>().fadeInInterpolation = AnimationCurve.Linear(0, 0, 1, 1);
            // The mobile fix is added after the seven effects and is not among the types the blits
            // are matched against.
            camera.AddComponent<AlternateLevelCameraMobileFix>().cinemaEffect = camera.GetComponent<CinemaEffect>();
        });
        // One frame runs Start and then the render pass, which calls each effect's OnRenderImage
        // in component order.
        UnityHost.Frame();
        // The host clears and refills this same list on every render, so the later checks see the
        // latest frame's blits.
        var blits = Graphics.blits;
        Assert.Equal(types.Select(t => t.Name), blits.Select(b => b.material.shader.name));
        // The effects form a chain: each effect's destination texture is the next one's source.
        for (int i = 1; i < blits.Count; i++) Assert.Same(blits[i - 1].destination, blits[i].source);
        Assert.Equal(0.3f, blits[0].material.GetFloat("_ChromaticAberration"));
        Assert.True(camera.GetComponent<Camera>().depthTextureMode.HasFlag(DepthTextureMode.DepthNormals));
        Assert.Equal(Color.green, blits[1].material.GetColor("_Color"));
        Assert.Equal(2f, blits[2].material.GetFloat("_VignetteRadius"));
        Assert.Equal(Color.red, blits[3].material.GetColor("_VignetteColor"));
        Assert.Equal(0.1f, blits[4].material.GetFloat("_BarHeight"));
        Assert.Equal(Color.blue, blits[5].material.GetColor("_Color"));
        Assert.NotNull(blits[5].material.GetTexture("_VertexColorsTex"));
        // _FadeProgress reads 1 after the first frame and between 0.4 and 0.6 half a second later.
        // By 1.1 s the effect has turned its own component off.
        var fadeMaterial = blits[6].material;
        Assert.Equal(1f, fadeMaterial.GetFloat("_FadeProgress"));

        UnityHost.Run(0.5f);
        Assert.InRange(fadeMaterial.GetFloat("_FadeProgress"), 0.4f, 0.6f);
        UnityHost.Run(0.6f);
        Assert.False(camera.GetComponent<ScreenFadeEffect>().enabled);
        // A disabled behaviour is not live, so the render pass skips it and six effects remain,
        // none of them using the fade material.
        Assert.Equal(6, blits.Count);
        Assert.DoesNotContain(blits, b => b.material == fadeMaterial);

        // The flag is set before the second camera is built, so its components wake with it
        // already true; the first camera's components woke while it was false.
        Application.isMobilePlatform = true;
        UnityHost.Build(() =>
        {
            var mobile = Scenes.Make("MobileCamera", Vector3.zero, null, typeof(CinemaEffect), typeof(AlternateLevelCameraMobileFix));
            Set(mobile.GetComponent<CinemaEffect>(), "cinemaShader", Shader.Find("CinemaEffect"));
            mobile.GetComponent<AlternateLevelCameraMobileFix>().cinemaEffect = mobile.GetComponent<CinemaEffect>();
        });
        UnityHost.Frame();
        // Both cameras carry a CinemaEffect, yet this frame may contain only one cinema blit.
        Assert.Single(blits, b => b.material.shader.name == "CinemaEffect");
        // Errors gathers exceptions thrown inside messages, so an empty list means none of the
        // effects threw.
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void J21_AdvancedWireframeIsMarkedAndGivesEveryTriangleRedGreenAndBlue()
    {
        Mesh mesh = Fan();
        var wire = new GameObject("Wire", typeof(MeshFilter));
        // Generate takes the mesh by reference. With WIRE_INSIDE.Color the masses are expected in
        // the vertex colours, so the check reads colours.
        wire.GetComponent<MeshFilter>().sharedMesh = WireframeGenerator.Generate(ref mesh, WIRE_INSIDE.Color);
        AssertWireframe(mesh, wire.GetComponent<MeshFilter>().sharedMesh, true);
        // inside starts as Tangent, so the call must overwrite it to report Color, where the
        // masses were written.
        var inside = WIRE_INSIDE.Tangent;
        Assert.True(WireframeGenerator.IsMeshWireframed(wire, ref inside));
        Assert.Equal(WIRE_INSIDE.Color, inside);

        // A triangle that repeats a corner can't take the whole mass; it is kept as it is.
        mesh.triangles = mesh.triangles.Concat(new[] { 1, 1, 2 }).ToArray();
        // The fan's nine indices plus the three of the added triangle give 12.
        Assert.Equal(12, WireframeGenerator.Generate(ref mesh, WIRE_INSIDE.Color).triangles.Length);
    }

    [Fact]
    public void J22_SelectingAnObjectSwapsItsMaterialBackAndForth()
    {
        var second = Scenes.PlainMaterial();
        SelectableObject selectable = null;
        UnityHost.Build(() =>
        {
            selectable = Scenes.Box("Lamp", Vector3.zero, Vector3.one, typeof(MeshRenderer), typeof(MaterialSwapper), typeof(SelectableObject)).GetComponent<SelectableObject>();
            selectable.GetComponent<MaterialSwapper>().secondMaterial = second;
            // The listener is stored as the inspector stores it, as a target and a method name, so
            // the swap runs through the event's persistent call and not through a code listener.
            selectable.onSelected.AddPersistentListener(selectable.GetComponent<MaterialSwapper>(), "SwapMaterial");
        });
        // A frame runs first, so the components have had Start before the selection.
        UnityHost.Frame();
        var renderer = selectable.GetComponent<Renderer>();
        var own = renderer.sharedMaterial;
        // The first selection swaps in the second material; the next swaps back to the renderer's
        // own.
        selectable.OnObjectSelected();
        Assert.Same(second, renderer.sharedMaterial);
        selectable.OnObjectSelected();
        Assert.Same(own, renderer.sharedMaterial);
    }

    [Fact]
    public void J23_GizmosShowRoomObjectsSpawnPointWallAnglesAndLights()
    {
        LoadLevel(Level.GasStation);
        UnityHost.Build(() =>
        {
            // Only the table has a MeshFilter, so only its gizmo is expected as a mesh.
            var table = Scenes.Make("Table", new Vector3(1, 0, 1), null, typeof(MeshFilter), typeof(MeshRenderer), typeof(RoomObjectGizmo));
            table.GetComponent<RoomObject>().room = RoomNames.GAS_STATION_DINER | RoomNames.GAS_STATION_WC;
            table.GetComponent<RoomObjectGizmo>().currentRoomsToDisplay = RoomNames.GAS_STATION_DINER;
            table.GetComponent<RoomObjectGizmo>().roomsColor = new Dictionary<RoomNames, Color> { { RoomNames.GAS_STATION_DINER, Color.green } };
            var marker = Scenes.Make("Marker", new Vector3(2, 0, 2), null, typeof(RoomObjectGizmo));
            // The chained assignment puts the marker in the WC room and displays that same room.
            marker.GetComponent<RoomObject>().room = marker.GetComponent<RoomObjectGizmo>().currentRoomsToDisplay = RoomNames.GAS_STATION_WC;
            var elsewhere = Scenes.Make("Elsewhere", new Vector3(3, 0, 3), null, typeof(RoomObjectGizmo));
            elsewhere.GetComponent<RoomObject>().room = RoomNames.GAS_STATION_OFFICE;
            elsewhere.GetComponent<RoomObjectGizmo>().currentRoomsToDisplay = RoomNames.GAS_STATION_DINER;
            Scenes.Make("Lamp", new Vector3(4, 2, 4), null, typeof(SixColorLighting.PointLight)).GetComponent<SixColorLighting.PointLight>().Range = 1;
        });
        // The spawn point moves after the build, so the gizmo pass sees its new place.
        Object.FindObjectOfType<PlayerInit>().transform.position = new Vector3(-11, 3, 0);
        UnityHost.DrawGizmos();
        var drawn = Gizmos.drawn;
        // The table lies in the displayed diner and takes its colour from roomsColor.
        Assert.Contains(("Mesh", Color.green, new Vector3(1, 0, 1)), drawn);
        // The marker's room has no entry in its colour table, and the marker is expected as a red
        // wire sphere.
        Assert.Contains(("WireSphere", Color.red, new Vector3(2, 0, 2)), drawn);
        // The office object's room is not the one displayed, so nothing is drawn at its position.
        Assert.DoesNotContain(drawn, d => d.position == new Vector3(3, 0, 3));
        // The spawn point, moved off the rooms' floors, and the player's place on the ground below it.
        Assert.Contains(("Sphere", Color.yellow, new Vector3(-11, 3, 0)), drawn);
        Assert.Contains(("Cube", Color.magenta, new Vector3(-11, 0, 0)), drawn);
        // The fading wall hides at ZERO (red) and NINETY (magenta).
        Assert.Contains(("Ray", Color.red, new Vector3(0, 1.25f, 3)), drawn);
        Assert.Contains(("Ray", Color.magenta, new Vector3(0, 1.25f, 3)), drawn);
        // The point light with range 1 is expected as a yellow sphere at its own position.
        Assert.Contains(("Sphere", Color.yellow, new Vector3(4, 2, 4)), drawn);
        Assert.Empty(UnityHost.Errors);
    }
}
