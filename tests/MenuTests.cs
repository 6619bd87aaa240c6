/*
 * Steps through the start and pause menus with host commands and checks, after each step, the
 * loaded scenes in order, the time scale, the cursor state and the HUD's alpha.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void PlayPauseResumeBackAndQuit()
    {
        // At time zero the host's reply to pressing Play reports it as not interactable; the Play
        // helper waits 2.1 seconds before pressing it.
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

    [Fact]
    public void EscapeTogglesAndBackToStartRestoresTime()
    {
        Play();
        Do("key Escape\nwalk 0 1 1");
        // While paused, a one-second forward walk must leave the player at its start z of -5, to
        // three decimal places, with the HUD hidden by alpha 0.
        Assert.Equal(-5f, Find("Player").transform.position.z, 3);
        Assert.Equal(0f, Get<CanvasGroup>("HUD").alpha);
        Do("key Escape\nwait 0.1");
        Assert.Equal(new[] { "Szene Terrain", "Szene 1" }, Engine.LoadedScenes);
        Assert.Equal(1f, Get<CanvasGroup>("HUD").alpha);
        Do("key Escape\nwait 0.1\npress Back to Start");
        // Leaving the pause menu for the start menu must put timeScale back to 1; with 0,
        // deltaTime would stay 0 in the next game.
        Assert.Equal(1f, Time.timeScale);
        Play();
        Assert.Equal(new[] { "Szene Terrain", "Szene 1" }, Engine.LoadedScenes);
    }
}
