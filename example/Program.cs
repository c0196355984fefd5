// The start: plays Unity's part (scenes, buttons, keys, pointer, screen) and takes commands on stdin, one a line.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        // An optional first argument names the platform, such as Android; Enum.Parse throws on an
        // unknown name.
        if (args.Length > 0) Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
        // LoadScene only queues the name, and the Frame call then builds the scene and runs Start,
        // so the first Print already shows it.
        SceneManager.LoadScene("main");
        Engine.Frame();
        Print();
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            switch (w[0])
            {
                case "click":
                    // Looks up a public, parameterless instance method with exactly this name on
                    // the Scenes.buttons object, then runs one frame after calling it.
                    MethodInfo button = Scenes.buttons.GetType().GetMethod(w[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
                    if (button == null) { Console.WriteLine("no button " + w[1]); continue; }
                    button.Invoke(Scenes.buttons, null);
                    Engine.Frame();
                    break;
                case "key":
                    // The key counts as pressed for one frame only, since Frame clears keysDown
                    // after OnGUI.
                    Input.keysDown.Add(Enum.Parse<KeyCode>(w[1]));
                    Engine.Frame();
                    break;
                case "drag":
                    // No frame runs here, so the pointer stays held through later waits until
                    // release, and playerControl pushes toward it in each physics step.
                    Input.mouseHeld = true;
                    Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                    break;
                case "release":
                    Input.mouseHeld = false;
                    break;
                case "wait":
                    // Runs round(S / 0.02) frames, so wait 1 gives 50 frames.
                    Engine.Run(Number(w[1]));
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("commands: click NAME | key Insert|Delete|Escape | drag X Y | release | wait S | quit");
                    continue;
            }
            Print();
        }
    }

    /// <summary>
    /// The invariant culture makes 1.5 parse the same under any locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Print()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name + (Time.timeScale == 0 ? " (paused)" : "") + " ==");
        GameObject cameraObj = GameObject.FindGameObjectWithTag("camera");
        // Pixel coordinates are added only when an active object is tagged camera; with that
        // camera at the origin, a point at (2, 1, 0) maps to 672, 376.
        string At(GameObject g) => "at " + g.transform.position + (cameraObj ? " pixel " + cameraObj.GetComponent<Camera>().WorldToScreenPoint(g.transform.position) : "");
        foreach (GameObject g in Engine.live)
        {
            if (!g.activeInHierarchy) continue;
            if (g.GetComponent<Text>()) Console.WriteLine(g.name + ": " + g.GetComponent<Text>().text);
            if (g.GetComponent<playerControl>()) Console.WriteLine("player HP " + g.GetComponent<playerControl>().HP + " " + At(g));
            else if (g.tag == "Player") Console.WriteLine("player " + At(g));
            if (g.GetComponent<enemy>()) Console.WriteLine(g.name + " HP " + g.GetComponent<enemy>().HP + " " + At(g));
        }
        foreach (GameObject p in Scenes.panels)
            if (p.activeInHierarchy) Console.WriteLine("panel: " + p.name);
        // Shows only the latest frame's draws, since drawn is cleared before each OnGUI pass.
        foreach (var d in GUI.drawn) Console.WriteLine("HP bar " + d.texture.name + " " + d.rect);
    }
}
