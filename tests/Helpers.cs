using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example as a user would, with PlayerPrefs in a file of the test's own.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + GetType().Name + ".txt"));
        System.IO.File.Delete(System.Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"));
        Host.Start();
    }
    protected static string Do(string commands) => string.Concat(commands.Split('\n').Select(Host.Do));
    protected static GameObject Find(string name) => Engine.All.FirstOrDefault(g => g.name == name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static string TextOf(string name) => Get<TMP_Text>(name).text;
    protected static void Play() => Do("wait 2.1\npress Play\nwait 0.1");
    /// <summary>For tests about something else than the bears' bites: the player outlasts them.</summary>
    protected static void Tough() => Get<PlayerHealth>("Player").IncreaseMaxHealth(1000000);
}
