/*
 * Loads a scene by name behind an optional full-screen fade. With ConfigMain.showFading set, the
 * panel made in Init blocks raycasts and fades in over the given seconds, and then the scene
 * loads. Each service in G.Services that implements IOnSceneLoaded then gets the scene name, and
 * each that implements INeedCameraForCanvas gets the new Camera.main. Last, the panel fades out
 * and lets input through. Init must run before Load.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches scenes behind a full-screen fade, then tells the services about the new scene and its camera.
/// </summary>
public class SceneLoader : MonoBehaviour, IService
{
    private CanvasGroup _fade;

    public void Init()
    {
        var fade = Instantiate(Resources.Load<GameObject>("Services/Fade"), GameBootstrapper.serviceHolder.transform);
        _fade = fade.GetComponent<CanvasGroup>();
        _fade.alpha = 0f;
        _fade.blocksRaycasts = false;
    }

    public async UniTask Load(string scene, float fade)
    {
        var showFading = CMS.GetConfig<ConfigMain>().showFading;
        if (showFading)
        {
            _fade.blocksRaycasts = true;
            await _fade.DOFade(1f, fade).AsyncWaitForCompletion();
        }

        // LoadScene completes on a later frame, so the sceneLoaded callback marks when Camera.main
        // belongs to the new scene.
        var loaded = new UniTaskCompletionSource();
        void OnLoaded(Scene s, LoadSceneMode mode) => loaded.TrySetResult();
        SceneManager.sceneLoaded += OnLoaded;
        SceneManager.LoadScene(scene);
        await loaded.Task;
        SceneManager.sceneLoaded -= OnLoaded;

        var sceneCamera = Camera.main;
        foreach (var service in G.Services)
        {
            if (service is IOnSceneLoaded onSceneLoaded) onSceneLoaded.SceneLoaded(scene);
            if (service is INeedCameraForCanvas needCamera) needCamera.UpdateCanvasField(sceneCamera);
        }

        if (showFading)
        {
            await _fade.DOFade(0f, fade).AsyncWaitForCompletion();
            _fade.blocksRaycasts = false;
        }
    }
}
