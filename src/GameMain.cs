/*
 * Runs one play round. Awake registers the object as G.Main and gathers sibling and scene
 * components. Start resets run data, places the level's cats, shows the laser and allows input
 * while a per-frame timer counts up. The round ends when the timer reaches its maximum or no cat
 * is left; input and the laser then stop, the closing text plays, lore may run, and results go to
 * meta data before the end panel opens. Destroying the object cancels the awaits through its
 * destroy token.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

public class GameMain : MonoBehaviour
{
    [HideInInspector]
    public DeadRay DeadRay;
    [HideInInspector]
    public UIMain UIMain;
    [HideInInspector]
    public ObjectPlacer ObjectPlacer;
    [HideInInspector]
    public CatController CatController;
    [HideInInspector]
    public GroundGenerator GroundGenerator;
    [HideInInspector]
    public CoreLoreManager LoreManager;

    void Awake()
    {
        G.Main = this;

        DeadRay = FindFirstObjectByType<DeadRay>();
        UIMain = GetComponent<UIMain>();
        ObjectPlacer = GetComponent<ObjectPlacer>();
        CatController = GetComponent<CatController>();
        GroundGenerator = FindFirstObjectByType<GroundGenerator>();
        LoreManager = GetComponent<CoreLoreManager>();
    }
    async void Start()
    {
        R.Audio.CoreMusic.PlayAsMusic(true);
        G.Camera = FindFirstObjectByType<GenericCamera>();
        
        G.GameState.ResetDataForRun();
        
        DeadRay.Init();
        DeadRay.Visual.ShowLaser().Forget();
        
        if (ObjectPlacer != null)
        {
            ObjectPlacer.PlaceForLevel(G.GameState.runData.levelData);
        }

        // Camera size and ground generation happen only after a preset was actually placed; the
        // orthographic size grows linearly with the preset's scale.
        if (GroundGenerator != null && ObjectPlacer != null && ObjectPlacer.CurrentPreset != null)
        {
            float scale = ObjectPlacer.CurrentPreset.scale;
            G.Camera.Camera.orthographicSize = 3.834f* scale;
            GroundGenerator.Generate(1.2f);
            
        }
    
        if (!CMS.GetConfig<ConfigMain>().skipStartRunText)
        {
            await UIMain.mainTextAnim.Play(this.GetCancellationTokenOnDestroy());
        }
        DeadRay.AllowInput(true);
        // False means the object was destroyed mid-round, so none of the end-of-round steps run.
        if (!await StartTimer(this.GetCancellationTokenOnDestroy()))
        {
            return;
        }
        DeadRay.AllowInput(false);
        DeadRay.Visual.StopLaser();
        if (!CMS.GetConfig<ConfigMain>().skipStartRunText)
        {
            await UIMain.mainTextAnim.PlayStop(this.GetCancellationTokenOnDestroy());
        }
        else
        {
            // Without the closing text animation, a fixed one-second pause (in milliseconds) still
            // separates the stop from the end panel.
            await UniTask.Delay(1000);
        }

        // Lore plays only when the round ended because every cat was gone, not on timeout.
        if (CatController.IsAllCatsKilled)
        {
            await LoreManager.TryPlayLoreScene();
        }
        FirstLooseCheck();
        G.GameState.ApplyCoreResultToMeta();
        UIMain.endPanel.SetActive(true);
    }
    
    /// <summary>
    /// Adds frame time to the run timer once per frame. The do-while adds at least one frame even
    /// if the timer already reached its maximum. Cancellation is caught instead of thrown and
    /// reported as false.
    /// </summary>
    async UniTask<bool> StartTimer(CancellationToken ct)
    { 
        do
        { 
            G.GameState.runData.currentTimer += Time.deltaTime; 
            if(await UniTask.Yield(ct).SuppressCancellationThrow())
            {
                return false;
            }
        }
        while(G.GameState.runData.currentTimer < G.GameState.runData.currentMaxTimer && !CatController.IsAllCatsKilled);
        return true;
    }

    /// <summary>
    /// Moves lore past StartTalk after a round, whatever its outcome, and only while it is still at
    /// that state.
    /// </summary>
    void FirstLooseCheck()
    {
        if (G.GameState.Lore.State == LoreState.StartTalk)
        {
            G.GameState.Lore.NextState();
        }
    }
}
