/*
 * Tests game rules directly against G.GameState and the CMS configs: costs, kill rewards, level
 * completion, lore steps, tree restore, placement, colouring, dialogue ranges, perspective maths
 * and upgrade effects. Tests that change shared configs put the values back in finally blocks, so
 * later tests see the defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RuleTests
{
    const string Kitten = "CMS/Catmans/CatmanBase", Cat = "CMS/Catmans/CatmanFat", End = "CMS/Catmans/CatmanEnd";

    /// <summary>
    /// A frame runs after PlaceForLevel so the spawned Catmans can be found.
    /// </summary>
    static Catman[] Placed(int level)
    {
        G.Main.ObjectPlacer.PlaceForLevel(level);
        PlayerLoop.Frame();
        return Object.FindObjectsByType<Catman>(FindObjectsSortMode.None);
    }

    [Fact]
    public void CostIsPayableAtAnEqualBalanceAndInstaBuyPaysNothing()
    {
        Play.Boot();
        var cost = new Cost { soulCost = 5 };
        G.GameState.metaData.souls = 5;
        // A balance equal to the cost counts as payable.
        Assert.True(cost.PayableCost());
        G.GameState.metaData.souls = 4;
        Assert.False(cost.PayableCost());
        var config = CMS.GetConfig<ConfigGameStates>();
        config.instaBuy = true;
        try
        {
            // With instaBuy set, even 4 souls can pay 5, and PayCost leaves the balance at 4.
            Assert.True(cost.PayableCost());
            cost.PayCost();
            Assert.Equal(4, G.GameState.metaData.souls);
        }
        finally { config.instaBuy = false; }
    }

    [Fact]
    public void KillResultCountsSoulsPerTypeAndTheHatterByItsMoney()
    {
        Play.Boot();
        var run = G.GameState.runData;
        // Three kittens at 1 each, one Cat worth 2, and the hatters counted by hatterMoney (10)
        // instead of per kill give 3 + 2 + 10 = 15.
        run.AddKilledCatman(CMS.Get<CMSEntity>(Kitten), 2);
        run.AddKilledCatman(CMS.Get<CMSEntity>(Kitten), 1);
        run.AddKilledCatman(CMS.Get<CMSEntity>(Cat), 1);
        run.AddKilledCatman(CMS.Get<CMSEntity>(G.GameState.stats.hatterPath), 3);
        run.hatterMoney = 10;
        Assert.Equal(3 * 1 + 2 + 10, run.GetAllKilledCatmanResult());
    }

    [Fact]
    public void ClearingTheLastLevelCompletesTheGameAndStopsTheLevelThere()
    {
        Play.Boot();
        // A bare GameMain with a CatController exists only for this call and is destroyed
        // afterwards.
        var main = new GameObject("Main", typeof(CatController)).AddComponent<GameMain>();
        var meta = G.GameState.metaData;
        Assert.Equal(4, meta.maxLevel);
        // From level 3 of 4, the result marks the game completed and sets the level to 4. A second
        // call leaves it at 4.
        meta.currentLevel = 3;
        G.GameState.ApplyCoreResultToMeta();
        Assert.True(meta.isGameCompleted);
        Assert.Equal(4, meta.currentLevel);
        G.GameState.ApplyCoreResultToMeta();
        Assert.Equal(4, meta.currentLevel);
        Object.DestroyImmediate(main.gameObject);
    }

    [Fact]
    public void LoreAdvancesOneStepAndStopsAtTheBoss()
    {
        Play.Boot();
        var lore = G.GameState.Lore;
        // One step from the start reaches FirstLoose and clears the played flag. At BossDefeated
        // neither the state nor the flag changes.
        lore.isStatePlayed = true;
        lore.NextState();
        Assert.Equal(LoreState.FirstLoose, lore.State);
        Assert.False(lore.isStatePlayed);
        lore.State = LoreState.BossDefeated;
        lore.isStatePlayed = true;
        lore.NextState();
        Assert.Equal(LoreState.BossDefeated, lore.State);
        Assert.True(lore.isStatePlayed);
    }

    [Fact]
    public void TreeRestoresSavedSlotsAndTheNeighboursOfRevealedOnes()
    {
        Play.Boot();
        // The save lists speed revealed at level 2, hatterCount unrevealed, and an unknown id that
        // must be passed over without an error.
        G.GameState.metaData.metaTreeData = new List<UpgradeSlotSaveData>
        {
            new UpgradeSlotSaveData { slotId = "CMS/Upgrades/speed", isRevealed = true, currentLevel = 2 },
            new UpgradeSlotSaveData { slotId = "CMS/Upgrades/hatterCount", isRevealed = false },
            new UpgradeSlotSaveData { slotId = "CMS/Upgrades/gone", isRevealed = true, currentLevel = 1 },
        };
        Play.Click("Canvas/Group/Start");
        Play.Seconds(1f);
        Assert.Equal(2, Play.Slot("speed").State.CurrentLevel);
        Assert.Equal("2/2", Play.Text("Tree/Graph/speed/Visual/Indicator"));
        // Radius and hatterCount are shown, with hatterCount still unrevealed, while hatterMoney
        // stays hidden.
        Assert.True(Play.Slot("radius").gameObject.activeSelf);
        Assert.True(Play.Slot("hatterCount").gameObject.activeSelf);
        Assert.False(Play.Slot("hatterCount").State.IsRevealed);
        Assert.False(Play.Slot("hatterMoney").gameObject.activeSelf);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void PlacerConvertsTiersUpAndPicksHattersOnlyAmongCatsThatMayBeOne()
    {
        Play.Meta();
        Play.Click("UI/Play");
        Play.Seconds(1f);
        var stats = G.GameState.stats;
        // Sets the chance for each cat type to convert to the next tier. On level 0 this must
        // yield 2 kittens, 2 cats and 2 hatters.
        stats.dictCatmanIdConvertToNextType[Kitten] = 0.5f;
        stats.dictCatmanIdConvertToNextType[Cat] = 0.5f;
        stats.dictCatmanIdConvertToNextType[End] = 1f;
        stats.hatterCountToSpawn = 2;
        var cats = Placed(0);
        Assert.Equal(2, cats.Count(c => c.State._startConfig.id == Kitten));
        Assert.Equal(2, cats.Count(c => c.State._startConfig.id == Cat));
        Assert.Equal(2, cats.Count(c => c.State.isHatter));

        // Asks for 100 hatters on level 4 while adding a null entry and lifting End to tier 100.
        // Both changes are undone in finally.
        stats.hatterCountToSpawn = 100;
        var level = CMS.GetConfig<ConfigLevelsSetup>().levelsData[4].CatmansHere;
        var end = CMS.Get<CMSEntity>(End).Get<CatmanData>();
        level.Add(null);
        end.tier = 100;
        try { cats = Placed(4); }
        finally { level.Remove(null); end.tier = 99; }
        // The null entry is tolerated. Hatters are capped at the 8 eligible cats, and the single
        // End cat is never a hatter.
        Assert.Equal(9, cats.Length);
        Assert.Single(cats, c => c.State._startConfig.id == End && !c.State.isHatter);
        Assert.Equal(8, cats.Count(c => c.State.isHatter));
    }

    [Fact]
    public void RewardColourIsTheLastStepNotAboveTheNumber()
    {
        Play.Boot();
        var coloring = CMS.GetConfig<ConfigNumberColoring>();
        // The step is the last one not above the number. For example, -1 and 2 give 0, 3 gives 3,
        // and 50 gives the top step, 10.
        Assert.Equal(0, coloring.GetRewardNumberColor(-1).step);
        Assert.Equal(0, coloring.GetRewardNumberColor(2).step);
        Assert.Equal(3, coloring.GetRewardNumberColor(3).step);
        Assert.Equal(10, coloring.GetRewardNumberColor(50).step);
    }

    [Fact]
    public void CatmanCountPrefersItsOwnEntityOverThePrefab()
    {
        Play.Boot();
        var level = CMS.GetConfig<ConfigLevelsSetup>().levelsData[0].CatmansHere[0];
        // An entry without its own entity falls back to the prefab's entity, here the kitten. An
        // entry with its own entity gets that same instance back.
        Assert.Equal(Kitten, level.GetEntity().id);
        var own = new CatmanCount { catmanDataEntity = CMS.Get<CMSEntity>(Cat) };
        Assert.Same(CMS.Get<CMSEntity>(Cat), own.GetEntity());
    }

    [Fact]
    public void PlayLinesClampsTheRangeToTheDialogue()
    {
        Play.Boot();
        const string label = "Services/DialogueCanvas(Clone)/Panel/Label";
        var dialogue = CMS.Get<CMSEntity>("CMS/DialogueSystem/Dialogue3Level");
        var shown = new List<string>();
        G.DialogueService.System.PlayLinesAsync(dialogue, 4, 10).Forget();
        for (int i = 0; i < 4; i++) { Play.Seconds(1.5f); shown.Add(Play.Text(label)); Play.Press(); }
        Assert.EndsWith(G.LocSystem.Get("Dialogue3Level_4"), shown[0]);
        Assert.EndsWith(G.LocSystem.Get("Dialogue3Level_5"), shown[1]);
        Assert.Equal(shown[1], shown[2]);

        bool done = false;
        // The empty range 3..2 must complete within 0.1 s.
        async UniTask Empty() { await G.DialogueService.System.PlayLinesAsync(dialogue, 3, 2); done = true; }
        Empty().Forget();
        Play.Seconds(0.1f);
        Assert.True(done);

        G.DialogueService.System.PlayDialogue("CMS/DialogueSystem/Dialogue2FirstLose");
        for (int i = 0; i < 2; i++) { Play.Seconds(2f); Play.Press(); }
        Play.Seconds(1f);
        // After a finished dialogue, a new 0..0 range brings the canvas back to full alpha.
        G.DialogueService.System.PlayLinesAsync(dialogue, 0, 0).Forget();
        Play.Seconds(1f);
        var canvas = GameObject.Find("Services/DialogueCanvas(Clone)").GetComponent<CanvasGroup>();
        Assert.Equal(1f, canvas.alpha);

        // After closing, playing again and closing again, the canvas ends hidden.
        G.DialogueService.System.CloseAsync().Forget();
        Play.Seconds(1f);
        G.DialogueService.System.PlayDialogue("CMS/DialogueSystem/Dialogue2FirstLose");
        Play.Seconds(1f);
        G.DialogueService.System.CloseAsync().Forget();
        Play.Seconds(1f);
        Assert.Equal(0f, canvas.alpha);
    }

    [Fact]
    public void PerspectiveRadiiAndDistancesCountTheSquashedHeight()
    {
        Play.Boot();
        var p = G.GameState.perspective;
        // Expected radii for these inputs, checked to 4 decimals.
        var r = p.CalcSuckRadii(4, 0.5f, 0.8f, 1);
        Assert.Equal(0.25f, r.Free, 4);
        Assert.Equal(0.4f, r.Peak, 4);
        Assert.Equal(0.525f, r.Start, 4);
        Assert.Equal(4.2f, p.SuckCircleScale(4, 0.8f, 1), 4);
        // DistanceSqr counts y doubled, 1² + (2·1)² = 5, which matches SquashMove halving y from 1
        // to 0.5.
        Assert.Equal(5f, p.DistanceSqr(Vector3.zero, new Vector3(1, 1, 0)), 4);
        Assert.Equal(new Vector3(1, 0.5f, 0), p.SquashMove(new Vector3(1, 1, 0)));
        Assert.Equal(0.25f, p.ToWorld(2), 4);
    }

    [Fact]
    public void EveryUpgradeEffectTurnsItsResultIntoTheCurrentValue()
    {
        Play.Boot();
        // Gathers the effect of every upgrade entity and orders SuckingOpen effects before the
        // others.
        var effects = CMS.GetAll<CMSEntity>().Where(e => e.Is<UpgradeSlotEntity>())
            .Select(e => e.Get<UpgradeSlotEntity>().upgradesData.effect)
            .OrderBy(e => e is SuckingOpen ? 0 : 1).ToList();
        Assert.Equal(15, effects.Select(e => e.GetType()).Distinct().Count());
        foreach (var effect in effects)
        {
            var result = effect.GetResultValue();
            // Each effect's result must differ from its current value, and invoking the effect
            // must make them equal.
            Assert.NotEqual(result, effect.GetCurrentValue());
            effect.InvokeEffect();
            Assert.Equal(result, effect.GetCurrentValue());
        }
    }
}
