using System.Linq;
using UnityEngine;
using Xunit;

// The scenes live in one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Opens a scene through the example's set-up, as the game starts it, and runs its frames.</summary>
static class World
{
    public static void Open(int scene)
    {
        PlayerPrefs.DeleteAll();
        Platform.codes.Clear();
        Time.timeScale = 1;
        Screen.SetResolution(1080, 2340, false);
        Host.setUp = Scenes.Build;
        Host.Open(scene);
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < System.Math.Round(seconds * 30); i++) Host.Step(1 / 30f);
    }
}
