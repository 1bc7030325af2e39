/*
 * Animates a tooltip's RectTransform in and out with DOTween, starting hidden at zero scale. Open
 * grows it to scale. Close shrinks it to zero, waits 500 ms and destroys the object unless Open
 * was called in the meantime. isOpen makes repeated Open or Close calls do nothing.
 * currentSequence holds the running tween so each new animation kills the previous one.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericTooltip : MonoBehaviour
{
    public float scale = 1f;
    /// <summary>
    /// TooltipSystem reads this offset when it positions the tooltip.
    /// </summary>
    public float deltaUp = 1f;
    private float animationDuration = 0.35f;
    /// <summary>
    /// OutBack overshoots its target, so a shrink to zero can briefly pass below zero. The OnUpdate
    /// callback clamps that back to zero.
    /// </summary>
    private Ease easeType = Ease.OutBack;
    private Sequence currentSequence;
    private bool isOpen = false;
    private RectTransform rectTransform;
    
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        rectTransform.localScale = Vector3.zero;
        isOpen = false;
    }
    
    private void OnDestroy()
    {
        CancelCurrentAnimation();
        currentSequence?.Kill();
    }
    
    public void Open()
    {
        if (isOpen) return;
        isOpen = true;
        CancelCurrentAnimation();
        // Open does not wait: the grow animation runs on its own.
        AnimateScale(Vector3.one*scale).Forget();
    }
    
    public async void Close()
    {
        if (!isOpen) return;
        isOpen = false;
        CancelCurrentAnimation();
        await AnimateScale(Vector3.zero);
        
        await UniTask.Delay(500);
        
        // An Open during the shrink or the delay keeps the tooltip.
        if (!isOpen) Destroy(gameObject);
    }
    
    private void CancelCurrentAnimation()
    {
        currentSequence?.Kill();
        currentSequence = null;
    }
    
    private async UniTask AnimateScale(Vector3 targetScale)
    {
        await AnimateScaleAsync(targetScale);
    }
    
    private async UniTask AnimateScaleAsync(Vector3 targetScale)
    {
        // A local copy is kept so that, after the await, the code can tell whether a newer
        // sequence replaced this one.
        var sequence = currentSequence = DOTween.Sequence();
        
        currentSequence.Append(
            rectTransform.DOScale(targetScale, animationDuration)
                .SetEase(easeType)
                .SetUpdate(true)
                .OnUpdate(() => 
                {
                    Vector3 scale = transform.localScale;
                    if (scale.x < 0 || scale.y < 0 || scale.z < 0)
                    {
                        transform.localScale = Vector3.zero;
                    }
                })
        );
        
        currentSequence.SetUpdate(true);
        
        currentSequence.SetRecyclable(true);

        await currentSequence.AsyncWaitForCompletion().AsUniTask();
        // A sequence started since then stays cancellable.
        if (currentSequence == sequence) currentSequence = null;
    }
}
