/*
 * Scale animations for a slot's visual root, with one tracked tween. Each new animation kills the
 * previous one and resets the scale first. isHovered makes a punch start from the 1.3 hover scale.
 */
using DG.Tweening;
using System;
using UnityEngine;

[Serializable]
public class UpgradeSlotVisualAnimator
{
    private Transform visualRoot;
    private Tween _transformTween;
    bool isHovered;

    public void Init(Transform s)
    {
        visualRoot = s;
    }

    public void Show()
    {
        // Kill(true) completes the old tween first, then the scale restarts from zero for the
        // appear bounce.
        _transformTween?.Kill(true);
        visualRoot.localScale = Vector3.zero;

        _transformTween = visualRoot.DOScaleSafeBounce(Vector3.one, 0.1f);
    }

    public void Punch(float count)
    {
        _transformTween?.Kill(false);
        // Punch restarts from the rest scale for the hover state, so repeated clicks don't make
        // the scale drift.
        visualRoot.localScale = isHovered ? Vector3.one * 1.3f : Vector3.one;

        _transformTween = visualRoot.DOPunchScale(Vector3.one * count, 0.2f, 10, 1).SetEase(Ease.InOutBack);
    }

    public void SizeOn()
    {
        isHovered = true;
        _transformTween?.Kill(false);
        visualRoot.localScale = Vector3.one;

        _transformTween = visualRoot.DOScaleSafeBounce(Vector3.one * 1.3f, 0.2f);
    }

    public void SizeOut()
    {
        isHovered = false;
        visualRoot.DOKill(false);
        visualRoot.localScale = Vector3.one * 1.3f;

        _transformTween = visualRoot.DOScaleSafeBounce(Vector3.one, 0.2f);
    }

    public void Dispose()
    {
        visualRoot.DOKill(false);
        _transformTween?.Kill(false);
    }
}
