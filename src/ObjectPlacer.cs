/*
 * Builds a level's layout. It activates one preset among existing scene objects, clears old cats
 * and navmesh data, has that preset build its navmesh, then spawns cats on it. Cat counts come
 * from the level's config entry, optionally shifted up tiers by conversion fractions from game
 * stats, and a random subset of hatter-capable cats is marked as hatters before spawning. Spawn
 * points are drawn area-weighted from the navmesh triangulation, kept out of a radius around the
 * laser and spread apart when possible.
 */
using MarchingBytes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class ObjectPlacer : MonoBehaviour
{
    [Header("Пресеты уровней (объекты на сцене, выбор по индексу)")]
    public LevelPreset[] presets;

    [Serializable]
    public class SpawnEntry
    {
        [Tooltip("CMS-сущность кота (CatmanBase/CatmanStylish). Идёт в Catman.catmanData.")]
        public CMSEntityPfb catmanData;
        [Min(0)] public int count = 1;
    }

    [Header("Кого спавнить")]
    public GameObject catmanPrefab;

    [Header("Параметры размещения")]
    public float spawnZ = 0f;
    [Tooltip("Радиус подгонки точки на навмеш (страховочный snap).")]
    public float snapDistance = 1f;
    /// <summary>
    /// Zero keeps Unity's current random state; any other value reseeds on each PlaceForLevel, so
    /// the same level gives the same layout.
    /// </summary>
    public int seed = 0;
    [Header("Дистанция между котами")]
    public float minSpacing = 0.6f;


    /// <summary>
    /// Candidates tried per cat before falling back; values below 1 are treated as 1.
    /// </summary>
    public int placementAttempts = 30;

    [Header("Дистанция от лазера")]
    public float laserClearRadius = 1.5f;
    
    public Transform laserOverride;
    
    [Header("Editor preview")]
    [Tooltip("Какой пресет включать по кнопке предпросмотра.")]
    public int previewLevelIndex = 0;
    
    LevelPreset _currentPreset;
    public LevelPreset CurrentPreset => _currentPreset;
    
    // ---------------- ПУБЛИЧНЫЙ API ----------------
    public void PlaceForLevel(int levelIndex)
    {
        if (presets == null || presets.Length == 0)
        {
            Debug.LogWarning("[ObjectPlacer] Не заданы пресеты уровней.", this);
            return;
        }
        // Out-of-range requests are clamped, e.g. level 7 with five presets uses preset 4; the
        // same clamped index selects the config's levelsData entry.
        levelIndex = Mathf.Clamp(levelIndex, 0, presets.Length - 1);

        if (seed != 0) UnityEngine.Random.InitState(seed);

        // 1) Чистим прошлые (коты + данные NavMesh). Объекты пресетов НЕ удаляем — только гасим ненужные.
        RemoveSpawnedCats();
        for (int i = 0; i < presets.Length; i++)
        {
            if (presets[i] == null) continue;
            // Removing every preset's navmesh data leaves only the current preset's mesh for
            // CalculateTriangulation in PlaceUnits.
            if (presets[i].surface != null) presets[i].surface.RemoveData();
            presets[i].gameObject.SetActive(i == levelIndex);
        }

        // 2) Только текущий пресет: статика его рут-объектов включена → печём навмеш.
        _currentPreset = presets[levelIndex];
        if (_currentPreset == null)
        {
            Debug.LogWarning($"[ObjectPlacer] Пресет #{levelIndex} не назначен.", this);
            return;
        }
        _currentPreset.Build();

        // 3) Спавним котов строго на испечённом навмеше пресета.
        PlaceUnits(_currentPreset, CMS.GetConfig<ConfigLevelsSetup>().levelsData[levelIndex]);
    }


    /// <summary>
    /// Spawns cats in two passes that must skip exactly the same entries. The first numbers each
    /// cat slot and records which numbers may become hatters; the second spawns in that same order,
    /// so a picked number lands on the intended cat. Every position is added to placed, even when
    /// the prefab lacks Catman, so later cats keep their distance from it.
    /// </summary>
    void PlaceUnits(LevelPreset preset, LevelSetupData levelData)
    {
        NavMeshTriangulation tri = NavMesh.CalculateTriangulation();
        // Fewer than three indices means not a single triangle, so nothing spawns.
        if (tri.indices == null || tri.indices.Length < 3)
        {
            Debug.LogWarning($"[ObjectPlacer] Навмеш пустой — нечего печь? Проверь NavMeshSurface/CollectSources2d и источники (Floor) на пресете.", preset);
            return;
        }

        var cumulativeArea = BuildAreaTable(tri);
        var placed = new List<Vector3>();
        
        bool hasLaser = TryGetLaserPos(out var laserPos);
        
        var catmanCountList = UpdateByFractionStuff(levelData.CatmansHere);

        // 1) Сначала собираем весь пул котов (чтобы потом случайно выбрать кто будет Хаттером,
        //    но только из тех, кому canBeHatter = true).
        var hatterCandidates = new List<int>();
        int poolIdx = 0;
        foreach (var catmanCount in catmanCountList)
        {
            if (catmanCount == null) continue;
            if (catmanCount.GetEntity() == null) continue;
            bool canBeHatter = CanBeHatter(catmanCount.GetEntity());
            for (int i = 0; i < catmanCount.count; i++)
            {
                if (canBeHatter) hatterCandidates.Add(poolIdx);
                poolIdx++;
            }
        }

        // With no game state, exactly one hatter is requested.
        int hatterToPick = G.GameState?.stats.hatterCountToSpawn ?? 1;
        var hatterIdxSet = PickRandomSubset(hatterCandidates, hatterToPick);

        // 2) Спавним котов с уже определёнными ролями.
        int idx = 0;
        for (int i = 0; i < catmanCountList.Count; i++)
        {
            var catmanCount = catmanCountList[i];
            if (catmanCount == null) continue;
            if (catmanCount.GetEntity() == null) continue;   // пустой слот — пропускаем без crash'а
            for (int i2 = 0; i2 < catmanCount.count; i2++)
            {
                bool isHatter = hatterIdxSet.Contains(idx);
                var pos = RandomSpacedPoint(tri, cumulativeArea, placed, hasLaser, laserPos);
                var p = CreateCatman(pos, preset.transform);
                if (p != null)
                    CreateCat(p, catmanCount.GetEntity(), isHatter);
                placed.Add(pos);
                idx++;
            }
        }
    }

    /// <summary>
    /// Entities without CatmanData can never be hatters.
    /// </summary>
    static bool CanBeHatter(CMSEntity data)
    {
        return data.Is<CatmanData>() && data.Get<CatmanData>().canBeHatter;
    }

    /// <summary>
    /// Returns up to pick distinct candidates by swapping a random remaining element into each of
    /// the first pick slots of a copy. E.g. candidates [2, 5, 7] with pick 2 fill slot 0, then slot
    /// 1 from the other two. A pick above the count is cut to the count; a pick of zero or less
    /// gives an empty set.
    /// </summary>
    static HashSet<int> PickRandomSubset(List<int> candidates, int pick)
    {
        var set = new HashSet<int>();
        if (candidates == null || candidates.Count == 0 || pick <= 0) return set;
        pick = Mathf.Min(pick, candidates.Count);
        // Fisher–Yates: первые `pick` элементов перемешанного списка идут в Хаттера; остальное — обычные коты.
        var arr = new List<int>(candidates);
        for (int i = 0; i < pick; i++)
        {
            int j = UnityEngine.Random.Range(i, arr.Count);
            (arr[i], arr[j]) = (arr[j], arr[i]);
            set.Add(arr[i]);
        }
        return set;
    }

    Catman CreateCatman(Vector3 pos, Transform parent)
    {
        return Instantiate(catmanPrefab, pos, Quaternion.identity, parent).GetComponent<Catman>();
    }
    
    /// <summary>
    /// Expects a SpriteRenderer on the first child of the prefab's first child; the entity's sprite
    /// replaces it after Init.
    /// </summary>
    void CreateCat(Catman cat, CMSEntity data, bool isHatter)
    {
        cat.Init(data, isHatter);
        cat.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = data.GetSprite();
    }

    /// <summary>
    /// Moves part of each tier's cats up one tier by per-cat conversion fractions and rebuilds the
    /// list, sorted by tier, with untiered entries kept as given. Example: 10 tier-0 cats with
    /// fraction 0.35 give floor(3.5) = 3 moved, so 7 tier-0 and 3 tier-1 come back. At the top tier
    /// the moved cats are added back, leaving its count unchanged. Without game state the list is
    /// returned untouched.
    /// </summary>
    List<CatmanCount> UpdateByFractionStuff(List<CatmanCount> catmanList)
    {
        if (G.GameState == null) return catmanList;

        // Все коты по tier (только те, у которых задан tier).
        var catsByTier = CMS.GetAll<CMSEntity>()
            .Where(x => x.Is<CatmanData>() && x.Get<CatmanData>().tier < 100)
            .ToDictionary(x => x.Get<CatmanData>().tier, x => x);

        // Счётчики по tier из входного списка.
        var byTier = new Dictionary<int, int>();
        var untiered = new List<CatmanCount>();
        foreach (var c in catmanList)
        {
            // Empty slots are dropped, as the spawn loop skips them. Every other entry must carry
            // CatmanData, or Get fails here.
            if (c == null || c.GetEntity() == null) continue;
            int t = c.GetEntity().Get<CatmanData>().tier;
            // A cat without a tier is not converted and keeps its own entry.
            if (!catsByTier.ContainsKey(t)) { untiered.Add(c); continue; }
            if (!byTier.ContainsKey(t)) byTier[t] = 0;
            byTier[t] += c.count;
        }

        // Идём по tier сверху вниз, чтобы переносимые наверх не пересчитывались повторно.
        foreach (int tier in catsByTier.Keys.OrderByDescending(x => x).ToList())
        {
            if (!byTier.TryGetValue(tier, out var have) || have <= 0) continue;
            var entity = catsByTier[tier];

            // дробь конверсии: id кота -> [0,1). Из dictCatmanIdConvertToNextType.
            float frac = 0f;
            // A missing dictionary or id leaves frac at zero, so the tier is not converted.
            G.GameState.stats.dictCatmanIdConvertToNextType?.TryGetValue(entity.id, out frac);
            if (frac <= 0f) continue;

            // Rounding down means small groups may not convert at all: 2 cats at 0.4 give
            // floor(0.8) = 0.
            int toConvert = Mathf.FloorToInt(have * frac);
            if (toConvert <= 0) continue;

            byTier[tier] -= toConvert;
            int nextTier = tier + 1;
            if (catsByTier.ContainsKey(nextTier))
            {
                if (!byTier.ContainsKey(nextTier)) byTier[nextTier] = 0;
                byTier[nextTier] += toConvert;
            }
            else
            {
                byTier[tier] += toConvert; // следующего tier нет — конвертация невозможна
            }
        }

        // Выдаём обратно только tier'ы с положительным count, по возрастанию.
        return byTier.Where(x => x.Value > 0)
            .Select(x => new CatmanCount { catmanDataEntity = catsByTier[x.Key], count = x.Value })
            .Concat(untiered)
            .OrderBy(x => x.GetEntity().Get<CatmanData>().tier)
            .ToList();
    }

    /// <summary>
    /// Tries up to placementAttempts random navmesh points at spawnZ. Points within
    /// laserClearRadius of the laser in XY are rejected outright. The first other point whose
    /// nearest placed cat is at least minSpacing away is returned at once; 0.6 spacing compares
    /// squared distances against 0.36. Otherwise the laser-clear candidate farthest from its
    /// nearest neighbour wins. When every attempt fell inside the laser zone, one more random point
    /// is returned without checks.
    /// </summary>
    Vector3 RandomSpacedPoint(NavMeshTriangulation tri, float[] cumulativeArea,
        List<Vector3> placed, bool hasLaser, Vector3 laserPos)
    {
        float minSpacSq = minSpacing * minSpacing;
        float laserSq = laserClearRadius * laserClearRadius;
        bool useLaser = hasLaser && laserClearRadius > 0f;

        Vector3 best = Vector3.zero;
        float bestScore = -1f;
        bool haveBest = false;

        Vector3 validPos = Vector3.zero;
        bool haveValid = false;

        int attempts = Mathf.Max(1, placementAttempts);
        for (int t = 0; t < attempts; t++)
        {
            var p = RandomPointOnNavMesh(tri, cumulativeArea);
            var cand = new Vector3(p.x, p.y, spawnZ);

            // Жёсткое ограничение: кандидат не должен попадать в зону вокруг лазера.
            if (useLaser && DistanceXYSq(cand, laserPos) < laserSq)
                continue;

            if (!haveValid)
            {
                validPos = cand;
                haveValid = true;
            }

            // The first cat has no neighbours, so any laser-clear point is accepted.
            if (placed.Count == 0) return cand;

            float nearest = NearestDistanceSq(cand, placed);
            if (nearest >= minSpacSq) return cand; // прошёл порог — берём сразу

            if (nearest > bestScore) { bestScore = nearest; best = cand; haveBest = true; }
        }

        // Спейсинг не выдержан — берём точку, наиболее удалённую от соседей, но только не в зоне лазера.
        if (haveBest) return best;

        // Если навмеш целиком внутри лазерной зоны (или валидных точек нет) — хоть какую-то отдаём.
        if (haveValid) return validPos;

        var anyP = RandomPointOnNavMesh(tri, cumulativeArea);
        return new Vector3(anyP.x, anyP.y, spawnZ);
    }


    /// <summary>
    /// Ignores z, so the laser's depth does not affect the clearance check.
    /// </summary>
    static float DistanceXYSq(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x, dy = a.y - b.y;
        return dx * dx + dy * dy;
    }

    /// <summary>
    /// Searches the scene on every call instead of caching the DeadRay.
    /// </summary>
    bool TryGetLaserPos(out Vector3 pos)
    {
        Transform t = laserOverride;
        if (t == null)
        {
            var laser = FindFirstObjectByType<DeadRay>();
            if (laser != null) t = laser.transform;
        }
        if (t != null) { pos = t.position; return true; }
        pos = default;
        return false;
    }

    /// <summary>
    /// Returns float.MaxValue for an empty list. Compares in 3D, but every placed point and
    /// candidate share spawnZ.
    /// </summary>
    static float NearestDistanceSq(Vector3 p, List<Vector3> placed)
    {
        float nearest = float.MaxValue;
        foreach (var other in placed)
        {
            float dsq = (p - other).sqrMagnitude;
            if (dsq < nearest) nearest = dsq;
        }
        return nearest;
    }

    /// <summary>
    /// Entry i holds the total area of triangles 0 to i, with each triangle's area taken as half
    /// the length of its edge cross product. E.g. areas 2, 3 and 1 give [2, 5, 6].
    /// </summary>
    static float[] BuildAreaTable(NavMeshTriangulation tri)
    {
        int triCount = tri.indices.Length / 3;
        var cumulative = new float[triCount];
        float sum = 0f;
        for (int i = 0; i < triCount; i++)
        {
            var a = tri.vertices[tri.indices[i * 3]];
            var b = tri.vertices[tri.indices[i * 3 + 1]];
            var c = tri.vertices[tri.indices[i * 3 + 2]];
            sum += Vector3.Cross(b - a, c - a).magnitude * 0.5f;
            cumulative[i] = sum;
        }
        return cumulative;
    }

    /// <summary>
    /// Picks a triangle with probability proportional to its area, then a uniform point inside it;
    /// the table must hold at least one triangle.
    /// </summary>
    Vector3 RandomPointOnNavMesh(NavMeshTriangulation tri, float[] cumulativeArea)
    {
        int triCount = cumulativeArea.Length;
        float total = cumulativeArea[triCount - 1];

        float r = UnityEngine.Random.value * total;
        // An exact hit returns its own index; otherwise the complement gives the first larger
        // entry, e.g. r = 3.1 in [2, 5, 6] selects triangle 1.
        int ti = Array.BinarySearch(cumulativeArea, r);
        if (ti < 0) ti = ~ti;
        if (ti >= triCount) ti = triCount - 1;
        

        var v1 = tri.vertices[tri.indices[ti * 3]];
        var v2 = tri.vertices[tri.indices[ti * 3 + 1]];
        var v3 = tri.vertices[tri.indices[ti * 3 + 2]];

        // равномерная барицентрическая точка
        float su = Mathf.Sqrt(UnityEngine.Random.value);
        float v = UnityEngine.Random.value;
        var pos = (1f - su) * v1 + su * (1f - v) * v2 + su * v * v3;

        // прижать к навмешу (XY), не трогая Z
        if (NavMesh.SamplePosition(pos, out var hit, snapDistance, NavMesh.AllAreas))
            return hit.position;
        // When no navmesh point lies within snapDistance, the unsnapped point is used.
        return pos;
    }

    /// <summary>
    /// Resets to an empty scene: removes cats and all navmesh data and, unlike PlaceForLevel,
    /// deactivates every preset.
    /// </summary>
    public void ClearSpawned()
    {
        RemoveSpawnedCats();
        if (presets != null)
        {
            foreach (var p in presets)
            {
                if (p == null) continue;
                if (p.surface != null) p.surface.RemoveData();
                p.gameObject.SetActive(false);
            }
        }
        _currentPreset = null;
    }

    /// <summary>
    /// Collects Catman components under this object, inactive ones included; outside play mode
    /// Unity requires DestroyImmediate.
    /// </summary>
    void RemoveSpawnedCats()
    {
        foreach (var p in GetComponentsInChildren<Catman>(true))
        {
            if (p == null) continue;
            if (Application.isPlaying) Destroy(p.gameObject);
            else DestroyImmediate(p.gameObject);
        }
    }
}
