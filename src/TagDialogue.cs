/*
 * Serializable dialogue data for an entity: each line pairs a localization key with an optional
 * icon, and the component adds a default icon, a voice clip with its letter interval, and two
 * lists of lines. It only stores these values; none of the fallbacks its tooltips describe is
 * applied here.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DialogueLine
{
    [Tooltip("Ключ локализации реплики (G.LocSystem.Get).")]
    public string key;
    [Tooltip("Иконка для этой реплики. Если пусто — берётся characterIcon.")]
    public Sprite icon;
}

[System.Serializable]
public class TagDialogue : EntityComponentDefinition
{
    [Tooltip("Иконка говорящего по умолчанию. Используется, если у реплики не задана своя.\nЕсли пусто — берётся TagSprite этой же ентити.")]
    public Sprite characterIcon;

    [Tooltip("Сэмпл голоса — играет каждую N-ю букву во время печати этого диалога.\nЕсли пусто — берётся letterSound с DialogueSystem.")]
    public AudioClip voiceSound;

    [Tooltip("Звук голоса играет каждую N-ю букву. 0 — взять значение с DialogueSystem.")]
    public int soundEveryNLetters;
    
    [Tooltip("Реплики со своей иконкой на каждую строку. Если список не пуст — используется он.")]
    public List<DialogueLine> lines = new List<DialogueLine>();
    
    [Tooltip("Старый способ: только ключи локализации (иконка = characterIcon). Используется, если lines пуст.")]
    public List<string> lineKeys = new List<string>();
}
