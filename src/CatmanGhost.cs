using DG.Tweening;
using UnityEngine;

public class CatmanGhost : MonoBehaviour
{
    private DG.Tweening.Tween myTween;
    private DG.Tweening.Tween myTween2;

    private void Start() {
        // The int overload of Random.Range excludes the max, so the values are 6–9.
        float time = Random.Range(6, 10);
        float flyHeight = Random.Range(6, 10);
        myTween = transform.DOMove(transform.position + Vector3.up * flyHeight, time);
        // The fade ends one second before the object is destroyed, so the sprite is already
        // invisible when it goes.
        myTween2 = transform.GetComponent<SpriteRenderer>().DOFade(0, time - 1);
        Destroy(this.gameObject, time);
    }

    private void OnDestroy() {
        myTween?.Kill();
        myTween2?.Kill();
    }
}
