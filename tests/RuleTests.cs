/*
 * Checks the per-stage tables and branches behind the jobs: for all 20 stages the cube count,
 * skybox and particles, the bullets per frame by stage, the gauge kept on an early release,
 * scoring and pausing limited to play, the floor's shrink pattern, and how the capsule shape is
 * turned. Scenes are driven through Game's static helpers, as in the job tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules and branches that the jobs rest on and the job tests don't reach.</summary>
public class RuleTests
{
    [Fact]
    public void EachStageHasItsCubesSkyboxAndParticles()
    {
        // Counts step every two stages: stage 5 reads index (5 - 1) / 2 = 2, so 200 cubes;
        // skyboxes repeat every five stages.
        int[] cubes = { 100, 150, 200, 250, 300, 400, 700, 900, 1100, 1500 };
        for (int stage = 1; stage <= 20; stage++)
        {
            Load("GameScene", stage);
            var d = Find<Directore>();
            Assert.Equal("Hit: 0/" + cubes[(stage - 1) / 2], Text("MsgBoxCount"));
            var skyboxes = new[] { d.skbox1, d.skbox2, d.skbox3, d.skbox4, d.skbox5 };
            Assert.Same(skyboxes[(stage - 1) % 5], RenderSettings.skybox);
            int round = (stage - 1) % 10;
            // Within each ten-stage round, even rounds from 2 play stars and odd rounds from 3
            // snow: stage 13 is round 2, stars; stages 1 and 2 have neither.
            Assert.Equal(round >= 2 && round % 2 == 0, d.StarParticle.isPlaying);
            Assert.Equal(round >= 3 && round % 2 == 1, d.SnowParticle.isPlaying);
        }
    }

    [Fact]
    public void ShotLevelFollowsTheStage()
    {
        Load("GameScene");
        Run("hold Jump");
        // Each frame with fire held adds as many bullets as the shot level, and StageID is changed
        // mid-scene: 2 at stage 1 up to 9 at stage 16.
        foreach (var (stage, bullets) in new[] { (1, 2), (3, 3), (6, 5), (10, 7), (16, 9) })
        {
            Directore.StageID = stage;
            int before = Object.FindObjectsOfType<Tama>().Length;
            Frames(1);
            Assert.Equal(bullets, Object.FindObjectsOfType<Tama>().Length - before);
            Assert.Equal(bullets, Player.ShotLV);
        }
    }

    [Fact]
    public void ReleasingBeforeSixtyPercentKeepsTheGauge()
    {
        Load("GameScene");
        Run("hold Jump");
        // 250 frames bring the gauge to 0.5; released below 60 percent it stays there, unlike the
        // reset to 0 from full in J07.
        Frames(250);
        Run("release Jump");
        Frames(2);
        Assert.Equal(0.5f, Player.shotAverage, 3);
    }

    [Fact]
    public void BulletScoresOnlyWhilePlaying()
    {
        Load("GameScene");
        // Out of play, a bullet on a cube neither scores, vanishes nor destroys it.
        Directore.gameStatus = Directore.GameStatus.Wait;
        var cube = Cubes[0];
        cube.transform.position = new Vector3(8f, 10f, 0f);
        Object.Instantiate(Find<Player>().tama, cube.transform.position, Quaternion.identity);
        Frames(2);
        Assert.Equal(0, Directore.Score);
        Assert.Single(Object.FindObjectsOfType<Tama>());
        Assert.True(cube);
    }

    [Fact]
    public void PauseOpensOnlyWhilePlaying()
    {
        Load("GameScene");
        // Cancel is ignored after game over: no menu panel, time scale left at 1.
        Directore.gameStatus = Directore.GameStatus.GameOver;
        Run("hold Cancel");
        Frames(1);
        Assert.Equal(Directore.GameStatus.GameOver, Directore.gameStatus);
        Assert.Null(GameObject.Find("MenuPanel"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FloorPatternFollowsTheStage()
    {
        // Below 45 on an axis marks shrinking: stage 3 shrinks x, 5 shrinks z, 7 both.
        foreach (var (stage, shrinksX, shrinksZ) in new[] { (3, true, false), (5, false, true), (7, true, true) })
        {
            Load("GameScene", stage);
            Frames(10);
            Vector3 size = Find<Panel>().transform.localScale;
            Assert.Equal(shrinksX, size.x < 45f);
            Assert.Equal(shrinksZ, size.z < 45f);
        }

        // Stages 9 and 10: the minimum on one axis sends both growing.
        Load("GameScene", 9);
        var floor = Find<Panel>().transform;
        floor.localScale = new Vector3(19.9f, 1f, 30f);
        Frames(10);
        // From 19.9 on x, ten frames grow both axes by 1: x to 20.9, z from 30 to 31.
        Assert.Equal(20.9f, floor.localScale.x, 0.001f);
        Assert.Equal(31f, floor.localScale.z, 0.001f);
    }

    [Fact]
    public void CapsuleShapeLiesAlongItsDirection()
    {
        Vector3[] axes = { new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f), new Vector3(0f, 0f, 1f) };
        for (int direction = 0; direction < 3; direction++)
        {
            var capsule = new GameObject("Capsule").AddComponent<CapsuleCollider>();
            capsule.direction = direction;
            capsule.height = 4f;
            // The collider's own object is turned, so the shape must follow its local axes.
            capsule.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            capsule.gameObject.AddComponent<ColliderVisualizer>();
            Transform shape = capsule.transform.GetChild(0);
            // The shape's local up must lie along the chosen axis in world space, so their dot
            // product is ±1.
            Vector3 along = shape.rotation * new Vector3(0f, 1f, 0f);
            Vector3 axis = capsule.transform.rotation * axes[direction];
            Assert.Equal(1f, System.Math.Abs(along.x * axis.x + along.y * axis.y + along.z * axis.z), 4);
            // Height 4 is expected as a y scale of 2 for every direction; the turn comes from the
            // rotation, not the scale.
            Assert.Equal(new Vector3(1f, 2f, 1f), shape.localScale);
        }
    }
}
