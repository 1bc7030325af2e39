/*
 * Shows localized text for a key and optional arguments on a TextMeshPro component. It refreshes
 * on Start, on every enable and whenever SetupText changes the key.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;

public class GenericText : MonoBehaviour
{
    private string key = "none";
    private TMP_Text text;
    private string[] args;

    private void Awake()
    {
        if (TryGetComponent<TMP_Text>(out var textComponent))
        {
            text = textComponent;
        }
        else if (transform.GetComponentInChildren<TMP_Text>(true) != null)
        {
            text = transform.GetComponentInChildren<TMP_Text>(true);
        }
        else
        {
            text = transform.GetChild(0).GetComponentInChildren<TMP_Text>(true);
        }
    }

    private void Start()
    {
        UpdateUI();
    }

    public void OnEnable()
    {
        UpdateUI();
    }
    public void SetupText(string key)
    {
        // Clears the arguments so that ones from an earlier key are not applied to this one.
        this.args = null;
        this.key = key;
        UpdateUI();
    }
    public void SetupText(string key, params string[] arg)
    {
        this.args = arg;
        this.key = key;
        UpdateUI();
    }

    public void UpdateUI()
    {
        text.text = G.LocSystem.Get(key, args);
        // Rebuilds the layout at once so that layout sizes follow the new text length this frame.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(this.gameObject.GetComponent<RectTransform>());
    }
}
