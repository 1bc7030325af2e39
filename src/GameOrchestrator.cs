/*
 * Moves between the Meta, Core and End scenes and plays the story beats on the meta scene.
 * TryPlayLore reads the lore state and starts that beat's script without waiting if it has not
 * played yet. It also sets the leader board texts to the layout for the state, then marks the
 * state played, so a beat runs once until the lore state advances. Each layout differs from the
 * one before it: the second swaps rows 4 and 5, the third swaps rows 3 and 4 and replaces row 5,
 * and the fourth moves row 2 to the end.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public class GameOrchestrator : MonoBehaviour, IService
{
    public void Init()
    { 
    }

    public void GoMeta()
    {
        // Once the boss is defeated, leaving the core goes to the End scene instead of Meta;
        // neither load is awaited.
        if (G.GameState.Lore.State == LoreState.BossDefeated)
        {
            G.SceneLoader.Load("End", 0.75f).Forget();
            return;
        }
        
        G.SceneLoader.Load("Meta", 0.75f).Forget();
    }

    public void GoBackToCore()
    {
        // The run plays the current meta level, and the run timer restarts before Core loads.
        G.GameState.runData.levelData = G.GameState.metaData.currentLevel;
        G.GameState.timeState.StartNewRunTimer();
        G.SceneLoader.Load("Core", 0.75f).Forget();
    }
    
    public void TryPlayLore()
    {
        var state = G.GameState.Lore.State;
        
        switch (state)
        {
            case LoreState.StartTalk:
                // For the first two states the layout never changes, so it is set right after the
                // dialogue starts, since Forget does not wait.
                if (!G.GameState.Lore.isStatePlayed)
                {
                    StartTalk().Forget();
                }
                SetupLeaderStartTalk();
                break;
            case LoreState.FirstLoose:
                if (!G.GameState.Lore.isStatePlayed)
                {
                    FirstLoose().Forget();
                }
                SetupLeaderStartTalk();
                break;
            case LoreState.SecondLevel:
                if (!G.GameState.Lore.isStatePlayed)
                {
                    // From the second level on, the layout before the level is set first and the
                    // script animates it into the next one; on later visits the finished layout is
                    // set directly.
                    SetupLeaderStartTalk();
                    SecondLevel().Forget();
                }
                else
                {
                    SetupLeaderAfterSecondLevel();
                }

                break;
            case LoreState.ThirdLevel:
                if (!G.GameState.Lore.isStatePlayed)
                {
                    SetupLeaderAfterSecondLevel();
                    ThirdLevel().Forget();
                }
                else
                {
                    SetupLeaderAfterThirdLevel();
                }

                break;
            case LoreState.FourLevel:
                if (!G.GameState.Lore.isStatePlayed)
                {
                    SetupLeaderAfterThirdLevel();
                    FourLevel().Forget();
                }
                else
                {
                    SetupLeaderAfterFourLevel();
                }
                break;
            // No dialogue here; the final layout is kept.
            case LoreState.BossDefeated:
                SetupLeaderAfterFourLevel();
                break;
        }

        // Set for every state, including any without a case, as soon as the scripts start rather
        // than when they finish, so a script cut short is not replayed.
        G.GameState.Lore.isStatePlayed = true;
    }

    private async UniTask StartTalk()
    {
        await G.DialogueService.System.PlayDialogueAsync(
               CMS.Get<CMSEntity>("CMS/DialogueSystem/Dialogue1First"));
    }

    private void SetupLeaderStartTalk()
    {
        // Entry i goes to row i of the board; the first two rows are the same in every layout.
        var texts = new List<string>()
        {
            "??? Ангел-Бедоносец ???",
            "Горе-поводырь",
            "Солнечная улыбка",
            "Яч",
            "Сирин с собачей головой",
            "Солнечный лучик",
        };
        G.MetaMain.TroubleManager.SetupTexts(texts);
    }
    
    private async UniTask FirstLoose()
    {
        await G.DialogueService.System.PlayDialogueAsync(
            CMS.Get<CMSEntity>("CMS/DialogueSystem/Dialogue2FirstLose"));
    }

    private async UniTask SecondLevel()
    {
        var dialogue = CMS.Get<CMSEntity>("CMS/DialogueSystem/Dialogue3Level");
        // The dialogue plays in index ranges with board actions between them: 0 to 0, a press on
        // GO_LEFT, a one-second pause, 1 to 1, the swap of rows 4 and 5, then 2 to 5 before
        // closing.
        await G.DialogueService.System.PlayLinesAsync(
            dialogue, 0, 0);
        
        // Needs an active object named GO_LEFT with a GenericButton in the loaded scene; its click
        // is invoked from code as if pressed.
        GameObject.Find("GO_LEFT").GetComponent<GenericButton>().OnClick.Invoke();
        await UniTask.Delay(1000); 
        await  G.DialogueService.System.PlayLinesAsync(
            dialogue, 1, 1);
        await G.MetaMain.TroubleManager.SwapLines(4, 5); 
        await G.DialogueService.System.PlayLinesAsync(
            dialogue, 2, 5);
        
        await G.DialogueService.System.CloseAsync();
    }

    private void SetupLeaderAfterSecondLevel()
    {
        var texts = new List<string>()
        {
            "??? Ангел-Бедоносец ???",
            "Горе-поводырь",
            "Солнечная улыбка",
            "Яч",
            "Солнечный лучик",
            "Сирин с собачей головой",
        };
        G.MetaMain.TroubleManager.SetupTexts(texts);
    }

    private async UniTask ThirdLevel()
    {
        var dialogue = CMS.Get<CMSEntity>("CMS/DialogueSystem/Dialogue4LevelThreeStart");
        // Same shape as SecondLevel with a different dialogue, rows 3 and 4 swapped, and a closing
        // range of 2 to 4.
        await G.DialogueService.System.PlayLinesAsync(
            dialogue, 0, 0);
        
        GameObject.Find("GO_LEFT").GetComponent<GenericButton>().OnClick.Invoke();
        await UniTask.Delay(1000); 
        await G.DialogueService.System.PlayLinesAsync(
            dialogue, 1, 1);
        await G.MetaMain.TroubleManager.SwapLines(3, 4); 
        await G.DialogueService.System.PlayLinesAsync(
            dialogue, 2, 4);
        
        await G.DialogueService.System.CloseAsync();
    }

    private void SetupLeaderAfterThirdLevel()
    {
        var texts = new List<string>()
        {
            "??? Ангел-Бедоносец ???",
            "Горе-поводырь",
            "Солнечная улыбка",
            "Солнечный лучик",
            "Яч",
            "Кошачья гарпия",
        };
        G.MetaMain.TroubleManager.SetupTexts(texts);
    }

    /// <summary>
    /// Row 2 is crossed out, then removed two seconds later. SetupLeaderAfterFourLevel is the layout
    /// that is reapplied on later visits.
    /// </summary>
    private async UniTask FourLevel()
    {
        // Waits half a second first; no dialogue plays in this beat.
        await UniTask.Delay(500); 
        
        GameObject.Find("GO_LEFT").GetComponent<GenericButton>().OnClick.Invoke();
        G.MetaMain.TroubleManager.CrossLine(2);
        
        await UniTask.Delay(2000);
        await G.MetaMain.TroubleManager.RemoveLine(2);
    }

    private void SetupLeaderAfterFourLevel()
    {
        var texts = new List<string>()
        {
            "??? Ангел-Бедоносец ???",
            "Горе-поводырь",
            "Солнечный лучик",
            "Яч",
            "Кошачья гарпия",
            "Солнечная улыбка",
        };
        G.MetaMain.TroubleManager.SetupTexts(texts);
    }
}
