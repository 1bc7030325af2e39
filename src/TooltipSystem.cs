using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns one tooltip at a time on its own canvas; creating a new one replaces the reference, so
/// HideTooltip only closes the latest.
/// </summary>
public class TooltipSystem : MonoBehaviour, IService, INeedCameraForCanvas
{
    private Canvas myCanvas;
    private GameObject templeTooltip;

    private float _deltaUp = 1.5f;
    private bool isMovable;

    public void Init()
    {
        // The canvas is instantiated under the service holder, keeping world position.
        var tooltipSystemObj = Instantiate(Resources.Load<GameObject>("Services/TooltipSystem"), GameBootstrapper.serviceHolder.transform, true);
        myCanvas = tooltipSystemObj.GetComponent<Canvas>();
    }
    
    private void Start()
    {
    }

    private void Update()
    {
        // Movable tooltips follow the mouse every frame.
        if (templeTooltip != null && isMovable)
        {
            templeTooltip.transform.position = CalculateDynamicTooltipPos();
        }
    }


    public void UpdateCanvasField(Camera c)
    {
        myCanvas.worldCamera = c;
    }
    

    public GameObject CreateTooltip(GameObject g, bool isMov, Vector3 centerPos)
    {
        isMovable = isMov;
        R.Audio.MouseInButton.PlayAsSoundRandomPitch(0.15f);
        
        templeTooltip = Instantiate(g, myCanvas.transform);
        // The vertical offset comes from the tooltip prefab, so each tooltip type sets its own
        // distance.
        _deltaUp = templeTooltip.GetComponent<GenericTooltip>().deltaUp;
        
        
        if (isMovable is false)
        {
            Vector3 pos = centerPos;
            // Z is zeroed so the tooltip sits on the canvas plane instead of the source object's
            // depth.
            pos -= new Vector3(0, 0, centerPos.z);
            // Flips the offset: cursor in the lower 60% of the screen places the tooltip above,
            // otherwise below.
            pos += (Vector3.up * _deltaUp) * GetScreenVerticalHalf(Input.mousePosition);
            templeTooltip.transform.position = pos;
        }
        
        templeTooltip.GetComponent<GenericTooltip>().Open();
        
        return templeTooltip;
    }

    public void HideTooltip()
    {
        if (templeTooltip == null)
        {
            return;
        }

        if (templeTooltip.GetComponent<GenericTooltip>() != null)
        {
            templeTooltip.GetComponent<GenericTooltip>().Close();
        }
        
    }

    
    private Vector3 CalculateDynamicTooltipPos()
    {
        Vector3 pos = G.Camera.Camera.ScreenToWorldPoint(Input.mousePosition) + (Vector3.up * _deltaUp) * GetScreenVerticalHalf(Input.mousePosition);
        pos -= new Vector3(0, 0, pos.z);

        return pos;
    }
    
    private int GetScreenVerticalHalf(Vector2 screenPosition)
    {
        // Returns 1 below 60% of screen height, -1 otherwise; e.g. on a 1080 px screen the switch
        // is at y = 648.
        return(screenPosition.y < Screen.height * 0.6f) ? 1 : -1;
    }
}
