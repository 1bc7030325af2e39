/*
 * Plays the ending music, hides the end canvas and writes the in-game time into its text, then
 * waits five seconds, plays the end dialogue and fades the canvas in with input enabled.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class Ending : MonoBehaviour
{
    [SerializeField] private CMSEntityPfb endDialogue;
    public CanvasGroup endCanvasGroup;
    public TMP_Text endText;
    
    void Start()
    {
        AudioExtensions.PlayAsMusic(R.Audio.endMusicForRealNotSteal, false);
        endCanvasGroup.alpha = 0;
        endCanvasGroup.interactable = false;
        endCanvasGroup.blocksRaycasts = false;
        
        string timeInStr = string.Format("{0} минут, {1} секунд",
            (int)(G.GameState.timeState.GetTimeInGame() / 60),
            (int)(G.GameState.timeState.GetTimeInGame() % 60));
        
        endText.text = "Вы потратили на прохождение: " + timeInStr;
        
        G.GAO.PushEndEvents();
        // Runs unawaited so Start returns at once.
        End().Forget();
    }

    async UniTask End()
    {
        await UniTask.Delay(5000);
        await G.DialogueService.System.PlayDialogueAsync(endDialogue.AsEntity());
        
        endCanvasGroup.DOFade(1,0.5f);
        endCanvasGroup.interactable = true;
        endCanvasGroup.blocksRaycasts = true;
    }
}
