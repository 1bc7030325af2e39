/*
 * Every frame, shows run timer progress: the slider shows elapsed time over the maximum, and the
 * text shows the time left. For example, at 30 of 60 the bar is at 0.5 with 30 remaining.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMainTimer : MonoBehaviour
{
    [SerializeField] private Slider bar;
    [SerializeField] private TMP_Text text;

    private void Update()
    {
        if (bar == null)
            return;

        float amount = G.GameState.runData.currentTimer / G.GameState.runData.currentMaxTimer;
        bar.value = amount;
        
        text.SetText($"<wave amp=2>" + (G.GameState.runData.currentMaxTimer - G.GameState.runData.currentTimer).FormatN1WithSec());
    }
}
