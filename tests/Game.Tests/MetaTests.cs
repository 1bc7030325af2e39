/*
 * Tests of the meta upgrade tree: buying slots, dragging the graph, tooltips, and the lore
 * dialogue with its troubles list. Each test starts with Play.Meta on a fresh data folder and
 * reaches slots through Play.Slot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MetaTests
{
    [Fact]
    public void BuyingPaysAppliesRaisesOpensNeighboursAndSaves_WhileUnaffordableOrMaxedDoNothing()
    {
        Play.Meta();
        var damage = Play.Slot("damage");

        // With zero souls the click changes nothing.
        Play.Click("Tree/Graph/damage");
        Assert.Equal(0, damage.State.CurrentLevel);

        // The first damage level costs 3, leaving 5 − 3 = 2 souls, and startDamage goes from 8 to
        // 9. Speed is revealed and radius activated.
        G.GameState.metaData.souls = 5;
        Play.Click("Tree/Graph/damage");
        Assert.Equal(1, damage.State.CurrentLevel);
        Assert.Equal(2, G.GameState.metaData.souls);
        Assert.Equal(9, G.GameState.stats.startDamage);
        Assert.True(Play.Slot("speed").State.IsRevealed);
        Assert.True(Play.Slot("radius").gameObject.activeSelf);
        // The purchase is saved at once as JSON under the game_save key, with slot ids carrying
        // the CMS/Upgrades/ prefix.
        var saved = JsonUtility.FromJson<GameSaveData>(PlayerPrefs.GetString("game_save"));
        Assert.Equal(1, saved.metaData.metaTreeData.Single(d => d.slotId == "CMS/Upgrades/damage").currentLevel);
        Assert.Equal(2, saved.metaData.souls);

        G.GameState.metaData.souls = 100;
        // Forces the slot to MaxLevel (3, as asserted below). A further click must take no souls.
        damage.State.UpdateState(true, damage.State.MaxLevel);
        Play.Click("Tree/Graph/damage");
        Assert.Equal(100, G.GameState.metaData.souls);
        Assert.Equal(3, damage.State.CurrentLevel);
    }

    [Fact]
    public void HoldingTheButtonDragsTheTreeByTheSensitivityUpToTheClamp()
    {
        Play.Meta();
        var graph = GameObject.Find("Tree/Graph").transform;
        var start = graph.localPosition;
        // With the button held, a mouse move from the origin to (4, 2) shifts the graph by (0.04,
        // 0.02), which is 0.01 per world unit.
        Play.Mouse(Vector3.zero);
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame();
        Play.Mouse(new Vector3(4, 2, 0));
        PlayerLoop.Frame();
        Assert.Equal(start.x + 0.04f, graph.localPosition.x, 3);
        Assert.Equal(start.y + 0.02f, graph.localPosition.y, 3);

        // A huge move clamps x at 5. After the button is released, moving back leaves the graph
        // where it is.
        Play.Mouse(new Vector3(2000, 0, 0));
        PlayerLoop.Frame();
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame();
        Play.Mouse(Vector3.zero);
        PlayerLoop.Frame();
        Assert.Equal(5f, graph.localPosition.x, 3);
    }

    [Fact]
    public void TooltipShowsCurrentToNextAndOnlyCurrentAtMax()
    {
        Play.Meta();
        var slot = GameObject.Find("Tree/Graph/damage");
        // Hovering shows the name, the current-to-next effect and the price of 3.
        Play.Enter(slot);
        Assert.Equal("Урон луча", Play.Text("Services/TooltipSystem(Clone)/UpgradeTooltip(Clone)/Label"));
        Assert.Equal("8.0 -> 9.0", Play.Text("Services/TooltipSystem(Clone)/UpgradeTooltip(Clone)/Effect"));
        Assert.Equal("3", Play.Text("Services/TooltipSystem(Clone)/UpgradeTooltip(Clone)/Cost/Price"));

        // At level 3 only one value shows and the cost block is gone. Leaving the slot removes the
        // tooltip within 1.5 s.
        Play.Slot("damage").State.UpdateState(true, 3);
        Play.Seconds(0.1f);
        Assert.Equal("8.0", Play.Text("Services/TooltipSystem(Clone)/UpgradeTooltip(Clone)/Effect"));
        Assert.Null(GameObject.Find("Services/TooltipSystem(Clone)/UpgradeTooltip(Clone)/Cost"));

        Play.Exit(slot);
        Play.Seconds(1.5f);
        Assert.Null(GameObject.Find("Services/TooltipSystem(Clone)/UpgradeTooltip(Clone)"));
    }

    [Fact]
    public void LoreDialoguePlaysOnceAndTheTroubleListFollowsTheState()
    {
        Play.Meta();
        Play.Seconds(2f);
        // The first meta visit plays Dialogue1First, and the troubles list fills from the starting
        // state.
        Assert.EndsWith(G.LocSystem.Get("Dialogue1First_0"), Play.Text("Services/DialogueCanvas(Clone)/Panel/Label"));
        Assert.Equal("<wave amp=3>Солнечный лучик", Play.Text("Troubles/LineHolder/Line5/Label"));
        for (int i = 0; i < 3; i++) { Play.Press(); Play.Seconds(2f); }
        Assert.Equal("", Play.Text("Services/DialogueCanvas(Clone)/Panel/Label"));

        // Reloading Meta does not play the dialogue again.
        Play.Load("Meta");
        Play.Seconds(2f);
        Assert.Equal("", Play.Text("Services/DialogueCanvas(Clone)/Panel/Label"));

        // Setting the lore to ThirdLevel changes which troubles lines show which labels.
        G.GameState.Lore.State = LoreState.ThirdLevel;
        Play.Load("Meta");
        Assert.Equal("<wave amp=3>Солнечный лучик", Play.Text("Troubles/LineHolder/Line3/Label"));
        Assert.Equal("<wave amp=3>Кошачья гарпия", Play.Text("Troubles/LineHolder/Line5/Label"));
        Assert.Empty(Play.Errors);
    }
}
