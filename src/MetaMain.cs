/*
 * Sets up the meta screen: Awake finds UIMeta and the scene's TroubleUIManager, then Start
 * registers G.MetaMain, fills the UI, starts meta music and, unless skipLore is set, asks the
 * orchestrator to play lore.
 */
using UnityEngine;

public class MetaMain : MonoBehaviour
{
    [HideInInspector]
    public UIMeta UIMeta;
    [HideInInspector]
    public TroubleUIManager TroubleManager;
    public CMSEntityPfb startDialogue;

    void Awake()
    {
        UIMeta = GetComponent<UIMeta>();
        
        TroubleManager = FindFirstObjectByType<TroubleUIManager>();
    }

    void Start()
    {
        G.MetaMain = this;
        
        UIMeta.Init();
        R.Audio.MetaMusic.PlayAsMusic(false);
        if (!CMS.GetConfig<ConfigMain>().skipLore)
        {
            G.GameOrchestrator.TryPlayLore();
        }
    }
}
