using System;
using System.IO;
using System.Linq;
using PSV;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the start's own scene and commands, with a fresh save file.</summary>
public class StartTest
{
    public StartTest()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "bears-test-" + Guid.NewGuid() + ".txt");
        PlayerPrefs.Reload();
        C_GameData.m_BearIdea = 0;
        C_Start.f_Load(Scenes.GameScene);
    }

    [Fact]
    public void NewGameShowsFirstBearOfEraZeroAndIdeasRise()
    {
        Assert.Equal(1.7f, Time.timeScale);
        var bear = Assert.Single(C_GameData.Instance.ml_Bear);
        Assert.Equal(0, bear.m_data.m_BearType);
        Assert.Equal(0, C_EpohaCwitch.Instance.m_CurentSceneCount);
        decimal before = C_GameData.m_BearIdea;

        C_Start.f_Command("wait 3");

        Assert.True(C_GameData.m_BearIdea >= before + 5);
        Assert.Contains("bear kind 0 era 0 at", C_Start.f_Print());
    }
}
