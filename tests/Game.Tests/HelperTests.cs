/*
 * Focused tests of the shared helpers: event bus, tickers, timer, weighted pool, delay and growth
 * functions, text formats, light tweening, effect spawning, dialogue, ground preview and object
 * placer. Most tests call Play.Boot only so the G services exist. Core() goes on into the Core
 * scene for tests that need the ObjectPlacer and placed cats.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.Universal;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// Boots, opens meta, presses Play, waits 1 s and returns the Core scene's placer.
    /// </summary>
    static ObjectPlacer Core()
    {
        Play.Meta();
        Play.Click("UI/Play");
        Play.Seconds(1f);
        return G.Main.ObjectPlacer;
    }

    [Fact]
    public void EventBusDeliversToEverySubscriberOfTheExactType()
    {
        Play.Boot();
        var got = new List<int>();
        // Two handlers are registered for int. The string trigger reaches neither of them, so
        // delivery is by exact type, in subscription order: 3, then 30.
        G.EventBus.SubscribeToEvent<int>(got.Add);
        G.EventBus.SubscribeToEvent<int>(x => got.Add(x * 10));
        G.EventBus.TriggerEvent(3);
        G.EventBus.TriggerEvent("not an int");
        Assert.Equal(new[] { 3, 30 }, got);
    }

    [Fact]
    public void TickerPulsesOnScaledTimeAndStallsAtTimeScaleZero()
    {
        Play.Boot();
        int ticks = 0, seconds = 0;
        G.Ticker.BaseTicker += () => ticks++;
        G.Ticker.OneSecTicker += () => seconds++;
        // One second of scaled time should give 10 base ticks and 1 one-second tick. With
        // timeScale 0 the base count must stay at 10.
        Play.Seconds(1f);
        Assert.Equal(10, ticks);
        Assert.Equal(1, seconds);
        Time.timeScale = 0;
        Play.Seconds(1f);
        Assert.Equal(10, ticks);
    }

    [Fact]
    public void TimerFinishesAfterItsDurationAndRestarts()
    {
        Play.Boot();
        var timer = new Timer(0.5f);
        // At the loop's frame step, 29 frames fall short of 0.5 s and the 30th completes it.
        for (int i = 0; i < 29; i++) { PlayerLoop.Frame(); timer.UpdateTimer(); }
        Assert.False(timer.IsFinished);
        PlayerLoop.Frame();
        timer.UpdateTimer();
        Assert.True(timer.IsFinished);
        timer.Restart(1f);
        Assert.False(timer.IsFinished);
        // A zero-length timer is finished without any update.
        Assert.True(new Timer(0f).IsFinished);
    }

    [Fact]
    public void RandomPoolRollsByWeight()
    {
        // Pool must be assigned before AddItem, since the initializer is what supplies the list.
        var pool = new RandomPool<string> { Pool = new List<RandomPool<string>.WeightedEntity>() };
        pool.AddItem(1, "rare");
        pool.AddItem(3, "common");
        // The fixed seed makes the 4000 rolls repeatable. Weights 1:3 expect about 1000 rare and
        // 3000 common, each within ±200.
        Random.InitState(5);
        var rolls = Enumerable.Range(0, 4000).Select(_ => pool.Roll()).ToList();
        Assert.InRange(rolls.Count(r => r == "rare"), 800, 1200);
        Assert.InRange(rolls.Count(r => r == "common"), 2800, 3200);
        // PlusItemWeight adds to the weight: 1 + 2 = 3, and the total becomes 3 + 3 = 6.
        pool.PlusItemWeight("rare", 2);
        Assert.Equal(3, pool.GetCurrentWeight("rare"));
        Assert.Equal(6, pool.GetCurrentAllWeights());
    }

    [Fact]
    public void DelayShrinksToItsMinimumAndTheIncrementalFunctionGrows()
    {
        // Starts at 1000 and halves on each call, with a floor at 200: 1000, 500, 250, then 125 is
        // clamped to 200.
        var delay = new DecrementalDelayTimer(1000, 200, 0.5f);
        Assert.Equal(new[] { 1000, 500, 250, 200, 200 }, Enumerable.Range(0, 5).Select(_ => delay.GetDelay()));
        // Expected values are checked to 4 decimals, for the default settings and for mult 2 with
        // plusArg 1.
        Assert.Equal(2.25f, new IncrementalFunction().Calculate(2), 4);
        Assert.Equal(6.75f, new IncrementalFunction { mult = 2, plusArg = 1 }.Calculate(2), 4);
    }

    [Fact]
    public void TextFormatsUseTheLocalizedUnits()
    {
        Play.Boot();
        // The default language uses its own unit suffixes. Setting language to "en" switches the
        // suffix.
        Assert.Equal("1.5с", 1.5f.FormatN1WithSec());
        Assert.Equal("3.0 / с", 3f.FormatN1WithCPS());
        // N0 rounds 12.3 down to 12.
        Assert.Equal("12 / с", 12.3f.FormatN0WithPerSec());
        G.LocSystem.language = "en";
        Assert.Equal("1.5s", 1.5f.FormatN1WithSec());
        Assert.Equal("x2.0", 2f.FormatN1WithX());
        Assert.Equal("+0.5", 0.5f.FormatN1WithPlus());
        // ConvertToMultiplier keeps two decimals, unlike the one-decimal formats.
        Assert.Equal("x1.50", 1.5f.ConvertToMultiplier());
    }

    [Fact]
    public void LightControllerTweensTheGlobalLight()
    {
        Play.Boot();
        var go = new GameObject("Light", typeof(Light2D), typeof(LightController));
        var light = go.GetComponent<Light2D>();
        light.lightType = Light2D.LightType.Global;
        var controller = go.GetComponent<LightController>();
        // Init runs before any tween call.
        controller.Init();
        controller.SetLight(0.5f).Forget();
        Play.Seconds(0.3f);
        Assert.Equal(0.5f, light.intensity, 3);
        controller.SetColor(Color.black).Forget();
        // The colour tween and the restore tween start together. After 0.8 s the intensity is back
        // at 1 while the colour stays black, so restoring affects the intensity only.
        controller.RestoreLight().Forget();
        Play.Seconds(0.8f);
        Assert.Equal(1f, light.intensity, 3);
        Assert.Equal(0f, light.color.r, 3);
    }

    [Fact]
    public void ElectroZapSpawnsAPlayingEffectWhereTheObjectIs()
    {
        Play.Boot();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(2, 3, 0);
        target.CreateElectroZapEffect();
        // The spawned clone is found by name and must sit at the target's position with its
        // particles playing.
        var vfx = GameObject.Find("ElectroVFX(Clone)");
        Assert.Equal(new Vector3(2, 3, 0), vfx.transform.position);
        Assert.True(vfx.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void DialogueByIdPlaysItsLinesWithTokensAndAnUnknownIdIsReported()
    {
        Play.Boot();
        const string label = "Services/DialogueCanvas(Clone)/Panel/Label";
        // A dialogue is started by its CMS id. The first line matches localized key _0, and the
        // second has its kill-count token filled with 0.
        G.DialogueService.System.PlayDialogue("CMS/DialogueSystem/Dialogue2FirstLose");
        Play.Seconds(1f);
        Assert.EndsWith(G.LocSystem.Get("Dialogue2FirstLose_0"), Play.Text(label));
        Play.Seconds(1f);
        Play.Press();
        Play.Seconds(2f);
        Assert.EndsWith("Котов сожжено: 0. Вложи души в дерево.", Play.Text(label));
        Play.Press();
        Play.Seconds(1f);
        // After the last press the label is cleared.
        Assert.Equal("", Play.Text(label));

        G.DialogueService.System.PlayDialogue("CMS/DialogueSystem/Missing");
        // An unknown id is reported as a logged error that mentions TagDialogue.
        Assert.Contains(Play.Errors, e => e.Contains("TagDialogue"));
    }

    [Fact]
    public void GroundPreviewMakesTheGrassAndTheSameGrassFromTheSameSeed()
    {
        Core();
        var ground = Object.FindFirstObjectByType<GroundGenerator>();
        ground.masterSeed = 7;
        // Destroy is deferred to the end of the frame, so a frame must run before the tufts are
        // gone.
        foreach (var tuft in ground.GetComponentsInChildren<GrassTuft>()) Object.Destroy(tuft.gameObject);
        PlayerLoop.Frame();
        Assert.Empty(ground.GetComponentsInChildren<GrassTuft>());
        // Regenerates the preview, waits a frame for the tufts to exist, and returns their
        // positions.
        List<Vector3> Grass()
        {
            ground.GeneratePreview();
            PlayerLoop.Frame();
            return ground.GetComponentsInChildren<GrassTuft>().Select(t => t.transform.position).ToList();
        }
        var first = Grass();
        Assert.NotEmpty(first);
        // The master seed is passed on to GrassGenerator, and the same seed reproduces identical
        // positions.
        Assert.Equal(7, ground.GetComponent<GrassGenerator>().seed);
        Assert.Equal(first, Grass());
    }

    [Fact]
    public void ClearSpawnedRemovesCatsPresetsAndTheNavmesh()
    {
        var placer = Core();
        Assert.NotEmpty(Object.FindObjectsByType<Catman>(FindObjectsSortMode.None));
        placer.ClearSpawned();
        // One frame lets the deferred destruction of the cats take effect. The preset is then
        // unset, every preset is inactive and the navmesh has no triangles.
        PlayerLoop.Frame();
        Assert.Empty(Object.FindObjectsByType<Catman>(FindObjectsSortMode.None));
        Assert.Null(placer.CurrentPreset);
        Assert.All(placer.presets, p => Assert.False(p.gameObject.activeSelf));
        Assert.Empty(NavMesh.CalculateTriangulation().indices);
    }
}
