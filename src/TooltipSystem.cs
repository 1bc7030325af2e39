/*
 * Service that owns a tooltip canvas and the most recently created tooltip. Init instantiates the
 * canvas prefab under the service holder. CreateTooltip instantiates a tooltip prefab on that
 * canvas and plays a hover sound. A fixed tooltip is placed once, offset from a given position; a
 * movable one is moved to the mouse by Update every frame. HideTooltip asks the current tooltip to
 * close itself. The offset points up or down depending on where the mouse is on screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TooltipSystem : MonoBehaviour, IService, INeedCameraForCanvas
{
    private Canvas myCanvas;
    /// <summary>
    /// Each CreateTooltip call replaces this reference. Once the tooltip destroys itself, Unity's
    /// null check makes it compare equal to null.
    /// </summary>
    private GameObject currentTooltip;

    private float _deltaUp = 1.5f;
    private bool isMovable;

    public void Init()
    {
        // Passing true keeps the prefab's world position when it is parented under the service
        // holder.
        var tooltipSystemObj = Instantiate(Resources.Load<GameObject>("Services/TooltipSystem"), GameBootstrapper.serviceHolder.transform, true);
        myCanvas = tooltipSystemObj.GetComponent<Canvas>();
    }
    
    private void Start()
    {
    }

    private void Update()
    {
        if (currentTooltip != null && isMovable)
        {
            currentTooltip.transform.position = CalculateDynamicTooltipPos();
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
        
        currentTooltip = Instantiate(g, myCanvas.transform);
        // The prefab must carry a GenericTooltip, which supplies the vertical offset.
        _deltaUp = currentTooltip.GetComponent<GenericTooltip>().deltaUp;
        
        
        if (isMovable is false)
        {
            Vector3 pos = centerPos;
            // z is zeroed so the tooltip sits on the z = 0 plane.
            pos -= new Vector3(0, 0, centerPos.z);
            // With deltaUp 1.5, a mouse in the lower 60% of the screen puts the tooltip 1.5 units
            // above the position; otherwise it goes 1.5 below.
            pos += (Vector3.up * _deltaUp) * GetScreenVerticalHalf(Input.mousePosition);
            currentTooltip.transform.position = pos;
        }
        
        currentTooltip.GetComponent<GenericTooltip>().Open();
        
        return currentTooltip;
    }

    public void HideTooltip()
    {
        if (currentTooltip == null)
        {
            return;
        }

        if (currentTooltip.GetComponent<GenericTooltip>() != null)
        {
            currentTooltip.GetComponent<GenericTooltip>().Close();
        }
        
    }

    
    private Vector3 CalculateDynamicTooltipPos()
    {
        // The mouse is converted through G.Camera's camera and then flattened to z = 0, like a
        // fixed placement.
        Vector3 pos = G.Camera.Camera.ScreenToWorldPoint(Input.mousePosition) + (Vector3.up * _deltaUp) * GetScreenVerticalHalf(Input.mousePosition);
        pos -= new Vector3(0, 0, pos.z);

        return pos;
    }
    
    private int GetScreenVerticalHalf(Vector2 screenPosition)
    {
        // On a 1000-pixel-high screen, y = 500 is below 600 and returns 1 (up), while y = 700
        // returns -1 (down).
        return(screenPosition.y < Screen.height * 0.6f) ? 1 : -1;
    }
}
