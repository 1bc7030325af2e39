/*
 * Tween extension helpers: a back-eased scale tween that zeroes the scale whenever any axis goes
 * negative, and a tween that drives a named material float from its current value to a target.
 */
using DG.Tweening;
using UnityEngine;

public static class MyTweens
{
    public static Tween DOScaleSafeBounce(this Transform source, Vector3 endScale, float time)
    {
        return source.DOScale(endScale, time).SetEase(Ease.InOutBack).OnUpdate(() =>
        {
            var result = source.localScale;
            // InOutBack undershoots below its start value, so a tween starting from zero scale
            // would briefly go negative and mirror the object. The whole scale is snapped to zero
            // instead.
            if (result.x < 0 || result.y < 0 || result.z < 0)
            {
                source.localScale = Vector3.zero;
            }
        });
    }

    public static Tween DoChangeMaterialFloat(this Material material, string name, float value, float time)
    {
        return DOTween.To(
            getter: () => material.GetFloat(name),
            setter: x => material.SetFloat(name, x),
            endValue: value,
            duration: time
        );
    }
}
