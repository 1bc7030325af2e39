/*
 * The player-controlled laser. After AllowInput(true), each frame it moves toward the mouse at the
 * run's speed, corrected for the squashed perspective and optionally held on the navmesh. It also
 * paints the burn layer and, on a timer, damages every cat inside its 2D trigger. Trigger
 * callbacks track those cats and destroy touched grass tufts.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeadRay : MonoBehaviour
{
    [HideInInspector] public DeadRayVisual Visual;
    
    private bool canUseInput;
    
    private List<Catman> catsUnderRay;

    [Tooltip("Ограничивать движение луча границами навмеша.")]
    public bool clampToNavMesh = true;
    [Tooltip("Радиус подгонки текущей точки на навмеш (страховка).")]
    public float navSnap = 1f;

    /// <summary>
    /// Divides both the tick interval and the damage, so damage per second is unchanged while hits
    /// come four times as often.
    /// </summary>
    private float multiSpeed = 4f;

    private void Awake()
    {
        canUseInput = false;
        Visual = GetComponent<DeadRayVisual>();
        catsUnderRay = new List<Catman>();
    }

    public void Init()
    {
        Visual.Setup(G.GameState.runData.currentSize);
    }
    
    void Update()
    {
        if (!this.canUseInput)
            return;

        // 1. Getting the mouse position, which is the desired target
        Vector3 desired = G.Camera.Camera.ScreenToWorldPoint(Input.mousePosition);
        desired.z = this.transform.position.z;

        Vector3 currentPos = this.transform.position;

        // 2. Move at most N world units per second
        float maxStep = G.GameState.perspective.ToWorld(G.GameState.runData.currentSpeed);
        Vector3 stepped = Vector3.MoveTowards(currentPos, desired, maxStep * Time.deltaTime);

        // Растягиваем XY смещения по осям вдоль/поперёк сжатия, чтобы движение выглядело реальным
        Vector3 compensated = currentPos + G.GameState.perspective.SquashMove(stepped - currentPos);
        this.transform.position = clampToNavMesh ? ClampToNavMesh(currentPos, compensated) : compensated;

        if(BurnGround.Active != null)
           BurnGround.Active.Paint(transform.position);

        G.GameState.runData.currentDamageTimer += Time.deltaTime; 
        // Subtracting the interval instead of zeroing keeps leftover time. With tickrate 1 the
        // interval is 0.25 s, so a 0.3 s frame fires once and carries 0.05 s.
        if(G.GameState.runData.currentDamageTimer >= G.GameState.runData.currentTickrate / multiSpeed)
        {
            G.GameState.runData.currentDamageTimer -= G.GameState.runData.currentTickrate / multiSpeed;
            DamageAllVictim();
        }
    }

    private void DamageAllVictim()
    {
        // Iterates a copy so the list may change while cats are damaged. Destroyed cats compare
        // equal to null in Unity and are pruned afterward.
        foreach (Catman victim in catsUnderRay.ToList()) {
            if (victim != null) victim.DamageMe(G.GameState.runData.currentDamage / multiSpeed);
        }
        catsUnderRay = catsUnderRay.FindAll(x => x != null);
    }

    private Vector3 ClampToNavMesh(Vector3 pos, Vector3 desired) {
        Vector3 flatDesired = new Vector3(desired.x, desired.y, pos.z);

        float maxStep = G.GameState.perspective.ToWorld(G.GameState.runData.currentSpeed) * Time.deltaTime;
        // The search radius is at least one frame's step plus 0.5, so a point just off the mesh
        // still finds the nearest edge. If nothing is found, the ray stays put.
        float snapTol = Mathf.Max(navSnap, maxStep + 0.5f);

        if (!UnityEngine.AI.NavMesh.SamplePosition(flatDesired, out UnityEngine.AI.NavMeshHit hit, snapTol, ~0))
            return pos;

        Vector3 flatSnapped = new Vector3(hit.position.x, hit.position.y, pos.z);
        // The snapped point is approached by at most one step, so snapping never makes the ray
        // jump.
        return Vector3.MoveTowards(pos, flatSnapped, maxStep);
    }

    public void AllowInput(bool can)
    {
        this.canUseInput = can;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        this.DestroyDecor(other);
        
        if(other.GetComponent<Catman>() != null)
            catsUnderRay.Add(other.GetComponent<Catman>());
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.GetComponent<Catman>()!=null)
            catsUnderRay.Remove(other.GetComponent<Catman>());
    }

    private void DestroyDecor(Collider2D other)
    {
        if(other.GetComponent<GrassTuft>() != null)
            Destroy(other.gameObject);
    }
}
