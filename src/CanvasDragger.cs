/*
 * Pans and zooms this object with the mouse. While the left button is held, the object moves by
 * the change in the mouse's world position times dragSensitivity, and that change is measured
 * again each frame. The new position is clamped to the bounds in the parent's local space. The
 * scroll wheel sets a uniform scale that is clamped between minScale and maxScale, and child
 * LineRenderer widths are rescaled to match. Start caches the parent, the main camera and the line
 * widths; before then, width updates do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDragger : MonoBehaviour
{

    [Header("Movement Settings")]
    [SerializeField] private Vector2 horizontalBounds = new Vector2(-5f, 5f);
    [SerializeField] private Vector2 verticalBounds = new Vector2(-5f, 5f);
    /// <summary>
    /// This multiplies the per-frame world-space mouse delta, so a 2-unit mouse move at 0.01 moves
    /// the object 0.02 units.
    /// </summary>
    [SerializeField] private float dragSensitivity = 0.01f;
    
    [Header("Zoom Settings")]
    [SerializeField] private float zoomSpeed = 0.5f;
    [SerializeField] private float minScale = 0.5f;
    [SerializeField] private float maxScale = 3.0f;
    
    private Vector3 _dragOrigin;
    private bool _isDragging;
    private Transform _parentTransform;
    private Camera _mainCamera;
    /// <summary>
    /// This is the last scale that was applied. New scales are compared against it so that tiny or
    /// clamped-away changes are skipped.
    /// </summary>
    private float _currentScale = 1f;

    private LineRenderer[] _lineRenderers;
    /// <summary>
    /// Each entry is a width per unit of scale, stored at the same index as its renderer in
    /// _lineRenderers.
    /// </summary>
    private float[] _originalLineWidths;

    private void Start()
    {
        _parentTransform = transform.parent;
        _mainCamera = Camera.main;

        FindAndCacheLineRenderers();
        
        // Only the x axis is read, because zoom always writes a uniform scale.
        _currentScale = transform.localScale.x;
    }

    private void FindAndCacheLineRenderers()
    {
        _lineRenderers = GetComponentsInChildren<LineRenderer>();
        // Dividing by the current scale normalises each width: a width of 0.2 at scale 2 is stored
        // as 0.1.
        _originalLineWidths = new float[_lineRenderers.Length];
        
        for (int i = 0; i < _lineRenderers.Length; i++)
        {
            // Only startWidth is stored, per unit of scale, and both ends are later set from it.
            _originalLineWidths[i] = _lineRenderers[i].startWidth / transform.localScale.x;
        }
    }

    void Update()
    {
        HandleMouseDrag();
        HandleMouseZoom();
    }

    private void HandleMouseDrag()
    {
        // The press frame only records the origin. Held frames move the object, and any frame
        // without the button ends the drag.
        if (Input.GetMouseButtonDown(0))
        {
            _dragOrigin = GetWorldMousePosition();
            _isDragging = true;
        }
        else if (Input.GetMouseButton(0))
        {
            // A drag counts only if the press was seen by this component. A button already held
            // when it began does nothing.
            if (_isDragging)
            {
                Vector3 currentMousePos = GetWorldMousePosition();

                Vector3 delta = (currentMousePos - _dragOrigin) * dragSensitivity;
                Vector3 targetWorldPos = transform.position + delta;
                Vector3 localTargetPos;
                
                // The position is converted into parent space so the bounds follow the parent. It
                // is clamped there and then converted back, and z passes through unclamped.
                if (_parentTransform != null)
                {
                    localTargetPos = _parentTransform.InverseTransformPoint(targetWorldPos);
                }
                else
                {
                    localTargetPos = targetWorldPos;
                }
                
                localTargetPos.x = Mathf.Clamp(localTargetPos.x, horizontalBounds.x, horizontalBounds.y);
                localTargetPos.y = Mathf.Clamp(localTargetPos.y, verticalBounds.x, verticalBounds.y);

                if (_parentTransform != null)
                {
                    transform.position = _parentTransform.TransformPoint(localTargetPos);
                }
                else
                {
                    transform.position = localTargetPos;
                }

                // Moving the origin to the current point keeps the next delta incremental. Without
                // this, the offset would be re-added every frame and the object would accelerate.
                _dragOrigin = currentMousePos;
            }
        }
        else
        {
            _isDragging = false;
        }
    }

    private Vector3 GetWorldMousePosition()
    {
        // Without a camera both samples are zero, so the delta is zero and the object never moves.
        if (_mainCamera == null) return Vector3.zero;
        
        Vector3 mousePosition = Input.mousePosition;
        // Using the camera-to-object z distance as depth makes the mouse point land on the
        // object's plane.
        mousePosition.z = Mathf.Abs(_mainCamera.transform.position.z - transform.position.z);
        return _mainCamera.ScreenToWorldPoint(mousePosition);
    }

    private void HandleMouseZoom()
    {
        float scrollDelta = Input.mouseScrollDelta.y;
        
        // Scroll values at or below 0.01 are treated as no input.
        if (Mathf.Abs(scrollDelta) > 0.01f)
        {
            // For example, a scroll of 1 with zoomSpeed 0.5 at scale 2 gives a change of 1, so the
            // new scale is 3.
            float scaleChange = scrollDelta * zoomSpeed * transform.localScale.x;
            float newScale = transform.localScale.x + scaleChange;

            // At scale 2.8, a scroll of 1 gives 2.8 + 1.4 = 4.2, which is clamped to 3.
            newScale = Mathf.Clamp(newScale, minScale, maxScale);
            
            // Already at a limit and scrolling past it, the clamped value equals _currentScale, so
            // the transform and the line widths are left alone.
            if (Mathf.Abs(newScale - _currentScale) > 0.001f)
            {
                transform.localScale = Vector3.one * newScale;
                _currentScale = newScale;
                
                UpdateLineRenderersWidth();
            }
        }
    }

    private void UpdateLineRenderersWidth()
    {
        // This guard covers calls made before Start has cached the renderers.
        if (_lineRenderers == null || _originalLineWidths == null) return;
        
        for (int i = 0; i < _lineRenderers.Length; i++)
        {
            if (_lineRenderers[i] != null)
            {
                // For example, a stored 0.1 per unit at scale 3 gives a width of 0.3 at both ends.
                float scaledWidth = _originalLineWidths[i] * _currentScale;

                _lineRenderers[i].startWidth = scaledWidth;
                _lineRenderers[i].endWidth = scaledWidth;
            }
        }
    }

    /// <summary>
    /// Draws the drag bounds as a yellow wire box when the object is selected. The size is
    /// multiplied by this object's own scale, and the center is placed through the parent
    /// transform.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        
        Vector3 center;
        Vector3 size = new Vector3(
            horizontalBounds.y - horizontalBounds.x, 
            verticalBounds.y - verticalBounds.x, 
            0.1f
        );

        float scale = transform.localScale.x;
        size *= scale;
        
        // The cached parent exists only after Start, so in play mode it is used and in the editor
        // transform.parent is read directly. With no parent, the bounds center sits in world space
        // at the object's z.
        if (_parentTransform != null && Application.isPlaying)
        {
            center = _parentTransform.position + _parentTransform.TransformVector(new Vector3(
                (horizontalBounds.x + horizontalBounds.y) * 0.5f,
                (verticalBounds.x + verticalBounds.y) * 0.5f,
                0f
            ));
        }
        else if (transform.parent != null)
        {
            Transform parent = transform.parent;
            center = parent.position + parent.TransformVector(new Vector3(
                (horizontalBounds.x + horizontalBounds.y) * 0.5f,
                (verticalBounds.x + verticalBounds.y) * 0.5f,
                0f
            ));
        }
        else
        {
            center = new Vector3(
                (horizontalBounds.x + horizontalBounds.y) * 0.5f,
                (verticalBounds.x + verticalBounds.y) * 0.5f,
                transform.position.z
            );
        }
        
        Gizmos.DrawWireCube(center, size);
    }

    private void OnValidate()
    {
        // An inspector edit during play reapplies the line widths at the current scale.
        if (Application.isPlaying && _lineRenderers != null)
        {
            UpdateLineRenderersWidth();
        }
    }
}
