/*
 * Boots the game from a fresh save directory and checks startup and the main menu. One test checks
 * the registered services, the save written to PlayerPrefs.json, the Menu scene, audio references
 * and every Config type; the other drives language choice, settings, credits and start. Parallel
 * runs are off because the tests share static state such as G.
 */
using System.IO;
using System.Linq;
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

        // Fourteen services are expected, each an IService, with GameState being the same instance
        // G exposes.
        Assert.Equal(14, G.Services.Count);
        Assert.All(G.Services, s => Assert.True(s != null && s is IService));
        Assert.Same(G.GameState, G.Services.Find(s => s is GameState));
        Assert.True(G.GameDataService.HasValidSave);
        Assert.Contains("game_save", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.All(typeof(R.Audio).GetFields(), f => Assert.NotNull(f.GetValue(null)));
        // ConfigLanguage is read by nothing, so it has no entry.
        var configs = typeof(CMS).Assembly.GetTypes().Where(t => t.Name.StartsWith("Config") && t.IsSubclassOf(typeof(EntityComponentDefinition)) && t != typeof(ConfigLanguage));
        // Each Config type is passed to the generic CMS.GetConfig by reflection, so a Config class
        // without an entry fails here.
        Assert.All(configs, t => Assert.NotNull(typeof(CMS).GetMethod("GetConfig").MakeGenericMethod(t).Invoke(null, null)));
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void MenuStartsTheGameOpensSettingsAndCreditsAndSwitchesLanguage()
    {
        Play.Boot();
        // Before a language is chosen the start label is the Russian text.
        Assert.Equal("Начать", Play.Text("Canvas/Group/Start/Visual/Text"));

        // A new save shows the language choice; English changes the menu's texts and closes the panel.
        Play.Click("Services/BasicUI(Clone)/Language/Body/en");
        Play.Seconds(1f);
        Assert.Equal("Start", Play.Text("Canvas/Group/Start/Visual/Text"));
        Assert.Null(GameObject.Find("Services/BasicUI(Clone)/Language"));

        Play.Click("Canvas/Group/Settings");
        Assert.NotNull(GameObject.Find("Services/BasicUI(Clone)/Settings"));
        Play.Click("Services/BasicUI(Clone)/Settings/Close");
        Play.Seconds(1f);
        Assert.Null(GameObject.Find("Services/BasicUI(Clone)/Settings"));

        Play.Click("Canvas/Group/Credits");
        Assert.Equal(G.LocSystem.Get("credits0"), Play.Text("Services/BasicUI(Clone)/Credits/Body/Line0/Text"));

        Play.Click("Canvas/Group/Start");
        // The wait is needed before the active scene reads Meta.
        Play.Seconds(1f);
        Assert.Equal("Meta", SceneManager.GetActiveScene().name);
        Assert.Empty(Play.Errors);
    }
}
