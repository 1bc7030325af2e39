/*
 * Plays the start and stop banners on one text RectTransform. Each line is typed by TMPWriter,
 * held, then flown up while it fades out. Play runs the start lines in order and awaits every
 * step. PlayStop types the end line, waits 2 seconds and starts the fly-out without awaiting it.
 * The token cancels the waits for typing and for delays.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPEffects.Components;
using TMPro;
using UnityEngine;

public class UIMainTextAnimator : MonoBehaviour
{
    [SerializeField]
    private RectTransform rect;

    [SerializeField]
    private float holdAfterTyped = 0.5f;
    [SerializeField]
    private float flyUpDistance = 80f;
    [SerializeField]
    private float flyDuration = 0.4f;

    private TMP_Text label;
    private TMPWriter writer;
    /// <summary>
    /// All three components are taken from rect in Awake, so that object must carry a TMP_Text, a
    /// TMPWriter and a CanvasGroup.
    /// </summary>
    private CanvasGroup group;

    private readonly string[] _lines =
    {
        "<+grow><+fade duration=0.1><color=yellow>На старт, <color=orange>внимание",
        "<+grow><+fade duration=0.1><wave speed=5><color=red>Жги!"
    };

    private string endLine = "<+grow><+fade duration=0.1><wave speed=5><color=red>Стоп!";

    private Vector2 home;

    private void Awake()
    {
        label = rect.GetComponent<TMP_Text>();
        writer = rect.GetComponent<TMPWriter>();
        group  = rect.GetComponent<CanvasGroup>();
    }

    public async UniTask Play(CancellationToken ct)
    {
        foreach (var line in _lines)
        {
            // The previous line left the banner raised and transparent, so position and alpha are
            // reset first.
            rect.anchoredPosition = home;
            group.alpha      = 1;

            await TypeLine(line, ct);

            await UniTask.Delay(System.TimeSpan.FromSeconds(line == _lines[^1]? holdAfterTyped : holdAfterTyped), cancellationToken: ct);

            // The banner rises flyUpDistance with InBack while fading to 0. SetLink ties the tween
            // to this GameObject's lifetime.
            await DOTween.Sequence()
                .Join(rect .DOAnchorPosY(home.y + flyUpDistance, flyDuration).SetEase(Ease.InBack))
                .Join(group.DOFade(0, flyDuration))
                .SetLink(gameObject)
                .AsyncWaitForCompletion();
        }
    }

    public async UniTask PlayStop(CancellationToken ct)
    {
        rect.anchoredPosition = home;
        group.alpha      = 1;
        await TypeLine(endLine, ct);

        await UniTask.Delay(System.TimeSpan.FromSeconds(2), cancellationToken: ct);
        
        // This tween is not awaited, so PlayStop returns as soon as the fly-out starts.
        DOTween.Sequence()
            .Join(rect .DOAnchorPosY(home.y + flyUpDistance, flyDuration).SetEase(Ease.InBack))
            .Join(group.DOFade(0, flyDuration))
            .SetLink(gameObject);
    }

    private async UniTask TypeLine(string text, CancellationToken ct)
    {
        // The writer's finish event completes this source, which turns typing into something that
        // can be awaited.
        var tcs = new UniTaskCompletionSource();
        void OnFinished(TMPWriter _) => tcs.TrySetResult();

        writer.OnFinishWriter.AddListener(OnFinished);
        try
        {
            label.text = text;
            writer.RestartWriter();
            // Cancelling ct ends the wait with a cancellation even if the writer has not finished.
            await tcs.Task.AttachExternalCancellation(ct);
        }
        finally
        {
            // Removing the handler in finally stops repeated calls from piling up listeners, and
            // stops an old handler from completing a stale source.
            writer.OnFinishWriter.RemoveListener(OnFinished);
        }
    }
}
