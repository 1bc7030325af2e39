/*
 * Sets up the main menu on Start. It collects the GenericButtons whose parent is named "Group",
 * orders them by hierarchy position, and gives the first four the localisation keys and click
 * actions for starting the game, settings, credits and quitting. It then asks the menu to show
 * language selection and starts the main music.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private System.Collections.Generic.List<GenericButton> buttons;

    private GameObject _LocCanvas;
    private GameObject _languagePanel;
    
    private void Start()
    {
        Init();
        G.BasicMenu.TryStartShowLanguage();

        R.Audio.MainMusic.PlayAsMusic(false);
    }

    private void Init()
    {
        // Sibling order decides which button gets which action, so reordering the buttons in the
        // hierarchy swaps their behaviour. At least four matches must exist.
        buttons =
            FindObjectsByType<GenericButton>(FindObjectsSortMode.None)
                .Where(obj => obj.transform.parent.name == "Group")
                .OrderBy(b => b.transform.GetSiblingIndex())
                .ToList();

        buttons[0].transform.GetComponent<GenericText>().SetupText("startGame");
        buttons[0].OnClick.AddListener(() => 
        {
            // The load is started without being awaited.
            G.SceneLoader.Load("Meta", 0.75f).Forget();
        });

        buttons[1].transform.GetComponent<GenericText>().SetupText("settings");
        buttons[1].OnClick.AddListener(G.BasicMenu.OpenSettings);

        buttons[2].transform.GetComponent<GenericText>().SetupText("credits");
        buttons[2].OnClick.AddListener(G.BasicMenu.OpenCredits); 
        
        buttons[3].transform.GetComponent<GenericText>().SetupText("exit");
        buttons[3].OnClick.AddListener(Application.Quit);
    }
}
