/*
 * Presentation layer for one cat. Catman calls Init once after spawning, PunchDamage on each hit,
 * and AnimDie just before destroying its object. Awake builds a CatmanAnim and a CatmanVisualFader
 * over the body and hat sprites, so both share one material and flash together. Hits show the HP
 * bar, which fades after a pause. Death shows a reward popup, spawns a ghost and plays a sound,
 * with separate sounds for the end cat.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CatmanVisual: MonoBehaviour
{
    private CMSEntity _config;
    private Catman _catman;
    
    [SerializeField] private TMP_Text textHolder;
    private SpriteRenderer visual;
    
    private CatmanAnim animator;
    private CatmanVisualFader VisualFader;
    
    private Transform animRoot;
    
    [Header("Hatter")]
    [SerializeField] private GameObject goldenParticles;
    [SerializeField] private GameObject hat;
    
    [Header("Bar")]
    [SerializeField] private Slider bar;
    private DG.Tweening.Sequence fadeSequence;
    
    [Header("Ghost")]
    [SerializeField] private GameObject ghost;
    [SerializeField] private GameObject knife;

    private bool isEnder = false;

    private void Awake() {
        // Relies on the hierarchy: the first child is the animation root, and its first child
        // holds the SpriteRenderer.
        animRoot = transform.GetChild(0);
        visual = transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        animator = new CatmanAnim();
        animator.Init(animRoot, visual.transform);

        VisualFader = new CatmanVisualFader();
        // The hat renderer is included even while the hat is hidden, so a hatter's golden material
        // also covers it.
        VisualFader.Init(new List<SpriteRenderer>(){this.visual, hat.GetComponent<SpriteRenderer>()});
    }

    public void Init(Catman cm, CMSEntity data)
    {
        _catman = cm;
        _config = data;

        if (data.id == Catman.CatmanEndId)
        {
            isEnder = true;
            knife.SetActive(true);
        }
        
        visual.sprite = data.GetSprite();
        animator.StartAnim();

        if (_catman.State.isHatter)
        {
            hat.SetActive(true);
            goldenParticles.SetActive(true);
            VisualFader.SetupGoldenEffect();
        }
    }
    
    public void PunchDamage()
    {
        animator.PunchOnHit();
        VisualFader.StartHitEffect();
        ShowAndHideProgressBar();
        bar.value = _catman.State.currentHP / _catman.State.maxHP;
        if (isEnder)
        {
            R.Audio.PunchEnd.PlayAsSoundRandomPitch(0.2f);
        }
        else
        {
            R.Audio.PunchSound.PlayAsSoundRandomPitch(0.2f);
        }
    }
        
    public void AnimDie()
    {
        // Hatters show their specialReward. Other cats look up the soul count by config id, which
        // must exist in the stats dictionary.
        int reward = _catman.State.isHatter ? _catman.State.specialReward : G.GameState.stats.dictCatmanIdToSoulCount[_config.id];
        NumberColorData c = CMS.GetConfig<ConfigNumberColoring>().GetRewardNumberColor(reward);
        textHolder.CreateTextPopup($"+{reward}<sprite=0>", c.color, c.scale, 1,1, 50).Forget();
            
        Instantiate(ghost, this.transform.position, Unity.Mathematics.quaternion.identity);
        if (isEnder)
        {
            R.Audio.DeathSoundEnd.PlayAsSound();    
        }
        else
        {
            R.Audio.DeathSound.PlayAsSoundRandomPitch(0.2f);
        }
    }

    void ShowAndHideProgressBar()
    {
        bar.GetComponent<CanvasGroup>().alpha = 1;
        
        // Restarting the sequence on each hit keeps the bar fully visible for 1.5 s after the
        // latest hit, then fades it over 0.5 s.
        if (fadeSequence != null && fadeSequence.IsActive())
        {
            fadeSequence.Kill();
        }

        fadeSequence = DG.Tweening.DOTween.Sequence();
        fadeSequence
            .AppendInterval(1.5f)
            .Append(bar.GetComponent<CanvasGroup>().DOFade(0f, 0.5f))
            .OnComplete(() => 
            {
                fadeSequence = null;
            });
    }

    private void OnDestroy() {
        fadeSequence?.Kill();
        animator.Destroy();
        VisualFader.Dispose();
    }

}
