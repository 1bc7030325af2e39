/*
 * Laser presentation. Setup scales the beam, ground circle, particles and burn brush by the run
 * size, hides the beam and starts the looping ray sound. ShowLaser fades the beam in over 3 s
 * after half a second and starts particles half a second later. StopLaser stops the particles and
 * the sound, then fades the beam out.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using MoreMountains.Feedbacks;
using UnityEngine;

public class DeadRayVisual : MonoBehaviour 
{
    [SerializeField] private GameObject lazerBeam;
    [SerializeField] private GameObject downCircle;
    [SerializeField] private GameObject suckingCircle;

    private BurnGround burnGround;
    private int RaySoundID;

    private Tween lazerTween;

    [SerializeField] private ParticleSystem ps;

    void Awake()
    {
        // Expects a BurnGround in the scene, since Setup scales its brush and warp radii.
        burnGround = FindFirstObjectByType<BurnGround>(); 
    }
	
	public void Setup(float size)
    {
        // Scales are multiplied, so each Setup call compounds on the previous size.
        lazerBeam.transform.localScale *= size;
        downCircle.transform.localScale *= size;
        burnGround.brushRadius *= size;
        burnGround.warpRadius *= size;
        ps.gameObject.transform.localScale *= size;
        
        
        Color color = lazerBeam.GetComponent<SpriteRenderer>().color;
        color.a = 0;
        lazerBeam.GetComponent<SpriteRenderer>().color = color;
        
        
        // This id is what StopLaser passes to RemoveLoop.
        RaySoundID = G.AudioManager.PlayLoop(R.Audio.Deadray);

        // Визуал зоны притяжения = тот же коэффициент, что в логике ApplySuck
        float suckScale = G.GameState.perspective.SuckCircleScale(size, G.GameState.stats.suckPeakPercent, G.GameState.stats.suckReachMargin);
        suckingCircle.transform.localScale *= suckScale/2;
    }
    
    public async UniTask ShowLaser()
    {
        await UniTask.Delay(500);
        lazerTween = lazerBeam.GetComponent<SpriteRenderer>().DOFade(1f, 3f);
        await UniTask.Delay(500);
        ps.Play(); 
    }
    
    public void StopLaser()
    {
        ps.Stop();
        G.AudioManager.RemoveLoop(RaySoundID);
        lazerTween = lazerBeam.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
    }

    private void OnDestroy() {
        lazerTween?.Kill();
    }
}
