using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;

public static class TextPopupExtensions
{
    /// <summary>
    /// Shows a copy of the holder with the text, colour and scale given, floats it up by riseDistance (in the
    /// holder's units) over riseSeconds while fading it out over fadeSeconds, then destroys it. The copy is not
    /// parented, so it outlives the holder.
    /// </summary>
    public static async UniTask CreateTextPopup(this TMP_Text holder, string text, Color color, float scale,
        float riseSeconds, float fadeSeconds, float riseDistance)
    {
        var popup = Object.Instantiate(holder, holder.transform.position, Quaternion.identity);
        popup.transform.localScale = holder.transform.lossyScale * scale;
        popup.gameObject.SetActive(true);
        popup.text = text;
        popup.color = color;

        var transparent = color;
        transparent.a = 0f;
        var rise = Vector3.up * riseDistance * holder.transform.lossyScale.y;
        popup.transform.DOMove(popup.transform.position + rise, riseSeconds).SetLink(popup.gameObject);
        await DOTween.To(() => popup.color, c => popup.color = c, transparent, fadeSeconds)
            .SetLink(popup.gameObject).AsyncWaitForCompletion();

        if (popup != null)
        {
            Object.Destroy(popup.gameObject);
        }
    }
}
