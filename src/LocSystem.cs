using UnityEngine;

/// <summary>
/// Texts by key in the current language, from the Localization table in Resources (key -> {en, ru}).
/// </summary>
public class LocSystem : MonoBehaviour, IService
{
    public string language = "ru";

    private SerializableDictionary<string, LocString> _texts;

    public void Init()
    {
        _texts = JsonUtility.FromJson<SerializableDictionary<string, LocString>>(
            Resources.Load<TextAsset>("Localization").text);
    }

    /// <summary>
    /// An unknown key is returned as it is. Arguments fill the text's {0}, {1}... places.
    /// </summary>
    public string Get(string key, params string[] args)
    {
        if (key == null || !_texts.TryGetValue(key, out var loc))
        {
            return key;
        }

        var text = loc.GetText();
        return args != null && args.Length > 0 ? string.Format(text, args) : text;
    }

    public void UpdateTexts()
    {
        foreach (var text in FindObjectsByType<GenericText>(FindObjectsSortMode.None))
        {
            text.UpdateUI();
        }
    }
}
