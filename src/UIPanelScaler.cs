/*
 * Pops the first child in with an elastic scale on every enable and shrinks it before deactivating
 * on close, setting inAnim while either animation runs.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using DG.Tweening;

public class UIPanelScaler : MonoBehaviour
{
    public bool inAnim = false;

    private async UniTask OnEnable()
    {
        inAnim = true;
        R.Audio.PanelIn.PlayAsSound(0);
        Transform panel = transform.GetChild(0);
        // Setting the scale to zero first keeps the panel hidden during the 50 ms wait before the
        // tween starts.
        panel.localScale = Vector3.zero;
        await UniTask.Delay(50);
        await panel.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutElastic, 1.1f, 0.5f).AsyncWaitForCompletion();
        inAnim = false;
    }

    public void Close()
    {
        CloseAnim();
    }

    public async void CloseAnim()
    {
        inAnim = true;
        DOTween.Sequence();
        await transform.GetChild(0).DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack, 0.7f).AsyncWaitForCompletion();
        await UniTask.Delay(75);
        inAnim = false;
        // Because the object is deactivated here, the next enable replays the open animation.
        gameObject.SetActive(false);

    }
    public void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
