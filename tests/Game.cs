using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts keep static state across scenes, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scenes on the stand-in's frame loop, as the program does.</summary>
static class Game
{
    /// <summary>
    /// The language runs this once, before any member of Game is first used.
    /// </summary>
    static Game() => Program.Register();

    public static void Load(string scene, int stage = 1, int score = 0, bool sound = true)
    {
        // Clearing axes and buttons keeps input held by an earlier test from leaking into this
        // one.
        Input.SetAxis("Horizontal", 0f);
        Input.SetAxis("Vertical", 0f);
        Input.SetButton("Jump", false);
        Input.SetButton("Cancel", false);
        Directore.StageID = stage;
        Directore.Score = score;
        Common.IsSoundPlay = sound;
        Time.timeScale = 1f;
        SceneManager.LoadScene(scene);
        Frames(3);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    public static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Any output the command writes is discarded.
    /// </summary>
    public static void Run(string command) => Program.Execute(command, TextWriter.Null);

    public static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

    /// <summary>
    /// First throws InvalidOperationException when no object of type T exists.
    /// </summary>
    public static T Find<T>() where T : Component => Object.FindObjectsOfType<T>().First();

    public static GameObject Robot => GameObject.FindGameObjectWithTag("Player");

    public static GameObject[] Cubes => GameObject.FindGameObjectsWithTag("Cube");
}
