// Does Unity's part: builds the Menu and GameScene scenes in code on the stand-in engine (stubs/),
// fills the scripts' public fields and wires the buttons as the Unity scenes would, then reads
// commands from standard input and prints the texts on screen. Art and sound are blank placeholders.
using System;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static bool quit;
    static GameObject robot, cube, bullet;
    static Sprite soundOn, soundOff;
    static Material[] skyboxes;

    public static void Main()
    {
        Register();
        Application.quitting += () => quit = true;
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Execute(line, Console.Out);
    }

    public static void Register()
    {
        soundOn = new Sprite { name = "SoundOn" };
        soundOff = new Sprite { name = "SoundOff" };
        skyboxes = new Material[5];
        for (int i = 0; i < 5; i++) skyboxes[i] = new Material(Shader.Find("Skybox/6 Sided")) { name = "Skybox" + (i + 1) };
        BuildPrefabs();
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("GameScene", BuildGame);
    }

    /// <summary>click NAME, hold NAME, release NAME, axis NAME VALUE, wait N (then the screen is printed).</summary>
    public static void Execute(string line, TextWriter screen)
    {
        string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length < 2) return;
        switch (p[0])
        {
            case "click":
                Button button = GameObject.Find(p[1])?.GetComponent<Button>();
                if (button != null) button.onClick.Invoke();
                else screen.WriteLine("no active button " + p[1]);
                break;
            case "hold":
            case "release":
                Input.SetButton(p[1], p[0] == "hold");
                break;
            case "axis":
                Input.SetAxis(p[1], float.Parse(p[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                for (int i = int.Parse(p[1]); i > 0 && !quit; i--) Engine.Frame();
                screen.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
                foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
                    if (!string.IsNullOrEmpty(text.text)) screen.WriteLine(text.name + ": " + text.text.Replace("\n", " "));
                GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
                if (selected) screen.WriteLine("selected: " + selected.name);
                break;
        }
    }

    static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        return g.AddComponent<T>();
    }

    static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);

    static Button MakeButton(string name, Action onClick, Transform parent = null)
    {
        var button = Make<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        button.onClick.AddListener(onClick);
        Make<TextMeshProUGUI>(name + "Text", button.transform).text = name;
        return button;
    }

    static void BuildPrefabs()
    {
        bullet = Engine.Prefab("Tama");
        bullet.transform.localScale = Vector3.one * 0.3f;
        bullet.AddComponent<Tama>().clip = Clip("hit");
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<SphereCollider>();

        robot = Engine.Prefab("Robot");
        robot.tag = "Player";
        var player = robot.AddComponent<Player>();
        player.tama = bullet;
        player.clip = Clip("shot");
        player.clipEnReCharge = Clip("recharge");
        player.clipRoboLogin = Clip("login");
        robot.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        robot.AddComponent<CapsuleCollider>();
        robot.AddComponent<AudioSource>();
        var gun = Engine.Prefab("Gun");
        gun.transform.SetParent(robot.transform, false);
        gun.transform.localPosition = new Vector3(0f, 0.5f, 0f);

        cube = Engine.Prefab("Cube");
        cube.tag = "Cube";
        cube.AddComponent<Cube>();
        cube.AddComponent<Rigidbody>().useGravity = false;
        cube.AddComponent<BoxCollider>();
        cube.AddComponent<MeshRenderer>();
        cube.AddComponent<AudioSource>();
        cube.AddComponent<ParticleSystem>();
    }

    static void BuildMenu()
    {
        var director = new GameObject("MenuDirector");
        var music = director.AddComponent<AudioSource>();
        music.clip = Clip("menu");
        music.loop = true;
        var menu = director.AddComponent<MenuDirector>();
        menu.cube = Make<MeshRenderer>("Cube").gameObject;
        menu.imgSoundPlay = soundOn;
        menu.imgSoundStop = soundOff;
        Make<EventSystem>("EventSystem");
        menu.PlayButton = MakeButton("Play", menu.OnStartBtnClick);
        menu.SoundBtn = MakeButton("Sound", menu.OnSoundBtnClick);
        MakeButton("Exit", menu.OnExitBtnClick);
    }

    static void BuildGame()
    {
        Make<Camera>("Main Camera").gameObject.tag = "MainCamera";
        Make<Camera>("SubCamera");
        Make<ParticleSystem>("PlayerParticle");
        Make<EventSystem>("EventSystem");

        var panel = Make<Panel>("Panel").gameObject;
        panel.transform.localScale = new Vector3(45f, 1f, 45f);
        panel.AddComponent<BoxCollider>();
        panel.AddComponent<MeshRenderer>();

        var owner = new GameObject("Directore");
        owner.AddComponent<AudioSource>();
        var d = owner.AddComponent<Directore>();
        d.player = robot;
        d.cube = cube;
        d.panel = panel;
        d.MsgBoxStage = Make<TextMeshProUGUI>("MsgBoxStage");
        d.MsgBoxTime = Make<TextMeshProUGUI>("MsgBoxTime");
        d.MsgBoxStatus1 = Make<TextMeshProUGUI>("MsgBoxStatus1");
        d.MsgBoxStatus2 = Make<TextMeshProUGUI>("MsgBoxStatus2");
        d.MsgBoxHighScore = Make<TextMeshProUGUI>("MsgBoxHighScore");
        d.MsgBoxScore = Make<TextMeshProUGUI>("MsgBoxScore");
        d.MsgBoxCount = Make<TextMeshProUGUI>("MsgBoxCount");
        d.MsgPlayerPos = Make<TextMeshProUGUI>("MsgPlayerPos");
        d.HPAverage = Make<TextMeshProUGUI>("HPAverage");
        d.ShotLV = Make<TextMeshProUGUI>("ShotLV");
        d.bgm = Clip("bgm");
        d.hpBar = Make<Image>("HPBar");
        d.hpBarX = Make<Image>("HPBarX");
        d.hpBarZ = Make<Image>("HPBarZ");
        d.skbox1 = skyboxes[0];
        d.skbox2 = skyboxes[1];
        d.skbox3 = skyboxes[2];
        d.skbox4 = skyboxes[3];
        d.skbox5 = skyboxes[4];
        d.RainParticle = Make<ParticleSystem>("RainParticle");
        d.SnowParticle = Make<ParticleSystem>("SnowParticle");
        d.StarParticle = Make<ParticleSystem>("StarParticle");
        d.HappyParticle = Make<ParticleSystem>("HappyParticle");
        d.MenuPanel = new GameObject("MenuPanel");
        MakeButton("Resume", d.CloseMenu, d.MenuPanel.transform);
        MakeButton("Restart", d.GameReStart, d.MenuPanel.transform);
        MakeButton("Menu", d.GameClose, d.MenuPanel.transform);

        var scope = new GameObject("Scope");
        scope.transform.position = new Vector3(0f, 4f, 0f);
        scope.transform.localScale = new Vector3(1f, 0.2f, 1f);
        scope.AddComponent<BoxCollider>();
        scope.AddComponent<MeshRenderer>();
        scope.AddComponent<AudioSource>();
        var s = scope.AddComponent<Scope>();
        s.MsgScopeInfo = Make<TextMeshProUGUI>("MsgScopeInfo");
        s.MsgSensorInfo = Make<TextMeshProUGUI>("MsgSensorInfo");
        s.MsgScopeOnInfo = Make<TextMeshPro>("MsgScopeOnInfo");
        s.clipCatch = Clip("catch");
        scope.AddComponent<ColliderVisualizer>();
    }
}
