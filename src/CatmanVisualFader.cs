/*
 * Gives all of a cat's sprites one shared copy of the first sprite's material, so the hit flash
 * and golden look are set once for all of them. Init must run before the other methods.
 */
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.Feedbacks;
using UnityEngine;

public class CatmanVisualFader
{
    private List<SpriteRenderer> _allVisual;
    private Tween _materialTween;
    private Material baseMat;

    public void Init(List<SpriteRenderer> srs)
    {
        _allVisual = srs;
        baseMat = new Material(_allVisual[0].material);
        foreach (var sr in _allVisual)
        {
            sr.material = baseMat;
        }
    }
    
    public void StartHitEffect()
    {
        // Kill(true) completes the previous flash first, then the blend restarts at 1 and eases to
        // 0 over 0.5 s.
        _materialTween?.Kill(true);

        baseMat.SetFloat("_HitEffectBlend", 1f);
        _materialTween = MyTweens.DoChangeMaterialFloat(baseMat, "_HitEffectBlend",0f, 0.5f);
    }
    
    public void SetupGoldenEffect()
    {
        baseMat.SetFloat("_Glow", 3.5f);
        baseMat.SetFloat("_ColorRampBlend",  1f);
    }

    public void Dispose() {
        _materialTween.Kill();
        // The runtime copy made in Init is released with the cat.
        Object.Destroy(baseMat);
    }
}
