/*
 * Types out text through a TMPEffects writer behind an animation prefix, and plays a pitch-varied
 * letter sound for each visible character. Awake resolves the label and writer and hooks the
 * per-character callback for the component's whole lifetime. PlayAsync sets the text, restarts the
 * writer and waits for the writer's finish event, while Play starts the same work without waiting.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using TMPro;
using TMPEffects.CharacterData;
using TMPEffects.Components;
using UnityEngine;

public class SimpleTextAnimator : MonoBehaviour
{
    // Текст, записанный в TMP_Text до PlayAsync, ИГНОРИРУЕТСЯ — prefix всегда читается
    // из этого поля и подставляется автоматически.
    [Tooltip("Строка анимации — добавляется в начало любого текста (rich-text TMPEffects).")]
    [SerializeField] private string animationPrefix = "<+grow curve=easeinoutsine duration=0.25><+fade>";
    [Tooltip("Звук, который играет на каждую букву (не пробел).")]
    [SerializeField] private AudioClip letterSound;
    [SerializeField] private float pitchVariation = 0.15f;
    [SerializeField] private TMP_Text label;
    [SerializeField] private TMPWriter writer;

    private void Reset()
    {
        label = GetComponent<TMP_Text>();
        writer = GetComponent<TMPWriter>();
    }

    /// <summary>
    /// Falls back to components on the same object when the inspector references are empty; a
    /// writer must exist by this point, since the listener below is added without a null check.
    /// </summary>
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
        // Forget drops the returned task, so callers cannot await completion or cancel this run.
        PlayAsync(text).Forget();
    }

    public async UniTask PlayAsync(string text, CancellationToken ct = default)
    {
        // Each call gets a fresh completion source, and the writer's finish event completes it;
        // the listener is attached before RestartWriter so that a finish raised during the restart
        // is not missed.
        var tcs = new UniTaskCompletionSource();
        void Finish(TMPWriter _) => tcs.TrySetResult();
        writer.OnFinishWriter.AddListener(Finish);
        try
        {
            label.text = animationPrefix + text;
            writer.RestartWriter();
            // Cancelling ct only ends this wait with OperationCanceledException and the writer
            // keeps typing; the finally block still removes the finish listener in that case.
            await tcs.Task.AttachExternalCancellation(ct);
        }
        finally
        {
            writer.OnFinishWriter.RemoveListener(Finish);
        }
    }

    private void OnCharacterShown(TMPWriter writer, CharData character)
    {
        // Characters that TMP reports as invisible, such as spaces, make no sound.
        if (!character.info.isVisible)
        {
            return;
        }

        if (letterSound != null)
        {
            letterSound.PlayAsSoundRandomPitch(pitchVariation);
        }
    }
}
