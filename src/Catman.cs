using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Catman : MonoBehaviour
{
    [HideInInspector] public CatmanVisual Visual;
    [HideInInspector] public CatmanState State;

    private Vector3      target;
    private float        timer;

    /// <summary>
    /// Arrival tolerance in world units, squared: 0.0025 is 0.05 units, so MoveTo treats the target
    /// as reached within 0.05 of it.
    /// </summary>
    private const float ArriveSqr    = 0.0025f;

    public const string CatmanEndId = "CMS/Catmans/CatmanEnd";

    private float                      baseScaleX = 1f;

    private void Awake() {
        Visual = GetComponent<CatmanVisual>();
        // Mirror flips can make scale.x negative, so its absolute value is stored; a near-zero
        // scale falls back to 1 so later use of it never divides by zero.
        baseScaleX = Mathf.Abs(transform.localScale.x);
        if (baseScaleX < 0.0001f) baseScaleX = 1f;
    }

    public void Init(CMSEntity entity, bool isHatter)
    {
        // State has to exist before Visual.Init, which reads State.isHatter and the start config.
        State = FabricCatman.CreateCatman(entity, isHatter);
        if (Visual != null)
        {
            Visual.Init(this, State._startConfig);
        }
        EnterIdle();
        // Registering last means the controller never ticks a cat whose State is still unset.
        CatController.I?.Register(this);
    }

    public void DamageMe(float count)
    {
        Visual.PunchDamage();
        State.currentHP -= count;
        // At zero or below the cat dies, so a hit that lands exactly on zero HP kills.
        if (State.currentHP <= 0)
            this.KillMe();
    }

    private void KillMe() {
        if (State.isHatter)
        {
            // A hatter is counted under the shared hatter entry, not under its own config, and its
            // special reward is added on top.
            G.GameState.runData.AddKilledCatman(CMS.Get<CMSEntity>(G.GameState.stats.hatterPath), 1);
            G.GameState.runData.hatterMoney += State.specialReward;
        }
        else
        {
            G.GameState.runData.AddKilledCatman(State._startConfig, 1);
        }
        G.GameState.metaData.allTimeKilledCats += 1;
        // AnimDie runs before Destroy, while the visual can still read State and position for the
        // popup and ghost.
        Visual.AnimDie();
        Destroy(gameObject);
    }

    private void OnDestroy() {
        CatController.I?.Unregister(this);
    }

    private float fleeCooldown = -1f;

    /// <summary>
    /// Fan of angles tried in order: straight away first, then alternating left and right further
    /// out, up to 180 (toward the laser) as a last resort.
    /// </summary>
    private static readonly float[] FleeOffsets =
        { 0f, 25f, -25f, 50f, -50f, 75f, -75f, 100f, -100f, 140f, -140f, 180f };

    private const float FleeExtraMin = 3f;
    private const float FleeExtraMax = 6f;

    public void Tick(float dt, bool hasLaser, Vector3 laserPos) {
        float distSqr = hasLaser ? LaserDistSqr(transform.position, laserPos) : float.MaxValue;

        // The flee radius is in game units and is compared against a perspective-aware squared
        // distance, so it is converted to world units first.
        float fleeWorld = ToWorld(State.fleeRadius);
        bool shouldFlee = State.canFlee && hasLaser && distSqr <= (fleeWorld * fleeWorld);

        if (shouldFlee) {
            // Лазер ближе порога побега — убегаем
            if (State.walkState != CatWalkState.Flee) EnterFlee(laserPos);
            // Reset each frame the laser stays close, so the 3–6 s grace timer only starts
            // counting once the laser leaves.
            fleeCooldown = -1f;
        } else if (State.walkState == CatWalkState.Flee) {
            // Лазер дальше порога — идём по таймеру 3–6 с (без дергания от движения лазера)
            if (fleeCooldown < 0f) fleeCooldown = UnityEngine.Random.Range(FleeExtraMin, FleeExtraMax);
            fleeCooldown -= dt;
            if (fleeCooldown <= 0f) {
                EnterIdle();
            }
        }

        // Runs after any state change above, so a cat that just entered Flee already moves toward
        // its flee target this frame.
        switch (State.walkState) {
            case CatWalkState.Idle:
                timer -= dt;
                if (timer <= 0f) StartWalk(hasLaser, laserPos);
                break;

            case CatWalkState.Walk:
                if (MoveTo(target, WalkSpeed(), dt))
                    EnterIdle();
                break;

            case CatWalkState.Flee:
                if (MoveTo(target, FleeSpeed(), dt))
                    PickFleeTarget(laserPos);
                break;
        }

        // Suction is applied after the walk move and can override it, so inside the suck band the
        // laser's pull wins over walking.
        if (hasLaser) ApplySuck(dt, laserPos);
    }

    /// <summary>
    /// Притяжение: тянет котов ближе к лазеру внутри радиуса.
    /// Этапы по расстоянию: старт → скорость нарастает до пика → спадает до нуля к свободному радиусу.
    /// Итоговая точка подгоняется на navmesh.
    /// </summary>
    private void ApplySuck(float dt, Vector3 laserPos) {
        if (G.GameState == null) return;
        var gs = G.GameState.stats;

        Vector3 cat = transform.position;
        float dist = Mathf.Sqrt(LaserDistSqr(cat, laserPos));

        // Radii are ordered Start > Peak > Free; SuckSpeedAt is zero outside (Free, Start).
        var rr = G.GameState.perspective.CalcSuckRadii(G.GameState.runData.currentSize, gs.suckFreePercent, gs.suckPeakPercent, gs.suckReachMargin);
        float rStart = rr.Start;
        float rPeak  = rr.Peak;
        float rFree  = rr.Free;

        float s = SuckSpeedAt(dist, rStart, rPeak, rFree);
        float speed = s * ToWorld(gs.suckForce);
        // Zero speed also covers the calm zone within rFree, so a cat is not pulled onto the
        // laser's centre.
        if (speed <= 0f) return;

        // Z — глубина, по ней не двигаем
        Vector3 targetPos = new Vector3(laserPos.x, laserPos.y, cat.z);
        Vector3 next = Vector3.MoveTowards(cat, targetPos, speed * dt);

        // Растягиваем XY смещения по осям вдоль/поперёк сжатия, чтобы движение выглядело корректно в сплюснутой перспективе.
        Vector3 compensated = cat + G.GameState.perspective.SquashMove(next - cat);

        // Не даём упереться в стену: проекция на ближайшую точку navmesh.
        if (UnityEngine.AI.NavMesh.SamplePosition(compensated, out UnityEngine.AI.NavMeshHit hit, 0.5f, ~0))
            compensated = hit.position;

        // SamplePosition may return a different z, so depth is restored after the snap.
        compensated.z = cat.z;
        transform.position = compensated;
    }

    private static float LaserDistSqr(Vector3 a, Vector3 b) {
        GameStatePerspective gsp = G.GameState?.perspective;
        // With no perspective set up, plain XY distance is used, so the logic still runs.
        if (gsp == null) return DistXYSqr(a, b);
        return gsp.DistanceSqr(a, b);
    }

    private static float ToWorld(float gameUnits) {
        GameStatePerspective gsp = G.GameState?.perspective;
        if (gsp == null) return gameUnits;
        return gsp.ToWorld(gameUnits);
    }

    /// <summary>
    /// Огибающая-пульс: 0 при dist ≥ start; рост до 1 к peak (первый кусок); спад до 0 к freeRadius (второй); 0 при ≤ freeRadius.
    /// </summary>
    private static float SuckSpeedAt(float dist, float rStart, float rPeak, float rFree) {
        // Example: start 5, peak 3, free 1 gives dist 4 → 0.5, dist 3 → 1, dist 2 → 0.5.
        if (dist >= rStart || dist <= rFree) return 0f;
        if (dist >= rPeak) {
            {
                float span = rStart - rPeak;
                // A zero-width span returns full speed instead of dividing by zero.
                return span > 0.0001f ? (rStart - dist) / span : 1f; // ramp 0→1 от start до peak
            }
        }
        {
            float span = rPeak - rFree;
            return span > 0.0001f ? (dist - rFree) / span : 1f; // спад 1→0 от peak до free
        }
    }

    // ---------------------------------------------------------
    // state entry

    private void EnterIdle() {
        State.walkState = CatWalkState.Idle;
        // Random.Range on floats includes both ends, so pauseMin equal to pauseMax gives a fixed
        // pause.
        timer = UnityEngine.Random.Range(State.pauseMin, State.pauseMax);
    }

    /// <summary>
    /// Внутри радиуса А лазера кот ходит ТОЛЬКО в полусферу 180° «от лазера»;
    /// снаружи — свободное брожение в любую сторону.
    /// </summary>
    private void StartWalk(bool hasLaser, Vector3 laserPos) {
        Vector3 cur = transform.position;

        Vector3 dir;
        float driftWorld = ToWorld(State.driftRadius);
        // A driftRadius of 0 switches the away-only wander off entirely.
        bool insideLaserZone = hasLaser && State.driftRadius > 0f && LaserDistSqr(cur, laserPos) <= driftWorld * driftWorld;
        if (insideLaserZone) {
            Vector3 away = AwayDir(cur, laserPos);
            // ±90° around the away direction keeps the step in the half-plane facing away from the
            // laser.
            float a = UnityEngine.Random.Range(-90f, 90f);
            dir = RotateZ(away, a);
        } else {
            dir = RotateZ(Vector3.right, UnityEngine.Random.Range(0f, 360f));
        }

        // Steps are 40–100% of the wander radius, so the cat never makes a near-zero walk.
        float step = UnityEngine.Random.Range(0.4f, 1f) * ToWorld(State.wanderRadius);
        Vector3 desired = cur + dir * step;

        if (UnityEngine.AI.NavMesh.SamplePosition(desired, out UnityEngine.AI.NavMeshHit hit, 0.5f, ~0)) {
            target = new Vector3(hit.position.x, hit.position.y, cur.z);
            State.walkState = CatWalkState.Walk;
        } else {
            // If the point is off the navmesh, the cat pauses again and retries after the next
            // timer.
            EnterIdle();
        }
    }

    /// <summary>
    /// Кот убегает от лазера, пока тот ближе порога побега, и еще 3–6 секунд
    /// после того, как лазер станет дальше порога. Точка бегства выбирается
    /// сразу и перевыбирается каждый раз, когда кот её достигает.
    /// </summary>
    private void EnterFlee(Vector3 laserPos) {
        State.walkState = CatWalkState.Flee;
        fleeCooldown = -1f;
        PickFleeTarget(laserPos);
    }

    /// <summary>
    /// Случайный короткий рывок ОТ лазера (веерное отклонение от направления),
    /// чтобы огибать стены и не зацикливаться. Если ни одно направление не подошло — кот остаётся на месте.
    /// </summary>
    private void PickFleeTarget(Vector3 laserPos) {
        Vector3 cur = transform.position;
        Vector3 away = AwayDir(cur, laserPos);

        float scatter = UnityEngine.Random.Range(-15f, 15f);
        float step = ToWorld(State.fleeStep);
        // Hits closer than 40% of a full step are rejected, so the cat won't stall against a wall.
        float minStep = step * 0.4f;
        float minStepSqr = minStep * minStep;

        for (int k = 0; k < FleeOffsets.Length; k++) {
            Vector3 dir = RotateZ(away, scatter + FleeOffsets[k]);
            if (UnityEngine.AI.NavMesh.SamplePosition(cur + dir * step, out UnityEngine.AI.NavMeshHit hit, 0.5f, ~0)) {
                if (DistXYSqr(hit.position, cur) >= minStepSqr) {
                    target = new Vector3(hit.position.x, hit.position.y, cur.z);
                    return;
                }
            }
        }
        // If no direction worked, the target is the current spot; MoveTo arrives at once and a new
        // pick follows next frame.
        target = cur;
    }

    private float WalkSpeed() => State.walkSpeed + EndSpeedBonus();
    private float FleeSpeed() => State.fleeSpeed + EndSpeedBonus();

    /// <summary>
    /// The End cat speeds up by one unit per living registered cat, so it is faster while more cats
    /// are alive.
    /// </summary>
    private float EndSpeedBonus() => State.isEnd ? (CatController.I?.Count ?? 0) : 0f;

    /// <summary>Move one frame; true when reached the target (within epsilon).</summary>
    private bool MoveTo(Vector3 tgt, float speed, float dt) {
        Vector3 cur = transform.position;

        Vector3 step = Vector3.MoveTowards(cur, tgt, ToWorld(speed) * dt);
        // MoveTowards caps the step before squash, so the distance actually moved on screen may
        // differ from speed*dt.
        Vector3 l0 = G.GameState?.perspective != null ? cur + G.GameState.perspective.SquashMove(step - cur) : step;
        l0.z = cur.z;
        transform.position = l0;

        return (l0 - tgt).sqrMagnitude <= ArriveSqr;
    }

    /// <summary>Direction from the laser position to the cat's position (XY).</summary>
    private static Vector3 AwayDir(Vector3 cat, Vector3 laser) {
        Vector3 v = cat - laser;
        v.z = 0f;
        if (v.sqrMagnitude < 1e-6f) {
            // When cat and laser overlap, a random direction is used, since normalizing a zero
            // vector would give zero.
            float a = UnityEngine.Random.value * Mathf.PI * 2f;
            return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f);
        }
        return v.normalized;
    }

    /// <summary>Turn v around its Z axis by an angle in degrees (XY-plane).</summary>
    private static Vector3 RotateZ(Vector3 v, float deg) {
        float rad = deg * Mathf.Deg2Rad;
        float cs = Mathf.Cos(rad), sn = Mathf.Sin(rad);
        return new Vector3(v.x * cs - v.y * sn, v.x * sn + v.y * cs, 0f);
    }

    /// <summary>Squared distance in XY plane (without Z).</summary>
    private static float DistXYSqr(Vector3 a, Vector3 b) {
        float dx = a.x - b.x, dy = a.y - b.y;
        return dx * dx + dy * dy;
    }
}

[Serializable]
public class CatmanState
{
    public CatWalkState walkState;

    public CMSEntity _startConfig;
    public bool isHatter;
    public bool isEnd;

    public float maxHP;
    public float currentHP;

    public float walkSpeed;
    public float pauseMin;
    public float pauseMax;
    public float wanderRadius;
    public float driftRadius;

    public bool  canFlee;
    public float fleeRadius;
    public float fleeSpeed;
    public float fleeStep;

    public int specialReward;
}
