using UnityEngine;

/// <summary>
/// Swaps to the click cursor while the left mouse button is held. trigger ensures the texture is
/// rebuilt only on press and release edges, not every frame.
/// </summary>
public class CursorManager : MonoBehaviour, IService, IOnSceneLoaded
{
    bool trigger;
    Texture2D _cursorTexture;

    public void Init()
    {
        trigger = false;
    }

    public void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (!trigger)
            {
                trigger = true;
                SetCursor(CursorType.clickIt);
            }
        }
        else
        {
            if (trigger)
            {
                trigger = false;
                SetBaseCursor();
            }
        }
    }

    public void SetBaseCursor()
    {
        SetCursor(CursorType.justPoint);
    }


    public void SetCursor(CursorType type)
    {
        var customCursor = type.GetTexture();
        // ForceSoftware is used so the 64-pixel resized texture is drawn as-is, whatever the
        // hardware cursor size limits are.
        var resized = ResizeCursor(customCursor, 64);
        Cursor.SetCursor(resized, type.GetDelta(), CursorMode.ForceSoftware);
        // The texture it replaces is no longer shown, so it is released.
        if (_cursorTexture != null) Destroy(_cursorTexture);
        _cursorTexture = resized;
    }

    /// <summary>
    /// The texture is scaled by blitting it into a temporary square render texture and reading it
    /// back. Each call allocates a new Texture2D, which SetCursor destroys once it is replaced.
    /// </summary>
    Texture2D ResizeCursor(Texture2D source, int newWidth)
    {
        var rt = RenderTexture.GetTemporary(newWidth, newWidth, 0);
        Graphics.Blit(source, rt);
        var result = new Texture2D(newWidth, newWidth, TextureFormat.RGBA32, false);
        RenderTexture.active = rt;
        result.ReadPixels(new Rect(0, 0, newWidth, newWidth), 0, 0);
        result.Apply();
        RenderTexture.ReleaseTemporary(rt);
        return result;
    }

    public void SceneLoaded(string n)
    {
        G.CursorManager.SetBaseCursor();
    }

    /// <summary>
    /// Regaining focus resets the cursor to the pointer, so a click cursor left from before focus
    /// was lost is not kept.
    /// </summary>
    public void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            SetCursor(CursorType.justPoint);
        }
    }
}
