/*
 * Base class for the fight and menu tests. The static constructor registers the scene builders
 * once, and the instance constructor resets the shared static state that one test could leave
 * behind for the next, then captures console output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: cleared PlayerPrefs, then a scene loaded by the example's builders; the ads the bridge shows are read from its output.
public abstract class GameTest
{
    protected readonly StringWriter ads = new StringWriter();

    static GameTest() => Scenes.Register();

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Input.mouseHeld = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.quit = false;
        PlatformControl.gameFirstMain = false;
        Console.SetOut(ads);
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    protected static T Find<T>() where T : Component => Engine.live.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    protected static GameObject Named(string name) => Engine.live.Find(g => g.name == name);
    /// <summary>
    /// An inactive object reads as null, so tests can assert hidden labels that way.
    /// </summary>
    protected static string Text(string name) => Named(name).activeInHierarchy ? Named(name).GetComponent<Text>().text : null;
    protected static bool Showing(string name) => Named(name).activeInHierarchy;
    protected static int Pref(string key) => PlayerPrefs.GetInt(key);
    protected static enemy[] Enemies() => Engine.live.Select(g => g.GetComponent<enemy>()).Where(e => e != null).ToArray();

    /// <summary>
    /// Reads a string saved by DateTime.ToBinary; the span is negative once that moment has passed.
    /// </summary>
    protected static TimeSpan UntilNext(string key) => DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key, "0"))) - DateTime.Now;

    protected static void Click(Action button)
    {
        button();
        // One frame after the press lets the result show before the test looks.
        Engine.Frame();
    }
}
