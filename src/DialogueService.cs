/*
 * Init instantiates the dialogue canvas prefab from Resources under the service holder and keeps
 * its DialogueSystem and Canvas components for later use.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class DialogueService : MonoBehaviour, IService, INeedCameraForCanvas
{
    private Canvas myCanvas;
    public DialogueSystem System;

    public void Init()
    {
        var pref = Resources.Load<GameObject>("Services/DialogueCanvas");
        var go = Object.Instantiate(pref, GameBootstrapper.serviceHolder.transform, worldPositionStays: true);
        System = go.GetComponent<DialogueSystem>();
        myCanvas = go.GetComponent<Canvas>();
    }

    public void UpdateCanvasField(Camera c)
    {
        // Init must run first, since myCanvas is only assigned there.
        myCanvas.worldCamera = c;
    }
}
