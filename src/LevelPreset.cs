/*
 * Holds a level scale and a NavMeshSurface, filling the surface from children when it is unset;
 * Build bakes that surface's navmesh.
 */
using NavMeshPlus.Components;
using UnityEngine;

/// <summary>
/// Пресет уровня: масштаб и поверхность навмеша для запекания.
/// </summary>
public class LevelPreset : MonoBehaviour
{
    public float scale;
    public NavMeshSurface surface;

    void Reset() { surface = GetComponentInChildren<NavMeshSurface>(); }
    void OnValidate()
    {
        if (surface == null)
            surface = GetComponentInChildren<NavMeshSurface>();
    }

    public void Build()
    {
        if (surface == null)
            surface = GetComponentInChildren<NavMeshSurface>();
        // Build needs a NavMeshSurface on this object or a child.
        surface.BuildNavMesh();
    }
}
