using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scenes as the host does, with fresh saved data, and reads the console.
/// </summary>
public abstract class GameTest : IDisposable {
  private readonly StringWriter log = new StringWriter ();
  private readonly TextWriter console = Console.Out;

  protected GameTest () { Console.SetOut (log); }
  public void Dispose () { Console.SetOut (console); }

  protected string Log { get { return log.ToString (); } }
  protected static GameManager Game { get { return GameManager.instance; } }

  // setup runs once the scene is built, before its first step (and so before any Start).
  protected static void Load (int scene, Action setup = null) {
    PlayerPrefs.DeleteAll ();
    GameManager.COUNT = 0;
    Pipe.MOVE_SPEED = 0.5f;
    UnityEngine.Random.InitState (1);
    Program.Register ();
    SceneManager.LoadScene (scene);
    if (setup != null) setup ();
    EngineLoop.Step ();
  }

  protected static void Click (string name) { Assert.True (Program.Click (name), name + " is not shown"); }
  protected static bool Shown (string name) { return GameObject.Find (name) != null; }
  protected static string Text (string name) { return GameObject.Find (name).GetComponent<Text> ().text; }

  protected static void StepUntil (Func<bool> done, int most) {
    for (int i = 0; i < most && !done (); i++) EngineLoop.Step ();
    Assert.True (done ());
  }

  // Every brick ring's gap lies out of the unsteered ball's way, so it crashes into the first one.
  protected static void Crash (int gems = 0) {
    Click ("Play");
    Game.Ruby = gems;
    StepUntil (() => Game.gameoverPanel.activeSelf, 200);
  }
}
