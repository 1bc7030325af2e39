/*
 * Builds the basic menu from two UI panels. One is a buttons canvas whose first two buttons open
 * the settings and credits panels on the UI canvas. The other is that UI canvas, whose sixth child
 * is the language panel. Init must run before any other member, since every method reaches into
 * the canvases it stores. Picking a language writes it to the localisation system, refreshes texts
 * and closes the panel. The buttons canvas is shown only in the scene named "Meta".
 */
using UnityEngine;

public class BasicMenu: MonoBehaviour, IService, INeedCameraForCanvas, IOnSceneLoaded
{
    public Canvas buttonsCanvas;     
    public Canvas basicUI;
    public void Init()
    {
        var button = GameBootstrapper.CreateUIPanel("BasicButtons");
        buttonsCanvas = button.GetComponent<Canvas>();

        var  ui = GameBootstrapper.CreateUIPanel("BasicUI");
        basicUI = ui.GetComponent<Canvas>();
        // Child indices are positional: child 0 of each canvas pairs with settings (as in
        // OpenSettings) and child 1 with credits, so reordering children in the panel prefabs
        // changes which button opens which panel.
        buttonsCanvas.transform.GetChild(0).GetComponent<GenericButton>().OnClick.AddListener(() =>
        {
            basicUI.transform.GetChild(0).gameObject.SetActive(true);
        });
        buttonsCanvas.transform.GetChild(1).GetComponent<GenericButton>().OnClick.AddListener(() =>
        {
            basicUI.transform.GetChild(1).gameObject.SetActive(true);
        });
        // The language panel's body holds a title, then the ru and en buttons.
        var languageBody = basicUI.transform.GetChild(5).GetChild(0);
        languageBody.GetChild(1).GetComponent<GenericButton>().OnClick.AddListener(() => SetLanguage("ru"));
        languageBody.GetChild(2).GetComponent<GenericButton>().OnClick.AddListener(() => SetLanguage("en"));
    }

    private void SetLanguage(string language)
    {
        G.LocSystem.language = language;
        G.LocSystem.UpdateTexts();
        // Closing goes through the panel's UIPanelScaler rather than deactivating it directly,
        // unlike the way the panels are opened.
        basicUI.transform.GetChild(5).GetComponent<UIPanelScaler>().Close();
    }

    public void TryStartShowLanguage()
    {
        var config = CMS.GetConfig<ConfigMain>();
        // The panel opens only when the config enables it and the first-start flag is still unset;
        // setting the flag first means it shows once per save, until ResetToDefault in the save
        // service clears it.
        if (!config.showLocOnStart || G.GameState.timeState.firstStart) return;
        
        G.GameState.timeState.firstStart = true;
        basicUI.transform.GetChild(5).gameObject.SetActive(true);
    }

    public void OpenSettings()
    {
        basicUI.transform.GetChild(0).gameObject.SetActive(true);
        
    }

    public void OpenCredits()
    {
        basicUI.transform.GetChild(1).gameObject.SetActive(true);
    }

    public void UpdateCanvasField(Camera c)
    {
        buttonsCanvas.worldCamera = c;
        basicUI.worldCamera = c;
    }

    public void SceneLoaded(string n)
    {
        // Runs on each scene load with the scene name; any scene other than "Meta" hides the
        // buttons canvas, while the UI canvas stays as it is.
        buttonsCanvas.gameObject.SetActive(n == "Meta");
    }
}
