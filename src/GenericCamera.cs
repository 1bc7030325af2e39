using DG.Tweening;
using UnityEngine;

/// <summary>
/// The scene's camera. It registers itself as G.Camera on Awake, so every scene sets it.
/// </summary>
public class GenericCamera : MonoBehaviour
{
    private Camera _camera;
    private Tween _moveTween;

    public Camera Camera => _camera != null ? _camera : _camera = GetComponent<Camera>();

    private void Awake()
    {
        G.Camera = this;
    }

    /// <summary>
    /// Moves to the position's x and y; the camera keeps its own z.
    /// </summary>
    public void MoveToGamePos(Vector3 pos, float duration)
    {
        _moveTween?.Kill();
        _moveTween = transform.DOMove(new Vector3(pos.x, pos.y, transform.position.z), duration).SetLink(gameObject);
    }
}
