/*
 * Makes the attached camera sort transparent renderers along sortAxis, reapplying on enable and on
 * every inspector edit, in edit mode too.
 */
using UnityEngine;

/// <summary>
/// Y-сортировка 2D-спрайтов: камере ставится transparencySortMode = CustomAxis
/// с заданной осью сортировки.
/// </summary>
[ExecuteAlways]
[RequireComponent(typeof(Camera))]
public class YSortByAxis : MonoBehaviour
{
    [Tooltip("Ось сортировки. (0,1,0) = по Y: чем ниже объект, тем он ближе.")]
    public Vector3 sortAxis = new Vector3(0f, 1f, 0f);

    void OnEnable() { Apply(); }
    void OnValidate() { Apply(); }

    void Apply()
    {
        var cam = GetComponent<Camera>();
        if (cam == null) return;
        cam.transparencySortMode = TransparencySortMode.CustomAxis;
        // With the default (0,1,0), sprites lower on screen draw in front of higher ones.
        cam.transparencySortAxis = sortAxis;
    }
}
