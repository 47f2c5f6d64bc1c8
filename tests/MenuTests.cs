/*
 * Drives the main menu scene with simulated clicks and frames. It checks that the buttons switch
 * the active panel, request a quit or load scene 1, and that the menu camera's zoom sweeps across
 * its whole range. It also checks that the background music moves on to the next song and outlives
 * a menu reload, and that the end screens lead back to the menu.
 */
using Example;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ButtonsSwitchPanelsLoadTheGameAndQuit()
    {
        Play.Start(0);
        var menu = Play.Find<MainMenu>();
        Play.Click("640,360");
        Assert.True(menu.TutorialPanel.activeSelf);
        Assert.False(menu.MainPanel.activeSelf || menu.CreditsPanel.activeSelf);
        // The same point is the back button on the tutorial and credits panels, and it becomes
        // quit when the main panel shows.
        Play.Click("640,200");
        Assert.True(menu.MainPanel.activeSelf);
        Assert.False(menu.TutorialPanel.activeSelf);

        Play.Click("640,280");
        Assert.True(menu.CreditsPanel.activeSelf);
        Assert.False(menu.MainPanel.activeSelf || menu.TutorialPanel.activeSelf);
        Play.Click("640,200");
        Assert.True(menu.MainPanel.activeSelf);

        Play.Click("640,200");
        Assert.True(Host.QuitRequested);

        // Quitting only sets a flag, so the scene is started again to test the play button.
        Play.Start(0);
        Play.Click("640,440");
        Assert.Contains("Scene 1 loaded", Play.Output);
        Assert.Null(Play.Find<MainMenu>());
    }

    [Fact]
    public void MenuCameraSweepsBetweenTheZoomRangeEnds()
    {
        Play.Start(0);
        var camera = Camera.main;
        // These start values lie outside the expected 5 to 10 range, so the first sample replaces
        // both.
        float least = 100, most = 0;
        // 700 frames give the sweep time to reach both ends.
        for (int i = 0; i < 700; i++)
        {
            Runner.Run("");
            least = System.Math.Min(least, camera.orthographicSize);
            most = System.Math.Max(most, camera.orthographicSize);
        }
        Assert.InRange(least, 5f, 5.1f);
        Assert.InRange(most, 9.9f, 10f);
    }

    [Fact]
    public void MusicStartsWithTheFirstSongMovesOnAndSurvivesASecondMenu()
    {
        Play.Start(0);
        var music = Play.Find<BGMManager>();
        var source = music.GetComponent<AudioSource>();
        Assert.Same(music.Songs[0], source.clip);
        Assert.True(source.isPlaying);

        Runner.Run("*1500");
        Assert.False(source.isPlaying);
        while (!source.isPlaying && Time.time < 200) Runner.Run("");
        Assert.InRange(Time.time, 50f, 141f);
        Assert.Same(music.Songs[1], source.clip);

        // Loading the game and then the menu again must leave the first manager as the only one,
        // still playing.
        Play.Click("640,440");
        Host.LoadScene(0);
        Runner.Run("");
        Runner.Run("");
        Assert.Single(Object.FindObjectsOfType<BGMManager>());
        Assert.Same(music, Play.Find<BGMManager>());
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void EndScreensReturnToTheMenu()
    {
        foreach (var scene in new[] { 2, 3 })
        {
            Play.Start(scene);
            Play.Click("640,310");
            Assert.NotNull(Play.Find<MainMenu>());
        }
    }
}
