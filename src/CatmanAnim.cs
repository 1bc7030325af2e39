/*
 * Drives a cat's idle and hit animations with DOTween. Init stores the root and sprite transforms,
 * StartAnim loops a vertical squash and a slight sway on the sprite, PunchOnHit pulses the root,
 * and Destroy kills all three tweens.
 */
using DG.Tweening;
using UnityEngine;

public class CatmanAnim
{
    private Tween scaleAnim;
    private Tween rotateAnim;
    
    private Tween _transformTween;

    private Transform SRTransform;
    private Transform visualRoot;

    public void Init(Transform vr, Transform sr)
    {
        visualRoot = vr;
        SRTransform = sr;
    }
    
    public void StartAnim()
    {
        scaleAnim = SRTransform.DOScaleY(1.1f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(Random.Range(0.0f, 0.5f));
        // The sway starts at 1.5 degrees, applied at once, and yoyos to -1.5. Random delays keep
        // cats out of step.
        rotateAnim = SRTransform.DORotate(new Vector3(0,0,-1.5f),1).From(new Vector3(0,0,1.5f),true,false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(Random.Range(0.0f, 0.5f));
    }
    
    public void PunchOnHit()
    {
        _transformTween?.Kill();
        visualRoot.localScale = Vector3.one;
        _transformTween = visualRoot.DOPunchScale(Vector3.one * 0.5f, 0.3f, 10, 1f).SetEase(Ease.InOutBack);
    }

    public void Destroy() {
        scaleAnim?.Kill();
        rotateAnim?.Kill();
        _transformTween?.Kill();
    }
}
