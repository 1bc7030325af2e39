using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void BootstrapperJoinsServicesWritesANewSaveAndLoadsTheMenu()
    {
        var dir = Play.Boot();

        Assert.Equal(14, G.Services.Count);
        Assert.All(G.Services, s => Assert.True(s != null));
        Assert.Same(G.GameState, G.Services.Find(s => s is GameState));
        Assert.True(G.GameDataService.HasValidSave);
        Assert.Contains("game_save", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Empty(Play.Errors);
    }
}
