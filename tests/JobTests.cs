/*
 * End-to-end checks of the game's jobs: each test loads a scene with Game's static Load, most
 * drive it with Run commands (click, hold, release, axis), then step a number of Frames and assert
 * on objects, components, static Directore and Player state and UI texts. Game state such as
 * Directore.StageID, Score and gameStatus, and the PlayerPrefs saved in PlayerPrefs.txt, is static
 * and outlives a scene. Some values are set before Load (PlayerPrefs in J05 and J13) and others
 * after it (J03, J12).
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>One test for each job in shared/jobs.md.</summary>
public class JobTests
{
    /// <summary>
    /// Both helpers look the object up again on every use, so after a second Load in the same test
    /// they read the new scene's objects.
    /// </summary>
    static AudioSource MenuMusic => Find<MenuDirector>().GetComponent<AudioSource>();
    static string SoundSprite => GameObject.Find("Sound").GetComponent<Image>().sprite.name;

    [Fact]
    public void J01_MenuOpens()
    {
        Load("Menu");
        var cube = GameObject.Find("Cube").transform;
        // The colour must already differ from the default white right after Load; the cube's turn
        // needs one frame.
        Assert.NotEqual(Color.white, cube.GetComponent<Renderer>().material.color);
        Quaternion before = cube.rotation;
        Frames(1);
        Assert.NotEqual(before, cube.rotation);
        Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
        Assert.True(MenuMusic.isPlaying);
        Assert.Equal("SoundOn", SoundSprite);

        Load("Menu", sound: false);
        Assert.False(MenuMusic.isPlaying);
        Assert.Equal("SoundOff", SoundSprite);
    }

    [Fact]
    public void J02_SoundToggle()
    {
        Load("Menu");
        // From the default sound-on load, one click turns Common.IsSoundPlay off, stops the menu
        // music and swaps the sprite.
        Run("click Sound");
        Assert.False(Common.IsSoundPlay);
        Assert.False(MenuMusic.isPlaying);
        Assert.Equal("SoundOff", SoundSprite);

        // The off setting carries into the game scene: the robot's audio source is disabled and
        // the director's music does not play.
        Run("click Play");
        Frames(3);
        Assert.False(Robot.GetComponent<AudioSource>().enabled);
        Assert.False(Find<Directore>().GetComponent<AudioSource>().isPlaying);

        Load("Menu", sound: false);
        Run("click Sound");
        Assert.True(Common.IsSoundPlay);
        Assert.True(MenuMusic.isPlaying);
        Assert.Equal("SoundOn", SoundSprite);
    }

    [Fact]
    public void J03_Start()
    {
        Load("Menu");
        // Stale values are set first to show that Play resets them to stage 1 and score 0.
        Directore.StageID = 7;
        Directore.Score = 30;
        Run("click Play");
        Frames(2);
        Assert.Equal("GameScene", Scene);
        Assert.Equal(1, Directore.StageID);
        Assert.Equal("Score: 0", Text("MsgBoxScore"));
        Assert.Equal("Stage: 1", Text("MsgBoxStage"));
    }

    [Fact]
    public void J04_Exit()
    {
        Load("Menu");
        // Application.quitting is static, so the handler is removed right after the click rather
        // than staying subscribed for later tests.
        bool quit = false;
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Run("click Exit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void J05_StageSetUp()
    {
        // Set before Load, as the High Score text is checked with no frame run.
        PlayerPrefs.SetInt("SCORE", 77);
        Load("GameScene", stage: 3);
        var d = Find<Directore>();
        // No frame runs below, so the whole stage 3 setup happens during Load: camera, third
        // skybox, star particles, robot at (-16, y, -16) facing 45 degrees, 60 second limit, 150
        // cubes and music.
        Assert.Equal(new Vector3(-45f, 17f, -45f), Camera.main.transform.position);
        Assert.Same(d.skbox3, RenderSettings.skybox);
        Assert.True(d.StarParticle.isPlaying);
        Assert.NotEqual(Color.white, d.panel.GetComponent<Renderer>().material.color);
        Vector3 pos = Robot.transform.position;
        Assert.Equal((-16f, -16f), (pos.x, pos.z));
        Assert.InRange(pos.y, 0f, 4f);
        Assert.Equal(45f, Robot.transform.rotation.eulerAngles.y, 3);
        Assert.Equal("Time Limit: 60.0", Text("MsgBoxTime"));
        Assert.Equal("Stage: 3", Text("MsgBoxStage"));
        Assert.Equal("Hit: 0/150", Text("MsgBoxCount"));
        Assert.True(d.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("High Score: 77", Text("MsgBoxHighScore"));
    }

    [Fact]
    public void J06_Movement()
    {
        Load("GameScene");
        Frames(40);
        // Ten frames of full Horizontal move the robot 5 units along (1, 0, -1): 5·√0.5 ≈ 3.54, so
        // x ≈ -12.46 and z ≈ -19.54, shown to one decimal.
        Run("axis Horizontal 1");
        Frames(10);
        Run("axis Horizontal 0");
        Frames(1);
        Vector3 pos = Robot.transform.position;
        Assert.Equal(-16f + 5f * System.MathF.Sqrt(0.5f), pos.x, 2);
        Assert.Equal(-16f - 5f * System.MathF.Sqrt(0.5f), pos.z, 2);
        Assert.Equal("MOVE: -12.5  -19.5", Text("MsgPlayerPos"));
        // The expected Z bar width is the 19.54 distance along z over 22.5, about 0.87.
        Assert.Equal(19.54f / 22.5f, Find<Directore>().hpBarZ.rectTransform.localScale.x, 2);
        Assert.Equal(pos.y + 0.5f, GameObject.Find("SubCamera").transform.position.y, 3);
    }

    [Fact]
    public void J07_Firing()
    {
        Load("GameScene");
        var bar = Find<Directore>().hpBar;
        Run("hold Jump");
        Frames(1);
        float gunY = Find<Player>().transform.GetChild(0).position.y;
        // The gun is the robot's first child; each first-frame bullet must start within one unit
        // above its height.
        foreach (var shot in Object.FindObjectsOfType<Tama>()) Assert.InRange(shot.transform.position.y, gunY, gunY + 1f);
        Frames(9);
        // Two bullets a frame at shot level 2; by these numbers the gauge rises about 0.002 a
        // frame: 0.02 shows 98, 0.7 at frame 350 gives yellow, and it is full by 500.
        Assert.Equal(20, Object.FindObjectsOfType<Tama>().Length);
        Assert.Equal("98", Text("HPAverage"));
        Assert.Equal("Shot LV:2", Text("ShotLV"));
        Assert.Equal((Color)new Color32(90, 255, 60, 150), bar.color);
        Frames(340);
        Assert.Equal((Color)new Color32(255, 255, 60, 150), bar.color);
        Frames(200);
        Assert.Equal(1f, Player.shotAverage);
        Assert.Equal("0", Text("HPAverage"));
        Assert.Equal(0f, bar.rectTransform.localScale.x);
        Assert.Equal((Color)new Color32(255, 0, 0, 150), bar.color);
        // Releasing fire from a full gauge resets it to 0 and the text to 100.
        Run("release Jump");
        Frames(2);
        Assert.Equal(0f, Player.shotAverage);
        Assert.Equal("100", Text("HPAverage"));
    }

    [Fact]
    public void J08_Hits()
    {
        Load("GameScene");
        var cube = Cubes[0];
        // The bullet spawned on the cube scores next frame and is removed at once; the cube
        // remains 14 frames after the spawn and is gone by 16.
        cube.transform.position = new Vector3(8f, 10f, 0f);
        Object.Instantiate(Find<Player>().tama, cube.transform.position, Quaternion.identity);
        Frames(1);
        Assert.Equal("Score: 1", Text("MsgBoxScore"));
        Assert.True(cube.GetComponent<AudioSource>().isPlaying);
        Assert.True(cube.GetComponent<ParticleSystem>().isPlaying);
        Assert.Empty(Object.FindObjectsOfType<Tama>());
        Frames(13);
        Assert.True(cube);
        Frames(2);
        Assert.False(cube);
        Frames(1);
        Assert.Equal("Hit: 1/100", Text("MsgBoxCount"));
    }

    [Fact]
    public void J09_Cubes()
    {
        Load("GameScene", stage: 2);
        var cube = Cubes[0].transform;
        Vector3 before = cube.position;
        Frames(1);
        // On stage 2 cubes travel 0.24 a frame along x with z fixed; stage 1, checked at the end,
        // moves them along z.
        Assert.Equal(0.24f, System.Math.Abs(cube.position.x - before.x), 3);
        Assert.Equal(before.z, cube.position.z, 0.01f);

        // At x 30 a cube is sent back to x 10, 15, 20 or 25 and lifted from y 10 to 11; the + 0.24
        // undoes that frame's move.
        cube.position = new Vector3(30f, 10f, 0f);
        Frames(1);
        Assert.Contains(new[] { 10f, 15f, 20f, 25f }, with => System.Math.Abs(cube.position.x + 0.24f - with) < 0.01f);
        Assert.Equal(11f, cube.position.y, 0.01f);

        // Reaching y 39.5 kills the cube, turns on its gravity and takes 10 from a score of 0;
        // falling to -21 counts it lost, not hit.
        cube.position = new Vector3(30f, 39.5f, 0f);
        Frames(1);
        Assert.True(cube.GetComponent<Cube>().isDeath);
        Assert.True(cube.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(-10, Directore.Score);

        cube.position = new Vector3(30f, -21f, 0f);
        Frames(2);
        Assert.Equal(1, Directore.CubeLostCount);
        Assert.Equal("Hit: 0/100", Text("MsgBoxCount"));

        Load("GameScene", stage: 1);
        cube = Cubes[0].transform;
        before = cube.position;
        Frames(1);
        Assert.Equal(0.24f, System.Math.Abs(cube.position.z - before.z), 3);
        Assert.Equal(before.x, cube.position.x, 0.01f);
    }

    [Fact]
    public void J10_Floor()
    {
        Load("GameScene", stage: 1);
        Frames(20);
        Assert.Equal(new Vector3(45.1f, 1f, 45f), Find<Panel>().transform.localScale);

        // Stage 3 shrinks x by 0.1 a frame; below 20 it grows by the same step, so 19.9 reaches
        // 20.9 in ten frames.
        Load("GameScene", stage: 3);
        var floor = Find<Panel>().transform;
        float x = floor.localScale.x;
        Frames(10);
        Assert.Equal(x - 1f, floor.localScale.x, 3);
        floor.localScale = new Vector3(19.9f, 1f, 45f);
        Frames(10);
        Assert.Equal(20.9f, floor.localScale.x, 3);
    }

    [Fact]
    public void J11_Scope()
    {
        Load("GameScene");
        var scope = Find<Scope>().transform;
        // With every cube aside, the scope sits over the robot at y 4; a cube straight above at y
        // 9 draws it to 10.5 and sets the fire and catch texts and sound, which clear within 16
        // frames.
        Robot.transform.position = new Vector3(2f, 2f, 0f);
        foreach (var c in Cubes) c.transform.position = new Vector3(5f, 3f, 0f);
        Frames(1);
        Vector3 robot = Robot.transform.position;
        Assert.Equal(new Vector3(2f, 4f, robot.z), scope.position);

        Cubes[0].transform.position = new Vector3(2f, 9f, robot.z);
        Frames(2);
        Assert.Equal(10.5f, scope.position.y, 3);
        Assert.Equal("< FIRE >", Text("MsgScopeInfo"));
        Assert.Equal("< FIRE >", Text("MsgScopeOnInfo"));
        Assert.Equal("Catch", Text("MsgSensorInfo"));
        Assert.True(scope.GetComponent<AudioSource>().isPlaying);
        Frames(16);
        Assert.Equal("", Text("MsgScopeInfo"));
        Assert.Equal("", Text("MsgSensorInfo"));
    }

    [Fact]
    public void J12_Timer()
    {
        Load("GameScene");
        Assert.Equal("Time Limit: 60.0", Text("MsgBoxTime"));
        // Setting gameTime skips the countdown: 5.5 shows the whole seconds, 5; at 0.01 one frame
        // blanks the status and within ten frames the floor sits at y -1.
        Directore.gameTime = 5.5f;
        Frames(1);
        Assert.Equal("5", Text("MsgBoxStatus1"));
        Directore.gameTime = 0.01f;
        Frames(1);
        Assert.Equal("", Text("MsgBoxStatus1"));
        Frames(10);
        Assert.Equal(-1f, Find<Panel>().transform.position.y, 3);
    }

    [Fact]
    public void J13_ScoreAndHighScore()
    {
        // Beating 10 with 12 updates the label and PlayerPrefs.txt in the same frame, and the next
        // Load reads 12 back; the label reads "HighScore:" during play, "High Score:" after setup.
        PlayerPrefs.SetInt("SCORE", 10);
        Load("GameScene");
        Assert.Equal("High Score: 10", Text("MsgBoxHighScore"));
        Directore.Score = 12;
        Frames(1);
        Assert.Equal("Score: 12", Text("MsgBoxScore"));
        Assert.Equal("HighScore: 12", Text("MsgBoxHighScore"));
        Assert.Contains("SCORE=12", File.ReadAllLines("PlayerPrefs.txt"));
        Load("GameScene");
        Assert.Equal("High Score: 12", Text("MsgBoxHighScore"));
    }

    [Fact]
    public void J14_StageClear()
    {
        Load("GameScene", stage: 1, score: 5);
        // Clearing stage 1 at score 5 adds the 599 bonus within five frames (604), lowers the
        // music, and about 340 frames later stage 2 starts with the score kept.
        foreach (var c in Cubes) Object.Destroy(c);
        Frames(2);
        Assert.Equal("Stage Clear!", Text("MsgBoxStatus1"));
        Assert.Equal("Time Bonus +599", Text("MsgBoxStatus2"));
        Frames(5);
        Assert.Equal(604, Directore.Score);
        Assert.True(Find<Directore>().GetComponent<AudioSource>().volume < 1f);
        Frames(340);
        Assert.Equal(2, Directore.StageID);
        Frames(3);
        Assert.Equal("Stage: 2", Text("MsgBoxStage"));
        Assert.Equal("Score: 604", Text("MsgBoxScore"));
    }

    [Fact]
    public void J15_GameClear()
    {
        Load("GameScene", stage: 20);
        foreach (var c in Cubes) Object.Destroy(c);
        Frames(2);
        Assert.Equal("Game Clear !!!\nScore: " + Directore.Score, Text("MsgBoxStatus1"));
        Assert.True(Find<Directore>().HappyParticle.isPlaying);
        Frames(505);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void J16_GameOver()
    {
        Load("GameScene");
        Frames(10);
        // Sending the robot to x 40 ends the game within 40 frames, frees its rigidbody, removes
        // the scope, and the menu follows within 500.
        Robot.transform.position = new Vector3(40f, 2f, 0f);
        Frames(40);
        Assert.Equal(Directore.GameStatus.GameOver, Directore.gameStatus);
        Assert.Equal("Game Over", Text("MsgBoxStatus1"));
        Assert.Equal(RigidbodyConstraints.None, Robot.GetComponent<Rigidbody>().constraints);
        Assert.Null(GameObject.Find("Scope"));
        Frames(500);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void J17_PauseMenu()
    {
        Load("GameScene", stage: 2, score: 9);
        var music = Find<Directore>().GetComponent<AudioSource>();
        // Holding Cancel pauses with time scale 0 and music stopped; the next frame selects
        // Resume.
        Run("hold Cancel");
        Frames(1);
        Assert.Equal(Directore.GameStatus.Pause, Directore.gameStatus);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(music.isPlaying);
        Assert.Equal((0f, 0f), (Robot.transform.position.x, Robot.transform.position.z));
        Frames(1);
        Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);
        Run("release Cancel");
        Run("hold Cancel");
        Frames(1);
        Assert.Equal(Directore.GameStatus.paly, Directore.gameStatus);
        Assert.True(music.isPlaying);
        Run("release Cancel");

        // Each pause button puts the time scale back to 1; Menu, the last, keeps stage 2 and score
        // 9, unlike Play in J03.
        foreach (var button in new[] { "Resume", "Restart", "Menu" })
        {
            Run("hold Cancel");
            Frames(1);
            Run("release Cancel");
            Run("click " + button);
            Frames(3);
            Assert.Equal(1f, Time.timeScale);
        }
        Assert.Equal("Menu", Scene);
        Assert.Equal(2, Directore.StageID);
        Assert.Equal(9, Directore.Score);
    }

    [Fact]
    public void J18_ColliderVisualizer()
    {
        Load("GameScene");
        var box = Find<Scope>().GetComponent<BoxCollider>();
        var shape = box.transform.GetChild(0).gameObject;
        // The scope's shape has no collider of its own, a translucent green Sprites/Default
        // material, and follows the box's size and center a frame after a change.
        Assert.Null(shape.GetComponent<Collider>());
        Assert.Equal("Sprites/Default", shape.GetComponent<Renderer>().material.shader.name);
        Assert.Equal(new Color(0.3f, 0.8f, 0.3f, 0.3f), shape.GetComponent<Renderer>().material.color);
        box.size = new Vector3(0.9f, 2f, 0.9f);
        Frames(1);
        Assert.Equal(box.size, shape.transform.localScale);
        Assert.Equal(box.center, shape.transform.localPosition);

        // A collider that no primitive shows, such as a mesh collider, gets no shape and stops
        // none of the others.
        var other = new GameObject("Other");
        other.AddComponent<OtherCollider>();
        var child = new GameObject("Child").AddComponent<SphereCollider>();
        child.transform.SetParent(other.transform, false);
        other.AddComponent<ColliderVisualizer>();
        Renderer drawn = Assert.Single(other.transform.GetComponentsInChildren<Renderer>());
        Assert.Equal(child.transform, drawn.transform.parent);
    }

    /// <summary>
    /// A bare Collider subclass, the kind expected above to get no shape.
    /// </summary>
    class OtherCollider : Collider { }
}
