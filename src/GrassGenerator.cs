/*
 * Scatters grass sprites as child GameObjects over a rectangle and tints each one from a ground
 * colour texture baked by BurnGround. The rectangle is the BurnGround transform's position and
 * scale when that component is present, otherwise fallbackArea around this object. Generate runs
 * on enable in edit mode and in Start in play mode, and can be called again; each call first
 * deletes the previous GrassTufts container. Placement, sprite order, scale and flip all draw from
 * one System.Random seeded by seed, so the same seed, settings and navmesh give the same layout.
 * Per-sprite material copies are cached in _grassMats across calls and released on destroy.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Разбрасывает травинки (спрайты Grass1/2/3 с эффектом AllIn1) по земле.
/// Цвет травинки берётся из запечённой текстуры цвета земли (BurnGround).
/// </summary>
[ExecuteAlways]
public class GrassGenerator : MonoBehaviour
{
    [Header("Sprites")]
    [Tooltip("Картинки травы (Grass1/2/3) — выбираются случайно.")]
    public Sprite[] grassSprites;

    [Header("Scatter")]
    public int count = 250;
    public int seed;
    public Vector2 scaleRange = new Vector2(0.3f, 0.6f);
    public bool randomFlipX = true;
    [Tooltip("Z травы. Для Y-сортировки держи в одной плоскости с геймплеем (≈0).")]
    public float grassZ;
    [Tooltip("Тот же sortingOrder, что у геймплея (0), чтобы трава Y-сортировалась вместе с ним.")]
    public int sortingOrder;
    [Tooltip("Спавнить траву только внутри текущего навмеша (как котов).")]
    public bool onlyOnNavMesh = true;
    [Tooltip("Допуск за границу навмеша: 0 = строго внутри; больше — трава чуть заходит за край.")]
    public float navEdgeTolerance = 0.05f;

    [Header("Tint (по цвету земли)")]
    [Range(0f, 1f)] public float tintStrength = 1f;
    public Color tintMultiply = Color.white;
    [Tooltip("Разрешение запечённой текстуры земли для выборки цвета.")]
    public int bakeResolution = 256;

    [Header("Area (если нет BurnGround)")]
    public Vector2 fallbackArea = new Vector2(16f, 9f);

    [Header("Material")]
    [Tooltip("Материал травы (напр. AllIn1 с эффектом). Вешается на травинки; _MainTex " +
             "выставляется на каждый спрайт. Пусто = дефолтный спрайтовый материал.")]
    public Material grassMaterial;

    private const string ContainerName = "GrassTufts";
    BurnGround _ground;
    Material[] _grassMats;
    static readonly int ID_MainTex = Shader.PropertyToID("_MainTex");

    /// <summary>
    /// In the editor, grass is rebuilt whenever the component is enabled, so the scene shows it
    /// without play mode; in play mode generation waits for Start.
    /// </summary>
    void OnEnable() { if (!Application.isPlaying) Generate(); }
    void Start() { if (Application.isPlaying) Generate(); }

    void OnDestroy() { DestroyGrassMats(); }

    void DestroyGrassMats()
    {
        if (_grassMats == null) return;
        foreach (var m in _grassMats) if (m != null)
        {
            if (Application.isPlaying) Destroy(m); else DestroyImmediate(m);
        }
        _grassMats = null;
    }

    public void Generate(float areaScale = 1f)
    {
        // Values below 0.01 fall back to 1, which also keeps the later division of tuft scale by
        // areaScale away from zero.
        if (areaScale < 0.01f) areaScale = 1f;
        _ground = GetComponent<BurnGround>();
        // Old tufts are cleared before the sprite check, so an empty grassSprites array leaves no
        // grass at all.
        ClearTufts();
        if (grassSprites == null || grassSprites.Length == 0) return;
        EnsureGrassMats();

        // Запечённый цвет земли для тинта травы.
        var ground = _ground != null ? _ground.BakeGroundColor(bakeResolution) : null;
        // With BurnGround, the area is centred on its transform and sized by its localScale; for
        // example, scale (16,9) at the origin gives groundMin (-8,-4.5).
        Vector3 groundCenter = _ground != null ? _ground.transform.position : transform.position;
        Vector2 a = _ground != null ? (Vector2)_ground.transform.localScale : fallbackArea;
        Vector2 groundMin = (Vector2)groundCenter - a * 0.5f;

        var container = new GameObject(ContainerName) { hideFlags = HideFlags.DontSave };
        container.transform.SetParent(transform, false);

        var rng = new System.Random(seed);

        // Если навмеш ещё не запечён — разбрасываем по всей площади земли.
        bool navReady = onlyOnNavMesh;
        // An empty triangulation means no navmesh is loaded, so the filter is skipped instead of
        // rejecting every point.
        if (navReady)
        {
            var tri = NavMesh.CalculateTriangulation();
            if (tri.vertices == null || tri.vertices.Length == 0) navReady = false;
        }

        // The count grows with the square of areaScale, as area does: count 250 with areaScale 2
        // gives 1000 tufts, and at least one is always attempted.
        int effCount = Mathf.Max(1, Mathf.RoundToInt(count * areaScale * areaScale));

        // Равное распределение вариантов спрайтов: перемешиваем список.
        var spriteOrder = new int[effCount];
        // Indices are dealt round-robin and then Fisher–Yates shuffled, so with 3 sprites and 1000
        // tufts each variant is assigned 333 or 334 times before navmesh rejections.
        for (int i = 0; i < effCount; i++) spriteOrder[i] = i % grassSprites.Length;
        for (int i = effCount - 1; i > 0; i--)
        {
            int j = rng.Next(i + 1);
            (spriteOrder[i], spriteOrder[j]) = (spriteOrder[j], spriteOrder[i]);
        }

        for (int n = 0; n < effCount; n++)
        {
            float u = (float)rng.NextDouble(), v = (float)rng.NextDouble();
            var pos = new Vector3(groundMin.x + u * a.x, groundMin.y + v * a.y, grassZ);

            if (navReady)
            {
                // A point is kept only if the nearest navmesh position within 2 units is no
                // farther than navEdgeTolerance in XY; at the default 0.05, a point 0.1 off the
                // edge is dropped.
                if (!NavMesh.SamplePosition(pos, out NavMeshHit hit, 2f, NavMesh.AllAreas)) continue;
                float dx = pos.x - hit.position.x, dy = pos.y - hit.position.y;
                if (dx * dx + dy * dy > navEdgeTolerance * navEdgeTolerance) continue;
            }

            // The same u,v that placed the tuft sample the baked texture, so the tint follows the
            // ground beneath it; tintStrength 0 gives white and 1 gives the full ground colour.
            Color col = ground != null ? ground.GetPixelBilinear(u, v) : Color.white;
            col = Color.Lerp(Color.white, col, tintStrength) * tintMultiply;
            col.a = 1f;

            var go = new GameObject("Grass", typeof(SpriteRenderer));
            go.hideFlags = HideFlags.DontSave;
            go.layer = 6;
            go.transform.SetParent(container.transform, false);
            go.transform.position = pos;
            // Dividing by areaScale shrinks tufts as the area grows: with range 0.3–0.6 and
            // areaScale 2, scales fall between 0.15 and 0.3.
            float sc = Mathf.Lerp(scaleRange.x, scaleRange.y, (float)rng.NextDouble()) / areaScale;
            go.transform.localScale = new Vector3(sc, sc, 1f);

            int spriteIndex = spriteOrder[n];
            var sr = go.GetComponent<SpriteRenderer>();
            sr.sprite = grassSprites[spriteIndex];
            sr.color = col;
            // The material index equals the sprite index, so each tuft's shared material carries
            // its own sprite texture.
            if (_grassMats != null) sr.sharedMaterial = _grassMats[spriteIndex];
            sr.sortingOrder = sortingOrder;
            sr.spriteSortPoint = SpriteSortPoint.Pivot;
            // The flip roll is drawn only when randomFlipX is on, so toggling it changes every
            // later random value for the same seed.
            if (randomFlipX && rng.NextDouble() < 0.5) sr.flipX = true;

            // Коллайдер стебля: горизонтальная капсула-триггер.
            var capsule = go.AddComponent<CapsuleCollider2D>();
            capsule.isTrigger = true;
            capsule.direction = CapsuleDirection2D.Horizontal;
            capsule.size = new Vector2(0.1283f, 0.0427f);
            capsule.offset = new Vector2(0f, 0f);

            go.AddComponent<GrassTuft>();
        }

        // Запечённый цвет земли — временный, удаляем.
        if (ground != null)
        {
            // The baked texture is made per call and is only needed during placement; play mode
            // must use Destroy and edit mode DestroyImmediate.
            if (Application.isPlaying) Destroy(ground);
            else Object.DestroyImmediate(ground);
        }
    }

    void ClearTufts()
    {
        // The loop walks backwards and matches by name, so every GrassTufts container is removed
        // while other children stay.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i);
            if (child.name != ContainerName) continue;
            if (Application.isPlaying) Destroy(child.gameObject);
            else DestroyImmediate(child.gameObject);
        }
    }

    /// <summary>Кеш материалов: один инстанс на вариант спрайта, _MainTex = его спрайт.</summary>
    void EnsureGrassMats()
    {
        // Without grassMaterial, tufts keep the default sprite material. Otherwise the cache is
        // reused while its length equals grassSprites.Length.
        if (grassMaterial == null) { DestroyGrassMats(); return; }
        if (_grassMats != null && _grassMats.Length == grassSprites.Length) return;
        DestroyGrassMats();
        _grassMats = new Material[grassSprites.Length];
        for (int i = 0; i < grassSprites.Length; i++)
        {
            var m = new Material(grassMaterial) { hideFlags = HideFlags.DontSave };
            if (grassSprites[i] != null) m.SetTexture(ID_MainTex, grassSprites[i].texture);
            _grassMats[i] = m;
        }
    }
}

/// <summary>Маркер травинки.</summary>
public class GrassTuft : MonoBehaviour { }
