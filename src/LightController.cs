/*
 * Init finds the scene's global 2D light, and the other methods tween its intensity or color so
 * that callers can await the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Cysharp.Threading.Tasks;
using System.Linq;

public class LightController : MonoBehaviour
{
    public Light2D globalLight;

    public void Init()
    {
        SetupLight();
    }
    public void SetupLight()
    {
        // With no sort order, several global lights yield an arbitrary one, and none leaves the
        // field null.
        globalLight = FindObjectsByType<Light2D>(FindObjectsSortMode.None)
           .FirstOrDefault(l => l.lightType == Light2D.LightType.Global);
    }

    public async UniTask SetLight(float intensity)
    {
        await DOTween.To(() => globalLight.intensity, x => globalLight.intensity = x, intensity, 0.25f).AsyncWaitForCompletion();
    }
    public async UniTask RestoreLight()
    {
        // Returns to intensity 1 over the same 0.25 seconds that SetLight uses.
        await DOTween.To(() => globalLight.intensity, x => globalLight.intensity = x, 1, 0.25f).AsyncWaitForCompletion();
    }
    public async UniTask SetColor(Color color)
    {
        await DOTween.To(() => globalLight.color, x => globalLight.color = x, color, 0.75f).AsyncWaitForCompletion();
    }
}
