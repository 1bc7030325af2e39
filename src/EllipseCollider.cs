/*
 * Builds a closed ellipse for the PolygonCollider2D once at Start, placing segment points evenly
 * by angle around the local origin with half-widths radiusX and radiusY.
 */
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
public class EllipseCollider : MonoBehaviour
{
    public float radiusX = 2f;
    public float radiusY = 1f;
    public int segments = 32;

    void Start()
    {
        var poly = GetComponent<PolygonCollider2D>();
        Vector2[] points = new Vector2[segments];

        for (int i = 0; i < segments; i++)
        {
            float angle = i * Mathf.PI * 2f / segments;
            points[i] = new Vector2(Mathf.Cos(angle) * radiusX, Mathf.Sin(angle) * radiusY);
        }

        poly.SetPath(0, points);
    }
}
