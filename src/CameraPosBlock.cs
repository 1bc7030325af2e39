/*
 * Sends the game camera to a scene transform's position and, if a clip is assigned, starts that
 * clip as music.
 */
using UnityEngine;

public class CameraPosBlock : MonoBehaviour
{
    public Transform cameraPosition;
    public AudioClip musicTheme;

    public void GoThere()
    {
        G.Camera.MoveToGamePos(cameraPosition.position, 0.8f);
        if (musicTheme != null)
        {
            musicTheme.PlayAsMusic(false);
        }
    }
}
