/*
 * End-of-run summary panel. It builds rich text listing the creatures killed this run: the hatter
 * first with its money, then the rest by tier with kills times souls each, then the run total.
 * TMPWriter types the text, and a random-pitch sound plays every fifth character. The rerun button
 * shows only while some cats remain alive. A waving counter shows how many upgrades are affordable
 * and is hidden at zero.
 */
using System.Linq;
using TMPEffects.Components;
using TMPro;
using UnityEngine;

public class UIEndRunPanel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text mainText;
    /// <summary>
    /// Counts characters shown since the last sound, staying between 0 and 4 after each call.
    /// </summary>
    private int count;
    
    [SerializeField]
    private GameObject countObj;

    [SerializeField]
    private TMP_Text countText;

    [SerializeField] private GameObject rerunButton;
    
    private void OnEnable()
    {
        mainText.text = GenerateText();
        rerunButton.SetActive(!G.Main.CatController.IsAllCatsKilled);
    }

    private void Start()
    {
        // OnEnable runs before Start on the first enable, so the text and button are set there
        // too. Start adds the listener and music once.
        mainText.GetComponent<TMPWriter>().OnCharacterShown.AddListener((a, b) =>
        {
            OnCharShow();
        });


        mainText.text = GenerateText();
        
        R.Audio.AfterEnd.PlayAsMusic(true);
        
        countObj.SetActive(GetAffordableUpgradesCount() != 0);
        countText.text = $"<wave amp=3>{GetAffordableUpgradesCount()}";
        
        rerunButton.SetActive(!G.Main.CatController.IsAllCatsKilled);
    }

    private void OnCharShow()
    {
        count++;

        // On the fifth character the count reaches 5, drops back to 0 and the sound plays.
        if (count >= 5)
        {
            count %= 5;
            R.Audio.GhostWrite.PlayAsSoundRandomPitch(0.2f);
        }
    }
    
    /// <summary>
    /// Counts revealed slots below their max level whose cost at the current level is payable.
    /// Missing entities, and entities that are not UpgradeSlotEntity, are skipped. A null tree
    /// gives 0.
    /// </summary>
    public int GetAffordableUpgradesCount()
    {
        int count = 0;
        var slots = G.GameState.metaData.metaTreeData;
        if (slots == null) return 0;

        foreach (var slotData in slots)
        {
            if (!slotData.isRevealed) continue;

            var entity = CMS.Get<CMSEntity>(slotData.slotId);
            if (entity == null || !entity.Is<UpgradeSlotEntity>()) continue;
            
            var upgradeConfig = entity.Get<UpgradeSlotEntity>();

            if (slotData.currentLevel < upgradeConfig.maxLevel)
            {
                var nextCost = upgradeConfig.GetRealCost(slotData.currentLevel);

                if (nextCost.PayableCost())
                {
                    count++;
                }
            }
        }

        return count;
    }
    private string GenerateText()
    {
        string s = "<+grow curve=easeoutback>Убито существ:\n\n";
        
        var killedIds = G.GameState.runData.currentKilledCatmans.Keys.ToList();

        // The hatter's line uses hatterMoney instead of kills times a per-creature soul value, so
        // the loop below skips it.
        if (killedIds.Contains(G.GameState.stats.hatterPath))
        {
            var cId = G.GameState.stats.hatterPath;
            var cName = CMS.Get<CMSEntity>(cId).Get<CatmanData>().name;
            var cKilled = G.GameState.runData.currentKilledCatmans[cId];
            var cSouls = G.GameState.runData.hatterMoney;
            
            s += $"-<color=yellow>{cName}</color> <color=orange>({cKilled})</color> -> <color=orange>{cSouls}</color>.\n";
        }
        
        // Creatures are listed in ascending tier.
        foreach (var k in killedIds.OrderBy(a => CMS.Get<CMSEntity>(a).Get<CatmanData>().tier))
        {
            if (k == G.GameState.stats.hatterPath)
                continue;
            
            var cId = k;
            var cName = CMS.Get<CMSEntity>(cId).Get<CatmanData>().name;
            var cKilled = G.GameState.runData.currentKilledCatmans[cId];
            var cSouls = G.GameState.stats.dictCatmanIdToSoulCount[cId];
            
            // For example, 4 killed at 3 souls each prints "4 x 3 = 12".
            s += $"-<color=yellow>{cName}</color> <color=orange>({cKilled})</color>. {cKilled} x {cSouls} = <color=orange>{cKilled*cSouls}</color>.\n";
        }

        s += "\n";
        
        s += $"<color=yellow>Итого за забег:</color> {G.GameState.runData.GetAllKilledCatmanResult()}<sprite=0>\n";

        return s;
    }
}
