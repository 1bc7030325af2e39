/*
 * Lets an object receive the Unity Camera for its canvas to use.
 */
using UnityEngine;

public interface INeedCameraForCanvas
{
    public void UpdateCanvasField(Camera c);
}
