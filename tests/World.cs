using System.Reflection;
using UnityEngine;
using Xunit;

// The scenes live in one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Opens a scene through the example's set-up, as the game starts it, and runs its frames.</summary>
static class World
{
    public static GameControl Game => Scenes.game;
    public static PlayerControl Player => Scenes.player;

    public static void Open(int scene)
    {
        PlayerPrefs.DeleteAll();
        Platform.codes.Clear();
        Time.timeScale = 1;
        Application.hasQuit = false;
        Screen.SetResolution(1080, 2340, false);
        Host.setUp = Scenes.Build;
        Host.Open(scene);
    }

    /// <summary>A started round with no crowd and no new figures, so that only what a test places meets the player.</summary>
    public static void Begin()
    {
        Open(1);
        Scenes.born.enabled = false;
        foreach (GameObject walker in Scenes.born.walkLittleMans) walker.SetActive(false);
        Run(0.3f);
        Game.GameStar();
        Run(0.1f);
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < System.Math.Round(seconds * 30); i++) Host.Step(1 / 30f);
    }

    public static EnemyAI Rival(int i) => Game.enemys[i].GetComponent<EnemyAI>();

    /// <summary>A wandering figure, made as the game makes one.</summary>
    public static LittleMan Figure(Vector3 at)
    {
        GameObject figure = Object.Instantiate(Game.littleMan, at, Quaternion.identity);
        figure.SetActive(true);
        return figure.GetComponent<LittleMan>();
    }

    public static Color Html(string html)
    {
        ColorUtility.TryParseHtmlString(html, out Color color);
        return color;
    }

    public static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
