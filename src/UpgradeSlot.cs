/*
 * A clickable upgrade node. Awake builds its state and visual from the entity's UpgradeSlotEntity,
 * hovering a revealed slot shows a tooltip, and clicking buys a level. Every reveal or purchase is
 * mirrored into the meta tree save list, and Save is called only after a click. Clicking applies
 * the effect and pays the cost for the current level before incrementing it, so costs are indexed
 * by the level being bought.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class UpgradeSlot : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public CMSEntityPfb upgradeEntity;

    [HideInInspector] public UpgradeSlotEntity config;

    public UpgradeSlotVisual Visual;
    public UpgradeState State;
    public TooltipTrigger tooltipTrigger;
    public List<UpgradeSlot> nearSlots = new List<UpgradeSlot>();

    public string SlotId => upgradeEntity.GetId();

    /// <summary>
    /// Visual must be fetched before Initialize runs, and State.Initialize copies MaxLevel from
    /// config so isMaxed is correct before any click.
    /// </summary>
    private void Awake()
    {
        Visual = GetComponent<UpgradeSlotVisual>();
        State = new UpgradeState();
        config = upgradeEntity.AsEntity().Get<UpgradeSlotEntity>();

        Visual.Initialize(this, upgradeEntity.AsEntity());
        State.Initialize(config);
        tooltipTrigger = GetComponent<TooltipTrigger>();
        Visual.UpdateVisual();
    }

    private List<UpgradeSlotSaveData> GetRightTreeSaveData()
    {
        return G.GameState.metaData.metaTreeData;
    }

    public void OpenMe()
    {
        State.IsRevealed = true;

        var saveData = GetRightTreeSaveData();

        // The save list is searched linearly by slot id; a missing entry is created from the
        // current state so the graph can restore it later.
        var existingSlot = saveData.FirstOrDefault(x => x.slotId == SlotId);
        if (existingSlot != null)
        {
            existingSlot.isRevealed = true;
        }
        else
        {
            saveData.Add(new UpgradeSlotSaveData
            {
                slotId = SlotId,
                isRevealed = State.IsRevealed,
                currentLevel = State.CurrentLevel,
                maxLevel = State.MaxLevel
            });
        }

        Visual.OpenMe();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!IsClickable()) return;
        G.GAO.PushFunnelEvent("FirstUpgrade");

        Visual.PunchSize();
        config.upgradesData.effect.InvokeEffect();
        // The cost is read before AddLevel. With three costs, levels 0, 1 and 2 pay costs[0],
        // costs[1] and costs[2], and level 3 is maxed.
        config.GetRealCost(State.CurrentLevel).PayCost();
        State.AddLevel();
        Visual.UpdateVisual();

        // Only the first purchase opens the neighbouring slots; later levels leave the graph
        // alone.
        if (State.CurrentLevel == 1)
            G.Graph.OpenNear(this);

        var saveData = GetRightTreeSaveData();

        var existingSlot = saveData.FirstOrDefault(x => x.slotId == SlotId);
        if (existingSlot != null)
        {
            existingSlot.currentLevel = State.CurrentLevel;
        }
        else
        {
            saveData.Add(new UpgradeSlotSaveData
            {
                slotId = SlotId,
                isRevealed = State.IsRevealed,
                currentLevel = State.CurrentLevel,
                maxLevel = State.MaxLevel
            });
        }

        G.GameDataService.Save();
    }

    public bool IsClickable()
    {
        // The cost check runs last, so a maxed slot never indexes costs past the end of the list.
        return State.IsRevealed && !State.isMaxed && config.GetRealCost(State.CurrentLevel).PayableCost();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!State.IsRevealed)
            return;
        Visual.SizeOn();
        var tt = tooltipTrigger.CreateTooltip();
        tt.GetComponent<TooltipPanel>().Init(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!State.IsRevealed)
            return;
        Visual.SizeOut();
        tooltipTrigger.HideTooltip();
    }
}
