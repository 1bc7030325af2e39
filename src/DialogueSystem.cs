/*
 * Shows a dialogue panel, types each line of a CMS dialogue entity through the TMPEffects writer,
 * and waits for a left click between lines. PlayDialogueAsync shows the panel, types every line
 * and hides it again. PlayLinesAsync types only a range of lines and leaves the panel open, so
 * later calls or CloseAsync can continue from there. Each of these calls cancels the previous
 * run's token source before creating its own. Per-character effects (icon punch and typing sound)
 * come from the writer's OnCharacterShown event and share _letterCounter, _muteCharFx and the
 * voice settings stored for the current dialogue.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPEffects.CharacterData;
using UnityEngine;
using UnityEngine.UI;
using TMPEffects.Components;
using TMPEffects.TextProcessing;
using TMPro;
using TMPEffects;
using UnityEngine.Events;

public class DialogueSystem : MonoBehaviour
{
    [Header("Refs (DialogueCanvas)")] [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField] private RectTransform panelRect;
    [SerializeField] private Image iconImage;
    [SerializeField] private Image iconShadow;
    [SerializeField] private RectTransform iconRect;
    [SerializeField] private TMP_Text label;
    [SerializeField] private TMPWriter writer;

    [Header("Появление букв")]
    [Tooltip("Rich-text префикс с show-анимациями TMPEffects, добавляется в начало каждой реплики.")]
    [SerializeField]
    private string appearRichPrefix =
        "<+grow curve=easeinoutsine duration=0.25><+fade duration=0.25>";

    [Header("Звук печати")]
    [Tooltip("Клип звука печати. Если пусто — берётся R.Audio.GhostWrite.")]
    [SerializeField]
    private AudioClip letterSound;

    [Tooltip("Звук проигрывается на каждую N-ю видимую (не пробел) букву.")]
    [SerializeField]
    private int soundEveryNLetters = 2;

    [SerializeField] private float letterPitchVariation = 0.2f;

    [Header("Панч иконки")]
    [Tooltip("Пинать иконку каждую N-ю видимую букву (по аналогии со звуком).")]
    [SerializeField]
    private int iconPunchEveryNLetters = 1;

    [Tooltip("Насколько сплющивать иконку по Y на каждый пинок (0.3 = до 0.7 от нормы).")]
    [SerializeField]
    private float iconPunchY = 0.3f;

    [SerializeField] private float iconPunchDuration = 0.18f;
    [SerializeField] private int iconPunchVibrato = 1;
    [SerializeField] private float iconPunchElasticity = 0.5f;

    [Header("Финальный пинок (в конце реплики)")]
    [Tooltip("Отдельный «долгий» заметный пинок, когда реплика допечаталась — в отличие от частых мелких.")]
    [SerializeField]
    private float iconFinalPunchY = 0.5f;

    [SerializeField] private float iconFinalPunchDuration = 0.5f;
    [SerializeField] private int iconFinalPunchVibrato = 3;
    [SerializeField] private float iconFinalPunchElasticity = 0.8f;

    [Header("Парение иконки")]
    [Tooltip("Амплитуда медленного покачивания иконки вверх-вниз (в единицах UI).")]
    [SerializeField]
    private float iconBobAmplitude = 20f;

    [Tooltip("Длительность половины цикла покачивания (сек).")]
    [SerializeField]
    private float iconBobDuration = 1.3f;

    [Header("Показ/скрытие панели")]
    [SerializeField] private float showHideDuration = 0.25f;

    /// <summary>
    /// This source belongs to the latest Play or Close call. Replacing it makes any earlier run
    /// throw at its next awaited yield, or at the check after a show or hide tween.
    /// </summary>
    private CancellationTokenSource _cts;
    private Sequence _showTween;
    private Tween _iconTween;
    private Tween _iconBobTween;

    private int _letterCounter;
    private bool _muteCharFx;
    private bool _ready;

    /// <summary>
    /// This flag is set before Show and cleared before Hide, so PlayLinesAsync and CloseAsync skip
    /// showing or hiding a panel that is already in that state.
    /// </summary>
    private bool _isOpen;

    private int loopCounter;

    private AudioClip _currentVoice;
    private int _currentSoundEvery;

    public Canvas myCanvas;

    private void Awake()
    {
        Setup();
    }

    public void Init()
    {
        Setup();
    }

    private void Setup()
    {
        // The guard lets both Awake and an explicit Init call run, while the listener is added and
        // the bob tween is started only once.
        if (_ready) return;
        _ready = true;

        if (writer != null) writer.OnCharacterShown.AddListener(OnCharacterShown);
        if (label != null) label.text = string.Empty;
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
        }

        // The panel starts hidden and collapsed, and Show grows it from zero scale.
        if (panelRect != null) panelRect.localScale = Vector3.zero;
        StartIconBob();
    }

    private void StartIconBob()
    {
        if (iconRect == null || iconBobAmplitude <= 0f) return;
        // The icon is moved up by the amplitude and then yoyos to base minus the amplitude. With
        // an amplitude of 20 it swings between base+20 and base-20 forever, and the tween is
        // killed together with the GameObject.
        Vector2 basePos = iconRect.anchoredPosition;
        iconRect.anchoredPosition = basePos + Vector2.up * iconBobAmplitude;
        _iconBobTween = iconRect.DOAnchorPosY(basePos.y - iconBobAmplitude, iconBobDuration)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo)
            .SetLink(gameObject);
    }

    private void OnDestroy()
    {
        if (writer != null) writer.OnCharacterShown.RemoveListener(OnCharacterShown);
        // The source is cancelled before it is disposed, so any pending dialogue run stops instead
        // of continuing on a destroyed object.
        _cts?.Cancel();
        _cts?.Dispose();
        _showTween?.Kill();
        _iconTween?.Kill();
        _iconBobTween?.Kill();
    }

    public void PlayDialogue(CMSEntity dialogue)
    {
        PlayDialogueAsync(dialogue).Forget();
    }

    public void PlayDialogue(string entityId)
    {
        PlayDialogue(CMS.Get<CMSEntity>(entityId));
    }

    public async UniTask PlayDialogueAsync(CMSEntity dialogue)
    {
        // A null entity or one without TagDialogue logs an error and returns before the current
        // run is cancelled.
        if (dialogue == null || !dialogue.Is(out TagDialogue data))
        {
            Debug.LogError($"[DialogueSystem] У ентити '{dialogue?.id}' нет тега TagDialogue.");
            return;
        }

        _cts?.Cancel();
        _cts?.Dispose();
        _cts = new CancellationTokenSource();
        var ct = _cts.Token;

        try
        {
            var defaultIcon = data.characterIcon != null ? data.characterIcon : dialogue.GetSprite();
            _currentVoice = data.voiceSound;
            // A non-positive per-dialogue cadence falls back to the inspector value
            // soundEveryNLetters.
            _currentSoundEvery = data.soundEveryNLetters > 0 ? data.soundEveryNLetters : soundEveryNLetters;

            _isOpen = true;
            await Show(ct);

            foreach (var ( key, lineIcon) in EnumerateLines(data))
            {
                // A per-line icon overrides the dialogue's icon, and the shadow always mirrors the
                // main image.
                iconImage.sprite = lineIcon != null ? lineIcon : defaultIcon;
                iconShadow.sprite = lineIcon != null ? lineIcon : defaultIcon;
                var text = G.LocSystem.Get(key);
                await TypeLine(text, ct);
                // A click is required after every line, including the last one, before the panel
                // hides.
                await WaitForClick(ct);
            }

            _isOpen = false;
            await Hide(ct);
        }
        catch (System.OperationCanceledException)
        {
        }
    }

    public async UniTask PlayLinesAsync(CMSEntity dialogue, int fromIndex, int toIndex)
    {
        if (dialogue == null || !dialogue.Is(out TagDialogue data))
        {
            Debug.LogError($"[DialogueSystem] У ентити '{dialogue?.id}' нет тега TagDialogue.");
            return;
        }

        _cts?.Cancel();
        _cts?.Dispose();
        _cts = new CancellationTokenSource();
        var ct = _cts.Token;

        try
        {
            var defaultIcon = data.characterIcon != null ? data.characterIcon : dialogue.GetSprite();

            if (!_isOpen)
            {
                _isOpen = true;
                await Show(ct);
            }

            _currentVoice = data.voiceSound;
            _currentSoundEvery = data.soundEveryNLetters > 0 ? data.soundEveryNLetters : soundEveryNLetters;

            // The lines are copied into a list so they can be indexed and counted.
            var all = new List<(string key, Sprite icon)>(EnumerateLines(data));
            var last = Mathf.Min(toIndex, all.Count - 1);
            for (var i = Mathf.Max(0, fromIndex); i <= last; i++)
            {
                iconImage.sprite = all[i].icon != null ? all[i].icon : defaultIcon;
                iconShadow.sprite = all[i].icon != null ? all[i].icon : defaultIcon;
                await TypeLine(G.LocSystem.Get(all[i].key), ct);
                await WaitForClick(ct);
            }
        }
        catch (System.OperationCanceledException)
        {
        }
    }

    public async UniTask CloseAsync()
    {
        _cts?.Cancel();
        _cts?.Dispose();
        _cts = new CancellationTokenSource();
        var ct = _cts.Token;

        try
        {
            // Even when the panel is already closed, the earlier run has been cancelled by this
            // point.
            if (!_isOpen) return;
            _isOpen = false;
            await Hide(ct);
        }
        catch (System.OperationCanceledException)
        {
        }
    }

    private static IEnumerable<(string key, Sprite icon)> EnumerateLines(TagDialogue data)
    {
        // A non-empty lines list takes precedence over lineKeys, and lineKeys entries carry no
        // icon. If neither is present, nothing is yielded.
        if (data.lines != null && data.lines.Count > 0)
        {
            foreach (var l in data.lines) yield return (l.key, l.icon);
        }
        else if (data.lineKeys != null)
        {
            foreach (var k in data.lineKeys) yield return (k, null);
        }
    }

    private string ApplyTokens(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        if (text.Contains("<catCount>"))
        {
            // Every occurrence of the token is replaced with the all-time killed-cat count from
            // the game's meta data.
            text = text.Replace("<catCount>", G.GameState.metaData.allTimeKilledCats.ToString());
        }

        return text;
    }

    private async UniTask TypeLine(string text, CancellationToken ct)
    {
        _letterCounter = 0;
        _muteCharFx = false;
        var finished = false;
        // The local handler captures finished, so the polling loop below sees the writer's finish
        // event.
        void OnFinish(TMPWriter _) => finished = true;
        writer.OnFinishWriter.AddListener(OnFinish);

        try
        {
            // The show-animation prefix goes in front of the text after tokens are substituted, so
            // every letter of the line gets the appear effect.
            label.text = appearRichPrefix + ApplyTokens(text);
            writer.RestartWriter();

            var skipped = false;
            while (!finished)
            {
                // Only the first click during typing skips. _muteCharFx is set before SkipWriter
                // so that characters revealed by the skip do not each fire a punch or sound.
                if (!skipped && Input.GetMouseButtonDown(0))
                {
                    skipped = true;
                    _muteCharFx = true;
                    writer.SkipWriter(true);
                }

                // Yielding with the token throws on cancellation, and the finally block still
                // removes the listener.
                await UniTask.Yield(PlayerLoopTiming.Update, ct);
            }
        }
        finally
        {
            writer.OnFinishWriter.RemoveListener(OnFinish);
        }

        // The final punch runs only when typing ends normally, not after cancellation.
        FinalPunchIcon();
    }

    private void OnCharacterShown(TMPWriter writer, CharData charData)
    {
        if (_muteCharFx) return;
        // Invisible characters such as spaces are not counted toward the punch and sound cadence.
        if (!charData.info.isVisible) return;

        _letterCounter++;

        if (iconPunchEveryNLetters > 0 && _letterCounter % iconPunchEveryNLetters == 0)
            PunchIcon();

        var every = _currentSoundEvery;
        // With a cadence of 2, letters 2, 4, 6 and so on play the sound, each with a random pitch
        // offset within letterPitchVariation.
        if (every > 0 && _letterCounter % every == 0)
        {
            // The clip is chosen in order of preference: the dialogue's voice, then the inspector
            // clip, then R.Audio.GhostWrite.
            var clip = _currentVoice != null ? _currentVoice : letterSound != null ? letterSound : R.Audio.GhostWrite;
            clip.PlayAsSoundRandomPitch(letterPitchVariation);
        }
    }

    private void PunchIcon()
    {
        if (iconRect == null) return;
        // The running punch is killed and the scale reset first, so rapid punches restart from
        // normal scale instead of stacking.
        _iconTween?.Kill();
        iconRect.localScale = Vector3.one;
        _iconTween = iconRect
            .DOPunchScale(new Vector3(0f, -iconPunchY, 0f), iconPunchDuration, iconPunchVibrato,
                iconPunchElasticity)
            .SetEase(Ease.OutQuad)
            .SetLink(gameObject)
            .OnComplete(() => iconRect.localScale = Vector3.one);
    }

    private void FinalPunchIcon()
    {
        if (iconRect == null) return;
        // FinalPunchIcon shares _iconTween with PunchIcon, so it replaces any small punch still
        // running.
        _iconTween?.Kill();
        iconRect.localScale = Vector3.one;
        _iconTween = iconRect
            .DOPunchScale(new Vector3(0f, -iconFinalPunchY, 0f), iconFinalPunchDuration, iconFinalPunchVibrato,
                iconFinalPunchElasticity)
            .SetEase(Ease.InOutBack)
            .SetLink(gameObject)
            .OnComplete(() => iconRect.localScale = Vector3.one);
    }

    private async UniTask WaitForClick(CancellationToken ct)
    {
        // The first yield moves past the frame whose mouse-down finished or skipped the line, so
        // that same click does not also advance the dialogue.
        await UniTask.Yield(PlayerLoopTiming.Update, ct);
        while (!Input.GetMouseButtonDown(0))
            await UniTask.Yield(PlayerLoopTiming.Update, ct);
        // The trailing yield keeps the advancing click, which stays down for its whole frame, from
        // being read as a skip by the next TypeLine.
        await UniTask.Yield(PlayerLoopTiming.Update, ct);
    }

    private async UniTask Show(CancellationToken ct)
    {
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;
        _showTween?.Kill();
        // Scale is reset to zero so the panel always grows from nothing, even if a hide was still
        // running.
        panelRect.localScale = Vector3.zero;
        _showTween = DOTween.Sequence()
            .Join(canvasGroup.DOFade(1f, showHideDuration))
            .Join(panelRect.DOScale(1f, showHideDuration).SetEase(Ease.OutBack))
            .SetLink(gameObject);
        await _showTween.AsyncWaitForCompletion();
        // The token does not stop the tween itself. Cancellation is checked only after the tween
        // completes.
        ct.ThrowIfCancellationRequested();
    }

    private async UniTask Hide(CancellationToken ct)
    {
        _showTween?.Kill();
        _showTween = DOTween.Sequence()
            .Join(canvasGroup.DOFade(0f, showHideDuration))
            .Join(panelRect.DOScale(0f, showHideDuration).SetEase(Ease.InBack))
            .SetLink(gameObject);
        await _showTween.AsyncWaitForCompletion();
        ct.ThrowIfCancellationRequested();
        // Input stays blocked until the fade-out finishes, and the label is cleared afterwards so
        // the next Show starts empty.
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
        label.text = string.Empty;
    }
}
