/*
 * Animated button driven by its first child's scale. Hover plays a sound and settles at 0.8 via
 * 0.7, leaving restores full size, and a click dips to 0.55 before invoking OnClick.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class GenericButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField]
    public UnityEvent OnClick;

    public void OnPointerEnter(PointerEventData eventData)
    {
        R.Audio.MouseInButton.PlayAsSoundRandomPitch(0.17f);
        DOTween.Sequence().Append(transform.GetChild(0).DOScale(Vector3.one * 0.7f, 0.1f).SetEase(Ease.OutBack)).Append(transform.GetChild(0).DOScale(Vector3.one * 0.8f, 0.2f).SetEase(Ease.OutBack));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.GetChild(0).DOScale(Vector3.one, 0.3f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        R.Audio.part.PlayAsSoundRandomPitch(0.15f);
        DOTween.Sequence().Append(transform.GetChild(0).DOScale(Vector3.one * 0.55f, 0.1f)).Append(transform.GetChild(0).DOScale(Vector3.one * 0.8f, 0.1f));
        // The event fires at once, while the press tween is still running.
        OnClick.Invoke();
    }
    public void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
        // Also kills tweens on the child transform, which is the target of every scale tween here.
        transform.GetChild(0).DOKill();
    }
}
