/*
 * End-to-end tests that play the game through the Play helper, going from the meta menu into a
 * core run and back, and reading results from the shared G.GameState. Each test boots a fresh
 * game, steers the ray by placing the simulated mouse over world positions, and advances simulated
 * time. It then checks scene names, cat counts, souls, lore state and end-panel UI. The radius
 * test runs two separate games, one without and one with the upgrade bought.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// Run data counts kills per entity id, so this base-cat id is the key used to read the kill
    /// counts below.
    /// </summary>
    const string Kitten = "CMS/Catmans/CatmanBase";

    /// <summary>
    /// Queries the scene on every call, so destroyed cats drop out. With FindObjectsSortMode.None
    /// the order is unspecified, so index 0 is just some cat.
    /// </summary>
    static Catman[] Cats() => Object.FindObjectsByType<Catman>(FindObjectsSortMode.None);

    [Fact]
    public void RunPlacesCatsTheRayKillsOneAndTheLossCarriesSoulsAndMovesTheLoreOn()
    {
        Play.Meta();
        Play.Click("UI/Play");
        Play.Seconds(1f);
        Assert.Equal("Core", SceneManager.GetActiveScene().name);
        Assert.Equal(4, Cats().Length);
        // Every placed cat must lie within 0.01 of the navmesh, which shows placement only used
        // walkable positions.
        Assert.All(Cats(), c => Assert.True(NavMesh.SamplePosition(c.transform.position, out _, 0.01f, NavMesh.AllAreas)));

        Play.Seconds(4f);
        var victim = Cats()[0];
        // Unity's overloaded == makes a destroyed Catman compare equal to null. The loop therefore
        // ends when the victim dies, or after 50 steps of 0.1 s (5 s).
        for (int i = 0; i < 50 && victim != null; i++) { Play.Mouse(victim.transform.position); Play.Seconds(0.1f); }
        Assert.True(victim == null);
        // The victim guarantees at least one kitten kill, and up to 3 are accepted. The all-time
        // meta counter must equal the run's count exactly.
        Assert.InRange(G.GameState.runData.currentKilledCatmans[Kitten], 1, 3);
        Assert.Equal(G.GameState.runData.currentKilledCatmans[Kitten], G.GameState.metaData.allTimeKilledCats);

        // Moves the mouse to a fixed point and lets 35 s pass, so the run ends as a loss.
        Play.Mouse(new Vector3(0, 8, 0));
        Play.Seconds(35f);
        Assert.True(GameObject.Find("Canvas/EndPanel") != null);
        int killed = G.GameState.runData.currentKilledCatmans[Kitten];
        // Each kitten is worth 1 soul, so souls equal the kill count. For example, 2 kills show "2
        // x 1 = 2" with the total in orange.
        Assert.Equal(killed, G.GameState.metaData.souls);
        Assert.Contains($"{killed} x 1 = <color=orange>{killed}</color>", Play.Text("Canvas/EndPanel/Text"));
        // A loss leaves the level at 0, moves lore to FirstLoose and offers Rerun.
        Assert.Equal(0, G.GameState.metaData.currentLevel);
        Assert.Equal(LoreState.FirstLoose, G.GameState.Lore.State);
        Assert.True(GameObject.Find("Canvas/EndPanel/Rerun") != null);

        Play.Click("Canvas/EndPanel/Continue");
        Play.Seconds(1f);
        Assert.Equal("Meta", SceneManager.GetActiveScene().name);
        // Play.Errors gathers every logged error and exception since the last boot, so the whole
        // flow must have logged none.
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void TheRadiusUpgradeWidensWhatTheRayBurns()
    {
        Assert.False(BurnsACatBesideTheRay(upgraded: false));
        Assert.True(BurnsACatBesideTheRay(upgraded: true));
        Assert.Empty(Play.Errors);
    }

    /// <summary>Holds a cat 0.9 to the right of a resting ray for a second: is it hurt?</summary>
    static bool BurnsACatBesideTheRay(bool upgraded)
    {
        Play.Meta();
        if (upgraded)
        {
            // 100 souls cover all three purchases. Damage and speed are bought before radius, and
            // the assertion confirms startRadius reached 5.
            G.GameState.metaData.souls = 100;
            Play.Click("Tree/Graph/damage");
            Play.Click("Tree/Graph/speed");
            Play.Click("Tree/Graph/radius");
            Assert.Equal(5, G.GameState.stats.startRadius);
        }
        Play.Click("UI/Play");
        Play.Seconds(5f);
        var ray = G.Main.DeadRay.transform.position;
        // Parking the mouse on the ray's own position keeps the ray at rest.
        Play.Mouse(ray);
        var cat = Cats()[0];
        float hp = cat.State.currentHP;
        for (int i = 0; i < 60 && cat != null; i++)
        {
            // Each frame re-pins the cat 0.9 to the right of the ray at the ray's height, keeping
            // its own z, so the cat's movement cannot take it in or out of range.
            cat.transform.position = new Vector3(ray.x + 0.9f, ray.y, cat.transform.position.z);
            PlayerLoop.Frame();
        }
        // A destroyed cat or any HP loss counts as burned.
        return cat == null || cat.State.currentHP < hp;
    }

    [Fact]
    public void FullClearRaisesTheLevelAndPlaysTheLoreSceneOfItsState()
    {
        Play.Meta();
        // Lore is preset so that the full clear plays the FirstLoose scene.
        G.GameState.Lore.State = LoreState.FirstLoose;
        Play.Click("UI/Play");
        Play.Seconds(5f);
        Play.KillAllCats();
        Assert.Equal(0, G.Main.CatController.Count);

        // Polls the bubble every 0.5 s, for at most 20 s, until its text appears.
        for (int i = 0; i < 40 && Play.Text("Lore/Bubble/Text") == ""; i++) Play.Seconds(0.5f);
        Assert.Equal(LoreState.FirstLoose, G.GameState.Lore.State);
        // While the bubble shows, lore is still FirstLoose. Five seconds later it has advanced to
        // SecondLevel, the level is 1, and souls are 4 from four kittens at 1 each. A full clear
        // offers no Rerun.
        Assert.EndsWith("Куда подевались все\nмои котята?", Play.Text("Lore/Bubble/Text"));
        Play.Seconds(5f);
        Assert.Equal(LoreState.SecondLevel, G.GameState.Lore.State);
        Assert.Equal(1, G.GameState.metaData.currentLevel);
        Assert.Equal(4, G.GameState.metaData.souls);
        Assert.True(GameObject.Find("Canvas/EndPanel") != null);
        Assert.True(GameObject.Find("Canvas/EndPanel/Rerun") == null);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void AfterTheBossMetaLeadsToTheEndSceneItsAnalyticsAndItsDialogue()
    {
        Play.Boot();
        // Only Boot runs, with no menu. The lore is set straight to BossDefeated, so GoMeta must
        // route to the End scene.
        G.GameState.Lore.State = LoreState.BossDefeated;
        G.GameOrchestrator.GoMeta();
        Play.Seconds(2f);
        Assert.Equal("End", SceneManager.GetActiveScene().name);
        Assert.StartsWith("Вы потратили на прохождение: 0 минут", Play.Text("Ending/Panel/Text"));
        // Exactly one funnel log line and one prestige-count line are expected.
        Assert.Single(Play.Log, l => l.StartsWith("[GameAnalytics] Funnel:GotEnding "));
        Assert.Single(Play.Log, l => l == "[GameAnalytics] MyIdeas:EndResults:TotalPrestigeCount 0");

        Play.Seconds(5f);
        Assert.EndsWith(G.LocSystem.Get("DialogueEnd_0"), Play.Text("Services/DialogueCanvas(Clone)/Panel/Label"));
        // Three wait-and-press cycles go through the end dialogue, after which the ending panel is
        // fully visible.
        for (int i = 0; i < 3; i++) { Play.Seconds(2f); Play.Press(); }
        Play.Seconds(1f);
        Assert.Equal(1f, GameObject.Find("Ending/Panel").GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Play.Errors);
    }
}
