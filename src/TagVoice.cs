/*
 * Serializable entity component holding a voice clip, an integer deltaSound, and the font asset,
 * material and color for text.
 */
using UnityEngine;
using GameAnalyticsSDK;
using Cysharp.Threading.Tasks;
using TMPro;

[System.Serializable]
public class TagVoice : EntityComponentDefinition
{
    public AudioClip voice;
    public int deltaSound;
    public TMP_FontAsset font;
    public Material textMaterial;
    public Color color;
}
