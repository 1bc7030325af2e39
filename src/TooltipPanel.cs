/*
 * Shows an upgrade slot's tooltip. Init stores the slot and sets the title and description from
 * localisation keys made of the config's keyBase plus "Label" or "Desc". After that, Update
 * rewrites the effect and cost texts every frame from the slot's live state. Before Init, Update
 * does nothing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TooltipPanel : MonoBehaviour
{
    private UpgradeSlot slot;
    
    [Header("UIStuff")]
    public TMP_Text label;
    public TMP_Text description;
    public TMP_Text effect;
    public List<GameObject> costsLabels;
    
    public void Init(UpgradeSlot source)
    {
        slot = source;
        
        label.text = G.LocSystem.Get(source.config.keyBase + "Label");
        description.text = G.LocSystem.Get(source.config.keyBase + "Desc");
    }

    public void Update()
    {
        if (slot != null)
        {
            // Below max level, the text shows the current and result values joined by " -> ". At
            // max level it shows only the current value.
            if (slot.State.CurrentLevel != slot.State.MaxLevel)
            {
                effect.text = slot.config.upgradesData.effect.GetCurrentValue() + " -> " + slot.config.upgradesData.effect.GetResultValue();
            }
            else
            {
                effect.text = slot.config.upgradesData.effect.GetCurrentValue();
            }
            
            SetupCosts(slot.State.CurrentLevel);
        }
    }

    private void SetupCosts(int level)
    {
        // A maxed slot hides every cost label. Otherwise only soul costs are handled, and other
        // cost types leave the labels as they were.
        if (slot.State.isMaxed)
        {
            foreach (var cost in costsLabels)
            {
                cost.SetActive(false);
            }
        }
        else
        {
            if (slot.config.GetRealCost(level).IsSoulCost())
            {
                costsLabels[0].SetActive(true);
                // The child indices come from the label prefab's layout: child 4 shows the
                // player's souls and child 5 the price.
                costsLabels[0].transform.GetChild(4).GetComponent<TMP_Text>().text = G.GameState.metaData.souls.ToString();
                costsLabels[0].transform.GetChild(5).GetComponent<TMP_Text>().text = slot.config.GetRealCost(level).soulCost.ToString();
            }
        }
    }
}
