/*
 * A ghost spawned on a cat's death. It rises 6–9 units over 6–9 seconds, finishes fading a second
 * before the end, and is destroyed with the move.
 */
using DG.Tweening;
using UnityEngine;

public class CatmanGhost : MonoBehaviour
{
    private DG.Tweening.Tween moveTween;
    private DG.Tweening.Tween fadeTween;

    private void Start() {
        // The integer overload makes 10 exclusive.
        float time = Random.Range(6, 10);
        float flyHeight = Random.Range(6, 10);
        moveTween = transform.DOMove(transform.position + Vector3.up * flyHeight, time);
        fadeTween = transform.GetComponent<SpriteRenderer>().DOFade(0, time - 1);
        Destroy(this.gameObject, time);
    }

    private void OnDestroy() {
        moveTween?.Kill();
        fadeTween?.Kill();
    }
}
