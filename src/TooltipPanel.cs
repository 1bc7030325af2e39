using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TooltipPanel : MonoBehaviour
{
    private UpgradeSlot s;
    
    [Header("UIStuff")]
    public TMP_Text label;
    public TMP_Text description;
    public TMP_Text effect;
    public List<GameObject> costsLabels;
    
    public void Init(UpgradeSlot source)
    {
        s = source;
        
        label.text = G.LocSystem.Get(source.config.keyBase + "Label");
        description.text = G.LocSystem.Get(source.config.keyBase + "Desc");
    }

    public void Update()
    {
        if (s != null)
        {
            // Below max level the effect shows "current -> result"; at max only the current value.
            if (s.State.CurrentLevel != s.State.MaxLevel)
            {
                effect.text = s.config.upgradesData.effect.GetCurrentValue() + " -> " + s.config.upgradesData.effect.GetResultValue();
            }
            else
            {
                effect.text = s.config.upgradesData.effect.GetCurrentValue();
            }
            
            // Costs are refreshed every frame so the soul counts follow spending live.
            SetupCosts(s.State.CurrentLevel);
        }
    }

    private void SetupCosts(int state)
    {
        if (s.State.isMaxed)
        {
            foreach (var cost in costsLabels)
            {
                cost.SetActive(false);
            }
        }
        else
        {
            // Only soul costs are shown; other cost kinds leave the labels as they were.
            if (s.config.GetRealCost(state).IsSoulCost())
            {
                costsLabels[0].SetActive(true);
                // Children 4 and 5 of the first cost label hold the owned souls and the price;
                // reordering that prefab breaks this.
                costsLabels[0].transform.GetChild(4).GetComponent<TMP_Text>().text = G.GameState.metaData.souls.ToString();
                costsLabels[0].transform.GetChild(5).GetComponent<TMP_Text>().text = s.config.GetRealCost(state).soulCost.ToString();
            }
        }
    }
}
