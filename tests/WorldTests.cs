/*
 * Tests of the running world: scenery, enemies, bullets, lasers, meteors, environment recolouring,
 * the long-point line pool and the instancing stress scene. The first three load level 0 through
 * the inherited Play helpers, and the last three build small object graphs by hand. Each test then
 * steps frames or waits and asserts on what can be seen: positions, scales, active flags, colours
 * and textures.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Play
{
    [Fact]
    public void The_scenery_follows_the_music_the_ship_and_the_combo()
    {
        var gp = Level(0);
        gp.playercontrol.Health = 100;
        var cubes = Find<BeatCubeManager>();
        var cube = cubes.transform.GetChild(0);
        var crystal = Spare(gp.freeCrystal);
        crystal.SetActive(true);
        // Samples 60 frames of the first cube's height and the crystal's height, so the spread
        // checks below need both to actually move by more than 0.02 and 0.01.
        var heights = Enumerable.Range(0, 60).Select(_ =>
        {
            Engine.Frame();
            return (cube.localScale.y, crystal.transform.localScale.y);
        }).ToList();
        Assert.True(heights.Max(h => h.Item1) - heights.Min(h => h.Item1) > 0.02f);
        Assert.True(heights.Max(h => h.Item2) - heights.Min(h => h.Item2) > 0.01f);
        var ship = gp.player.transform.position;
        var lines = Find<LineController>();
        // The lines are expected to span the ship's x minus and plus 500 at height 2 and z of
        // minus and plus 6; with the ship at x 0 the down line starts at (-500, 2, -6).
        Assert.Equal(new Vector3(ship.x - 500, 2, -6), lines.downLine.GetPosition(0));
        Assert.Equal(new Vector3(ship.x + 500, 2, 6), lines.topLine.GetPosition(1));
        var planes = Find<PlaneManager>();
        // Plane children 0 and 1 must start with the first way and ground colours.
        Assert.Equal((Color)planes.LibraryColorWay[0], planes.transform.GetChild(0).GetComponent<MeshRenderer>().material.color);
        Assert.Equal((Color)planes.LibraryColorGround[0], planes.transform.GetChild(1).GetComponent<MeshRenderer>().material.color);
        var emissive = Find<EmissiveOscillator>().GetComponent<MeshRenderer>().material;
        // The emission colour is captured so that the check half a second later proves the glow is
        // animating.
        var glow = emissive.GetColor("_Emission");
        Host.Wait(0.5f);
        Assert.NotEqual(glow, emissive.GetColor("_Emission"));
        Host.Wait(9);
        // After the further nine seconds the first cube is expected at exactly x 500.
        Assert.Equal(500, cube.position.x);
        gp.playercontrol.Health = 0;
        Host.Wait(2);
        Assert.True(cubes.transform.Cast<Transform>().All(c => c.localScale.y <= 0.11f));
    }

    [Fact]
    public void Enemies_fly_die_and_come_back_alive_and_bullets_kill_then_hide()
    {
        var gp = Level(0);
        var ship = gp.player.transform;
        var enemy = Spare(gp.freeEnemy).GetComponent<EnemyController>();
        // The enemy starts 80 units ahead of the ship, 1 up and 4 to the side, facing it.
        enemy.transform.position = ship.position + new Vector3(80, 1, 4);
        enemy.transform.LookAt(ship.position);
        enemy.gameObject.SetActive(true);
        Host.Wait(0.5f);
        // Expected x is the ship's x plus 65, within 0.5.
        Assert.Equal(ship.position.x + 75 - 10, enemy.transform.position.x, 0.5);
        enemy.type.Health = 0;
        Engine.Frame();
        Assert.False(enemy.gameObject.activeSelf);
        // Reactivating a dead enemy must hold for a frame, so death is not reapplied at once.
        enemy.gameObject.SetActive(true);
        Engine.Frame();
        Assert.True(enemy.gameObject.activeSelf);
        // 101 units behind the ship is past the point where enemies are hidden.
        enemy.transform.position = ship.position - new Vector3(101, 0, 0);
        Engine.Frame();
        Assert.False(enemy.gameObject.activeSelf);

        var bullet = Find<BulletController>().transform;
        // Placed 9 units ahead of the bullet; two frames are allowed for the hit to deactivate it.
        enemy.transform.position = bullet.position + new Vector3(9, 0, 0);
        enemy.gameObject.SetActive(true);
        Engine.Frame();
        Engine.Frame();
        Assert.False(enemy.gameObject.activeSelf);
        // The hit is repeated with the enemy on layer 0 and closer, and deactivation is still
        // expected.
        enemy.gameObject.layer = 0;
        enemy.transform.position = bullet.position + new Vector3(5, 0, 0);
        enemy.gameObject.SetActive(true);
        Engine.Frame();
        Engine.Frame();
        Assert.False(enemy.gameObject.activeSelf);
        Host.Wait(2);
        Assert.False(bullet.gameObject.activeSelf);

        var laser = Spare(gp.freeLaser);
        // A laser uses the same 101-unit-behind position as the enemy and must hide within one
        // frame.
        laser.transform.position = ship.position - new Vector3(101, 0, 0);
        laser.SetActive(true);
        Engine.Frame();
        Assert.False(laser.activeSelf);
    }

    [Fact]
    public void A_meteor_lands_into_a_crystal_and_an_explosion_and_effects_hide_in_time()
    {
        Level(0);
        var meteor = Find<MeteorController>();
        // After six seconds the meteor's parent is hidden, and exactly one crystal and one
        // explosion must be active.
        Host.Wait(6);
        Assert.False(meteor.transform.parent.gameObject.activeSelf);
        var crystal = Active(meteor.freeCrystals).Single();
        var explosion = Active(meteor.freeExplose).Single();
        Assert.Equal((150, 4), (crystal.position.x, crystal.position.z));
        Assert.Equal(meteor.transform.position, explosion.position);
        Assert.True(explosion.GetComponent<ParticleSystem>().isPlaying);
        var wall = Spare(Engine.Live<Transform>().First(t => t.name == "WallBreaks"));
        wall.SetActive(true);
        // Both effects are still shown at 0.9 seconds and gone by 1.1, which bounds their lifetime
        // between the two.
        Host.Wait(0.9f);
        Assert.True(explosion.gameObject.activeSelf && wall.activeSelf);
        Host.Wait(0.2f);
        Assert.False(explosion.gameObject.activeSelf || wall.activeSelf);
    }

    [Fact]
    public void Environment_combos_recolour_planes_cubes_and_line_textures_and_hexagons_hide_when_passed()
    {
        var player = new GameObject("Ship").AddComponent<PlayerController>();
        player.Skins = new GameObject("Skins").transform;
        // With the ship at x 150, the line ends below become 150 minus 500 = -350 and 150 plus
        // 50000 = 50150.
        player.transform.position = new Vector3(150, 5, 0);
        var env = new GameObject("Environment").AddComponent<EnvironmentManager>();
        var textures = new[] { new Texture(), new Texture() };
        env.libraryCombo = textures.Select(t => new ComboColorEvironment { texColorOnly = t }).ToArray();
        var planes = new GameObject("Planes").AddComponent<PlaneManager>();
        planes.LibraryColorWay = new[] { new Color32(1, 2, 3, 255), new Color32(4, 5, 6, 255) };
        planes.LibraryColorGround = new[] { new Color32(7, 8, 9, 255), new Color32(10, 11, 12, 255) };
        var cubes = new GameObject("Cubes").AddComponent<BeatCubeManager>();
        // The cubes share the ground palette, so the colour check after ChangeColor(1) compares
        // against ground index 1.
        cubes.colorLibrary = planes.LibraryColorGround;
        cubes.playingSource = cubes.gameObject.AddComponent<AudioSource>();
        var cube = new GameObject("Cube").AddComponent<BeatScale>();
        (cube.beatManager, cube.player) = (cubes, player.transform);
        cube.transform.SetParent(cubes.transform);
        new GameObject("Mesh", typeof(MeshRenderer)).transform.SetParent(cube.transform);
        var lines = new GameObject("Lines").AddComponent<LineManager>();
        lines.zLine = 6;
        LineColor Line(string name)
        {
            var line = new GameObject(name, typeof(LineRenderer)).AddComponent<LineColor>();
            // Lines start inactive, and the first frame must still give them their positions.
            line.gameObject.SetActive(false);
            return line;
        }
        (lines.topLine, lines.downLine) = (Line("Top"), Line("Down"));
        var hexagon = new GameObject("Hexagon").AddComponent<Hexagon>();
        Engine.Frame();
        Assert.Equal(new Vector3(-350, 3, 6), lines.topLine.line.GetPosition(0));
        Assert.Equal(new Vector3(50150, 3, -6), lines.downLine.line.GetPosition(1));
        // The hexagon stays at the origin, behind the ship at x 150, so it counts as passed and is
        // hidden.
        Assert.False(hexagon.gameObject.activeSelf);

        // Index 1 must reach the plane input colours, the cube child material and both line
        // textures.
        env.ChangeColor(1);
        Assert.Equal((planes.LibraryColorWay[1], planes.LibraryColorGround[1]), (planes.InputColorWay, planes.InputColorGround));
        Assert.Equal((Color)cubes.colorLibrary[1], cube.ChildMar.GetColor("_Color"));
        Assert.Same(textures[1], lines.topLine.mar.GetTexture("_MainTex"));
        Assert.Same(textures[1], lines.downLine.mar.GetTexture("_MainTex"));
    }

    [Fact]
    public void Long_points_take_the_first_free_line_until_none_is_left()
    {
        var pool = new GameObject("LongPoints").AddComponent<LongPointManager>();
        // Two inactive LineRenderer children form the pool.
        for (int i = 0; i < 2; i++)
        {
            var line = new GameObject("Line" + i, typeof(LineRenderer));
            line.transform.SetParent(pool.transform);
            line.SetActive(false);
        }
        // One frame runs before spawning, so the pool can set itself up from its children.
        Engine.Frame();
        // The first spawn takes child 0, activates it and sets both endpoints. The second takes
        // child 1, and a third returns null because neither line is free.
        var first = pool.SpawnLongPoint(new Vector3(1, 0, 0), new Vector3(9, 0, 0));
        Assert.Same(pool.transform.GetChild(0).GetComponent<LineRenderer>(), first);
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal((new Vector3(1, 0, 0), new Vector3(9, 0, 0)), (first.GetPosition(0), first.GetPosition(1)));
        Assert.Same(pool.transform.GetChild(1).GetComponent<LineRenderer>(), pool.SpawnLongPoint(Vector3.zero, Vector3.one));
        Assert.Null(pool.SpawnLongPoint(Vector3.zero, Vector3.one));
    }

    [Fact]
    public void The_stress_scene_makes_each_copy_under_it_with_its_own_colour()
    {
        var mesh = new GameObject("Mesh", typeof(MeshRenderer)).transform;
        var nested = new GameObject("Nested").transform;
        new GameObject("Part", typeof(MeshRenderer)).transform.SetParent(nested);
        var stress = new GameObject("Stress").AddComponent<GPUInstancingTest>();
        (stress.prefab, stress.instances) = (mesh, 4);
        var stressNested = new GameObject("StressNested").AddComponent<GPUInstancingTest>();
        (stressNested.prefab, stressNested.instances) = (nested, 1);
        Engine.Frame();
        Assert.Equal(4, stress.transform.childCount);
        // Reads _Color from the renderer's property block rather than from its material.
        Color Colour(Transform t)
        {
            var block = new MaterialPropertyBlock();
            t.GetComponent<MeshRenderer>().GetPropertyBlock(block);
            return block.GetColor("_Color");
        }
        // Four copies must give four distinct colours.
        Assert.Equal(4, stress.transform.Cast<Transform>().Select(Colour).Distinct().Count());
        // The nested copy's grandchild renderer gets a non-default colour, so colouring reaches
        // renderers below each copy's root.
        Assert.NotEqual(default, Colour(stressNested.transform.GetChild(0).GetChild(0)));
    }
}
