using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void PlayPauseResumeBackAndQuit()
    {
        Assert.Contains("'Play' is not interactable", Do("press Play"));
        Play();
        Assert.Equal(new[] { "Szene Terrain", "Szene 1" }, Engine.LoadedScenes);
        Do("key Escape\nwait 0.1");
        Assert.Contains("Szene Pause", Engine.LoadedScenes);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Do("press Resume\nwait 0.1");
        Assert.DoesNotContain("Szene Pause", Engine.LoadedScenes);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Do("key Escape\nwait 0.1\npress Back to Start\nwait 0.1");
        Assert.Equal(new[] { "Szene StartMenu", "Szene Terrain" }, Engine.LoadedScenes);
        Do("press Quit");
        Assert.True(Application.quitRequested);
        Assert.Empty(Engine.errors);
    }
}
