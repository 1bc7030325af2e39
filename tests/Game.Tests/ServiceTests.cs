/*
 * Drives the meta scene through the Play test harness and checks three behaviours: a funnel
 * analytics event logged once across two upgrades, music resuming where it stopped when switching
 * sides, and the cursor and tree graph's drag and zoom. Time and frames advance only by explicit
 * calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void FirstUpgradeFunnelEventGoesOutOnce()
    {
        Play.Meta();
        // Fifty souls are set before clicking; the level of 2 confirms both clicks upgraded, so
        // the single log line shows the event fires only once.
        G.GameState.metaData.souls = 50;
        Play.Click("Tree/Graph/damage");
        Play.Click("Tree/Graph/damage");
        Assert.Equal(2, Play.Slot("damage").State.CurrentLevel);
        Assert.Single(Play.Log, l => l.StartsWith("[GameAnalytics] Funnel:FirstUpgrade "));
    }

    [Fact]
    public void SwitchingMusicBackResumesTheTrackWhereItStopped()
    {
        Play.Meta();
        Play.Seconds(2f);
        Play.Click("UI/GO_LEFT");
        float left = G.AudioManager._trackPositions[R.Audio.MetaMusic];
        Assert.True(left > 2f);
        Play.Seconds(3f);
        Play.Click("UI/GO_RIGHT");
        var music = G.AudioManager.GetComponents<AudioSource>().Single(s => s.clip == R.Audio.MetaMusic);
        Assert.True(music.isPlaying);
        Assert.InRange(music.time, left, left + 0.1f);
        Assert.InRange(G.AudioManager._trackPositions[R.Audio.MetaMusicInteresting], 3f, 3.2f);
    }

    [Fact]
    public void CursorFollowsTheButtonAndTheTreeDragsAndZooms()
    {
        Play.Meta();
        var config = CMS.GetConfig<ConfigCursorSprites>();
        var graph = G.Graph.transform;
        Vector3 start = graph.localPosition;

        Play.Mouse(Vector3.zero);
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame();
        Assert.Same(config.clickIt, Cursor.current.content);
        var pressed = Cursor.current;
        Play.Mouse(new Vector3(2, 1, 0));
        PlayerLoop.Frame();
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame();
        Assert.Same(config.justPoint, Cursor.current.content);
        Assert.True(pressed == null);
        // Moving the held mouse by (2, 1) shifts the graph by 0.02 and 0.01, one hundredth of the
        // mouse delta.
        Assert.Equal(0.02f, graph.localPosition.x - start.x, 3);
        Assert.Equal(0.01f, graph.localPosition.y - start.y, 3);

        Input.Scroll(1);
        PlayerLoop.Frame();
        Assert.Equal(1.5f, graph.localScale.x, 3);
        // One scroll step gives scale 1.5, but ten more reach only 3, so the test expects zoom
        // capped there.
        Input.Scroll(10);
        PlayerLoop.Frame();
        Assert.Equal(3f, graph.localScale.x, 3);
    }
}
