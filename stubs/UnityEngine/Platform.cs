// Plain stand-in for the phone's ad/billing platform, reached through Unity's Android bridge as
// AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").
// It records and prints each code the game sends, answers unpaid and never calls back: its messages
// into the game (getMessage, ResetHumanResult) are sent only by tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();

        public T Call<T>(string methodName, params object[] args)
        {
            Platform.codes.Add((int)args[0]);
            Console.WriteLine("platform: " + methodName + " " + args[0]);
            return (T)(object)Platform.Unpaid;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }

    public static class Platform
    {
        public const string Unpaid = "unpaid";
        /// <summary>Every code the game has sent, in order.</summary>
        public static readonly List<int> codes = new List<int>();
    }
}
