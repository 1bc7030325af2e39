/*
 * Every frame, shows the share of the level's creatures already removed, computed as (all −
 * remaining) / all, on the slider and as a percentage.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMainPercentToWin : MonoBehaviour
{
    [SerializeField]
    private Slider bar;
    [SerializeField]
    private TMP_Text text;

    private void Update()
    {
        if (bar == null) 
            return;
        
        var allCount = CMS.GetConfig<ConfigLevelsSetup>().GetAllCount(G.GameState.runData.levelData);
        var amount = (allCount - G.Main.CatController.Count) / allCount;

        bar.value = amount;
        text.SetText($"<wave amp=2>" + amount.FormatP0());
    }
}
