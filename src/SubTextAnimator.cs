/*
 * Runs the same typewriter flow with a shorter grow prefix: a TMPEffects writer reveals the
 * prefixed text, each visible character plays the letter sound at a random pitch, and PlayAsync
 * completes when the writer reports that it has finished.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using TMPro;
using TMPEffects.Components;
using TMPEffects.CharacterData;
using UnityEngine;

public class SubTextAnimator : MonoBehaviour
{
    /// <summary>
    /// Prepended to every text passed to PlayAsync; whatever the label held before is replaced.
    /// </summary>
    [SerializeField] private string animationPrefix = "<+grow curve=easeinoutsine duration=0.05>";
    [SerializeField] private AudioClip letterSound;
    [SerializeField] private float pitchVariation = 0.15f;
    [SerializeField] private TMP_Text label;
    [SerializeField] private TMPWriter writer;

    private void Reset()
    {
        label = GetComponent<TMP_Text>();
        writer = GetComponent<TMPWriter>();
    }

    private void Awake()
    {
        if (label == null)
        {
            label = GetComponent<TMP_Text>();
        }
        if (writer == null)
        {
            writer = GetComponent<TMPWriter>();
        }
        // Subscribed once here and removed in OnDestroy, so repeated PlayAsync calls do not stack
        // letter callbacks.
        writer.OnCharacterShown.AddListener(OnCharacterShown);
    }

    private void OnDestroy()
    {
        if (writer != null)
        {
            writer.OnCharacterShown.RemoveListener(OnCharacterShown);
        }
    }

    public void Play(string text)
    {
        PlayAsync(text).Forget();
    }

    public async UniTask PlayAsync(string text, CancellationToken ct = default)
    {
        var tcs = new UniTaskCompletionSource();
        // Both conversions of this local function to a delegate compare equal, so the removal in
        // finally matches the added listener; TrySetResult ignores any repeat finish event.
        void Finish(TMPWriter _) => tcs.TrySetResult();
        writer.OnFinishWriter.AddListener(Finish);
        try
        {
            label.text = animationPrefix + text;
            writer.RestartWriter();
            // Cancellation ends only this await; the writer is not stopped.
            await tcs.Task.AttachExternalCancellation(ct);
        }
        finally
        {
            writer.OnFinishWriter.RemoveListener(Finish);
        }
    }

    private void OnCharacterShown(TMPWriter writer, CharData character)
    {
        if (!character.info.isVisible)
        {
            // Skips characters that TMP marks as not visible, such as whitespace.
            return;
        }

        if (letterSound != null)
        {
            letterSound.PlayAsSoundRandomPitch(pitchVariation);
        }
    }
}
