/*
 * Forwards to the tooltip service. It creates the tooltip prefab chosen by tooltipType at this
 * object's position, or hides the current tooltip.
 */
using UnityEngine;

public class TooltipTrigger : MonoBehaviour
{
    public TooltipType tooltipType;

    public bool isMovable;

    public GameObject CreateTooltip()
    {
        return G.TooltipSystem.CreateTooltip(tooltipType.GetTooltipObject(), isMovable, transform.position);
    }

    public void HideTooltip()
    {
        G.TooltipSystem.HideTooltip();
    }

}
