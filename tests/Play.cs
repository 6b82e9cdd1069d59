/*
 * Gives the game tests a shared base. The constructor resets the engine, seeds Random and zeroes
 * the statics that GameManager and GameplayManager carry between scenes, then registers the scenes
 * again. Menu and Level reach scenes through the same frames and commands as the host, and the
 * helpers query live objects. Tests run one at a time because they share these statics.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine and fresh game statics, with the example's two scenes.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        Engine.Reset();
        // A fixed seed makes random spawns repeat from run to run.
        UnityEngine.Random.InitState(7);
        GameplayManager.Score = GameplayManager.MaxScore = GameplayManager.hadTutorial = GameplayManager.stepTutorial = 0;
        (GameManager.MusicNow, GameManager.BassNow, GameManager.ColorComboNow) = (null, null, null);
        GameManager.LoadNow = GameManager.isLoading = false;
        GameManager.LoadSceneNumber = GameManager.MapLevel = GameManager.LevelComplete = GameManager.Crystal = 0;
        Scenes.Recording = false;
        // The recorded beats live in a static list, so they must be emptied between tests.
        Scenes.RecordedBeats.BeatTimes.Clear();
        Scenes.Register();
    }

    protected static MenuManager Menu()
    {
        Engine.Load(0);
        // Running one frame lets the new scene's objects run before MenuManager is searched for.
        Engine.Frame();
        return Find<MenuManager>();
    }

    /// <summary>Plays a level from the menu, with the tutorial done and the three songs open.</summary>
    protected static GameplayManager Level(int level)
    {
        PlayerPrefs.SetInt("Tutorial", 1);
        PlayerPrefs.SetInt("LevelComplete", 2);
        Menu();
        Host.Run("click Level" + level);
        return Find<GameplayManager>();
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    protected static string Text(string name) => Engine.Live<Text>().FirstOrDefault(t => t.name == name)?.text;
    /// <summary>
    /// Only activeSelf is checked, so a child under an inactive parent still counts as active.
    /// </summary>
    protected static Transform[] Active(Transform pool) => pool.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    /// <summary>
    /// First throws if every child in the pool is active.
    /// </summary>
    protected static GameObject Spare(Transform pool) => pool.Cast<Transform>().First(t => !t.gameObject.activeSelf).gameObject;
}
