/*
 * Plays one of three scripted lore cutscenes, chosen by the current lore state, and advances that
 * state once the scene finishes. The three scenes share an opening: the smile sprite drops in from
 * above while its shadow grows, then it swaps to a laughing sprite and its shader's UV shake
 * speeds up. The steps are sequenced by awaiting DOTween tweens, converted to UniTask, and fixed
 * millisecond delays. Most tweens are linked to this object. Start runs the sequence by itself
 * only when showItNow is set.
 */
using DG.Tweening;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class CoreLoreManager : MonoBehaviour
{
    /// <summary>
    /// When true, Start launches the lore scene without awaiting it; otherwise something else must
    /// call TryPlayLoreScene.
    /// </summary>
    public bool showItNow;
    [Header("FirstLoreObj")]
    public GameObject SunsmileOne;
    public SpriteRenderer UnderSmileShadowOne;
    public GameObject catmanLore;
    public SubTextAnimator textAnimator;
    public GameObject leftSmilePart;
    public GameObject rightSmilePart;
    public CanvasGroup blackOut;
    [Header("SomeData")]
    public Sprite LaughtSprite;

    private void Start()
    {
        if(showItNow) TryPlayLoreScene().Forget();
    }

    /// <summary>
    /// Each case awaits its scene before calling NextState, so the state only moves on after a full
    /// scene. FourLevel advances without playing anything, and any other state leaves the state
    /// unchanged.
    /// </summary>
    public async UniTask TryPlayLoreScene()
    {
        // Returning here also skips NextState, so with skipLore set the lore state stays where it
        // is.
        if(CMS.GetConfig<ConfigMain>().skipLore) return;
        switch(G.GameState.Lore.State)
        {
            case LoreState.FirstLoose:
                await JustShowSmile();
                G.GameState.Lore.NextState();
            break;
            case LoreState.SecondLevel:
                await ShowSmileAndSword();
                G.GameState.Lore.NextState();
            break;
            case LoreState.ThirdLevel:
                await KillingSmileScene();
                G.GameState.Lore.NextState();
            break;
            case LoreState.FourLevel:
                G.GameState.Lore.NextState();
            break;
        }
    }

    async UniTask JustShowSmile()
    {
        // Starts the character far to the right at x = 15, so the later move to x = 3 walks it
        // into view.
        catmanLore.transform.position = new Vector3(15f,0f,0);
        // Keeps the resting sprite so it can be restored after the laugh.
        var normalSmile = SunsmileOne.GetComponent<SpriteRenderer>().sprite;
        // Gives the renderer a new material copied from its current one, so the _ShakeUvSpeed
        // changes below are made on that new copy.
        SunsmileOne.GetComponent<SpriteRenderer>().material = new Material(SunsmileOne.GetComponent<SpriteRenderer>().material);
        SunsmileOne.transform.position = Vector3.up * 10f;
        UnderSmileShadowOne.transform.localScale = Vector3.zero;
        // These two 2-second tweens run side by side and are not awaited. The 1400 ms delay after
        // them swaps in the laugh before the OutBack drop has settled.
        SunsmileOne.transform.DOMove(new Vector3(0,0.9f,0), 2f).SetEase(Ease.OutBack).SetLink(gameObject);
        UnderSmileShadowOne.transform.DOScale(new Vector3(2.26f, 0.72f,1), 2f).SetEase(Ease.OutBack).SetLink(gameObject);
        await UniTask.Delay(1400);
        SunsmileOne.GetComponent<SpriteRenderer>().sprite = LaughtSprite;
        SunsmileOne.GetComponent<SpriteRenderer>().material.SetFloat("_ShakeUvSpeed", 8f);
        R.Audio.WinMouthLaught.PlayAsSound();
        // The laugh lasts 3.5 s, and then shake speed 1 and the saved sprite restore the resting
        // look.
        await UniTask.Delay(3500);
        SunsmileOne.GetComponent<SpriteRenderer>().material.SetFloat("_ShakeUvSpeed", 1f);
        SunsmileOne.GetComponent<SpriteRenderer>().sprite = normalSmile;
        await UniTask.Delay(1000);
        // This shadow shrink is not awaited. It runs over the same 2 s as the awaited rise of the
        // smile, so both finish together.
        UnderSmileShadowOne.transform.DOScale(new Vector3(0, 0f,0), 2f)
        .SetLink(gameObject);
        await SunsmileOne.transform.DOMove(new Vector3(0,10,0), 2f).SetLink(gameObject).AsyncWaitForCompletion().AsUniTask();
        await catmanLore.transform.DOMove(new Vector3(3f,0f,0f), 4f).SetEase(Ease.OutQuad).AsyncWaitForCompletion().AsUniTask();
        // Moves the text's parent next to where the character stopped, before the line is typed
        // out.
        textAnimator.transform.parent.transform.position = new Vector3(3.051f, 1.137f, 0);
        await textAnimator.PlayAsync("Куда подевались все\nмои котята?");
        await UniTask.Delay(1000);
    }

    async UniTask ShowSmileAndSword()
    {
        // Starts at x = 5 instead of 15, so the walk to x = 3.2 takes only 2 s.
        catmanLore.transform.position = new Vector3(5f,0f,0);
        var normalSmile = SunsmileOne.GetComponent<SpriteRenderer>().sprite;
        SunsmileOne.GetComponent<SpriteRenderer>().material = new Material(SunsmileOne.GetComponent<SpriteRenderer>().material);
        SunsmileOne.transform.position = Vector3.up * 10f;
        UnderSmileShadowOne.transform.localScale = Vector3.zero;
        SunsmileOne.transform.DOMove(new Vector3(0,0.9f,0), 2f).SetEase(Ease.OutBack).SetLink(gameObject);
        UnderSmileShadowOne.transform.DOScale(new Vector3(2.26f, 0.72f,1), 2f).SetEase(Ease.OutBack).SetLink(gameObject);
        await UniTask.Delay(1400);
        SunsmileOne.GetComponent<SpriteRenderer>().sprite = LaughtSprite;
        SunsmileOne.GetComponent<SpriteRenderer>().material.SetFloat("_ShakeUvSpeed", 8f);
        R.Audio.WinMouthLaught.PlayAsSound();
        await UniTask.Delay(3500);
        SunsmileOne.GetComponent<SpriteRenderer>().material.SetFloat("_ShakeUvSpeed", 1f);
        SunsmileOne.GetComponent<SpriteRenderer>().sprite = normalSmile;
        await UniTask.Delay(1000);
        UnderSmileShadowOne.transform.DOScale(new Vector3(0, 0f,0), 2f)
        .SetLink(gameObject);
        await SunsmileOne.transform.DOMove(new Vector3(0,10,0), 2f).SetLink(gameObject).AsyncWaitForCompletion().AsUniTask();
        // Turns on the object at child path 0/0/0 of the character before it walks in. The third
        // scene turns on the same object.
        catmanLore.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
        await catmanLore.transform.DOMove(new Vector3(3.2f,0f,0f), 2f).SetEase(Ease.OutQuad).AsyncWaitForCompletion().AsUniTask();
        textAnimator.transform.parent.transform.position = new Vector3(3.15f, 1.25f, 0);
        await textAnimator.PlayAsync("\"Солнечная улыбка\"\nЯ запомнил тебя");
        await UniTask.Delay(1000);
    }

    async UniTask KillingSmileScene()
    {
        var normalSmile = SunsmileOne.GetComponent<SpriteRenderer>().sprite;
        SunsmileOne.GetComponent<SpriteRenderer>().material = new Material(SunsmileOne.GetComponent<SpriteRenderer>().material);
        SunsmileOne.transform.position = Vector3.up * 10f;
        UnderSmileShadowOne.transform.localScale = Vector3.zero;
        SunsmileOne.transform.DOMove(new Vector3(0,0.9f,0), 2f).SetEase(Ease.OutBack).SetLink(gameObject);
        UnderSmileShadowOne.transform.DOScale(new Vector3(2.26f, 0.72f,1), 2f).SetEase(Ease.OutBack).SetLink(gameObject);
        // Waits 2000 ms, the full length of the drop, where the other scenes wait 1400 ms.
        await UniTask.Delay(2000);
        SunsmileOne.GetComponent<SpriteRenderer>().sprite = LaughtSprite;
        SunsmileOne.GetComponent<SpriteRenderer>().material.SetFloat("_ShakeUvSpeed", 8f);
        // The laugh loops here instead of playing once; the returned id stops it after the strike
        // flash.
        int loop = G.AudioManager.PlayLoop(R.Audio.WinMouthLaught,0);
        await UniTask.Delay(2000);
        // The character is not moved off-screen first in this scene. It appears at this point and
        // slides left over 1 s.
        catmanLore.transform.position = new Vector3(3.882f,1.072f,0);
        catmanLore.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
        await catmanLore.transform.DOMove(new Vector3(2.356f,0.947f,0f), 1).SetEase(Ease.OutQuad).AsyncWaitForCompletion().AsUniTask();
        // The object at child path 0/0/1 grows to double size in 0.2 s without being awaited.
        // After a 100 ms pause its 0.7 s fade is awaited.
        catmanLore.transform.GetChild(0).GetChild(0).GetChild(1).DOScale(Vector3.one*2, 0.2f);
        R.Audio.StarSound.PlayAsSound();
        await UniTask.Delay(100);
        await catmanLore.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().DOFade(0, 0.7f).AsyncWaitForCompletion().AsUniTask();
        // The looping laugh and the music stop only after the fade finishes, just before the
        // blackout.
        G.AudioManager.RemoveLoop(loop);
        G.AudioManager.RemoveMusic();
        // Setting alpha to 1 shows the blackout at once, and its second child image fades in over
        // 0.4 s on top of it.
        blackOut.alpha = 1;
        R.Audio.DeathPunch.PlayAsSound();
        blackOut.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().DOFade(1, 0.4f);
        await UniTask.Delay(800);
        // While the screen is dark, the character is reset to the origin and starts a 0.3 s jump.
        // The task is stored and not awaited, so the jump runs during the 500 ms delay.
        catmanLore.transform.position = Vector3.zero;
        var jump = catmanLore.transform.DOMove(new Vector3(-2.63f,-1.43f,0f), 0.3f).SetEase(Ease.OutQuad).AsyncWaitForCompletion().AsUniTask();
        await UniTask.Delay(500);
        // When the blackout lifts, the whole smile and its shadow are hidden, and the two halves
        // are placed at x = ±0.6, y = 1 in their place.
        blackOut.alpha = 0;
        SunsmileOne.gameObject.SetActive(false);
        UnderSmileShadowOne.gameObject.SetActive(false);
        R.Audio.DestroySmileCompletly.PlayAsSound();
        leftSmilePart.transform.position = new Vector3(-0.6f,1,0);
        rightSmilePart.transform.position = new Vector3(0.6f,1,0);
        // Each half drifts 5 units outward over 2.5 s and falls to y = −20 over 2 s, turning 90°
        // in opposite directions. Each half is deactivated when its 2 s fall completes.
        leftSmilePart.transform.DOMoveX(-5, 2.5f).SetEase(Ease.Linear).SetLink(gameObject);
        leftSmilePart.transform.DOMoveY(-20, 2f).SetEase(Ease.InQuad).SetLink(gameObject).OnComplete(()=>leftSmilePart.SetActive(false));
        leftSmilePart.transform.DORotate(new Vector3(0,0,90), 2.5f).SetEase(Ease.Linear).SetLink(gameObject);
        rightSmilePart.transform.DOMoveX(5, 2.5f).SetEase(Ease.Linear).SetLink(gameObject);
        rightSmilePart.transform.DOMoveY(-20, 2f).SetEase(Ease.InQuad).SetLink(gameObject).OnComplete(()=>rightSmilePart.SetActive(false));
        rightSmilePart.transform.DORotate(new Vector3(0,0,-90), 2.5f).SetEase(Ease.Linear).SetLink(gameObject);
        // Waits for the jump started under the blackout, long done by now after the 500 ms delay.
        await jump;
        // After a 3 s pause, the character walks back to the origin before the last line is shown.
        await UniTask.Delay(3000);
        await catmanLore.transform.DOMove(new Vector3(0,0f,0), 1).SetEase(Ease.OutQuad).AsyncWaitForCompletion().AsUniTask();
        textAnimator.transform.parent.transform.position = new Vector3(0, 1.25f, 0);
        await textAnimator.PlayAsync("\"Солнечный луч\"\nТы следующий!");
        await UniTask.Delay(1400);
    }
}
