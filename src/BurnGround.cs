/*
 * Draws a ground quad sized to an orthographic camera and keeps a burn mask in two half-float
 * render textures that a simulation shader advances once per frame. Paint turns a world point into
 * the quad's 0..1 UV space and queues brush stamps. LateUpdate packs up to 16 stamps into a vector
 * array, blits the read texture through the simulation material into the write texture, swaps the
 * two and gives the new read texture to the ground material. Setup runs only in play mode, through
 * OnInit or Regenerate, and publishes the instance in the static Active.
 */
using UnityEngine;
using Random = System.Random;

/// Эффект выжигания земли по маске.
[ExecuteAlways]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class BurnGround : MonoBehaviour
{
    /// <summary>
    /// Set by RuntimeSetup; OnDestroy clears it only while it still points to this instance.
    /// </summary>
    public static BurnGround Active;

    [Header("Mask")]
    public int maskResolution = 1024;

    /// <summary>
    /// Multiplies the camera's visible height in FitToCamera; Regenerate overwrites it.
    /// </summary>
    [Tooltip("Множитель покрытия экрана. >1, если камера будет отдаляться.")]
    public float coverageScale = 1.15f;
    [Tooltip("Подгонять размер под камеру каждый кадр (на случай зума).")]
    public bool autoFitToCamera = true;
    [Tooltip("Сид для превью в редакторе (стабильный). Меняй, чтобы перебирать варианты.")]
    public int previewSeed;
    [Tooltip("Абсолютный мировой Z земли. Должен быть БОЛЬШЕ Z геймплея (Catman/луч ≈ 0), чтобы земля была позади.")]
    public float groundZ = 10f;
    [Tooltip("Порядок сортировки рендера (на всякий случай — земля как фон).")]
    public int sortingOrder = -100;

    [Header("Layer 1 — base grass")]
    public Color grassA = new Color(0.18f, 0.34f, 0.12f);
    public Color grassB = new Color(0.33f, 0.55f, 0.20f);
    public float grass1Scale = 8f;
    public float warp = 0.35f;

    [Header("Layer 2 — dirt patches (cuts into grass)")]
    public Color dirt = new Color(0.35f, 0.26f, 0.16f);
    public float dirtScale = 5f;
    [Range(0f, 1f)] public float dirtThreshold = 0.6f;
    [Range(0f, 0.5f)] public float dirtEdge = 0.08f;

    [Header("Layer 3 — overgrowth grass (on top)")]
    public Color grass3 = new Color(0.10f, 0.22f, 0.07f);
    public float grass3Scale = 12f;
    [Range(0f, 1f)] public float grass3Threshold = 0.62f;
    [Range(0f, 0.5f)] public float grass3Edge = 0.08f;

    [Header("Burn")]
    [Tooltip("Радиус кисти выжигания в мировых единицах (по X).")]
    public float brushRadius = 0.5f;
    [Tooltip("Форма кисти: 1 = круг, <1 = сжать по Y (эллипс).")]
    [Range(0.1f, 2f)] public float brushSquashY = 1f;
    [Tooltip("Размытость края: 0 = резкая кромка, 1 = максимальная серая зона на границе.")]
    [Range(0f, 1f)] public float brushSoftness = 0.6f;
    [Tooltip("Скорость прожига в центре кисти, в секунду.")]
    public float burnStrength = 4f;
    [Tooltip("Скорость остывания свечения, в секунду.")]
    public float coolPerSecond = 1.5f;

    [Header("Generation seed")]
    [Tooltip("Каждый запуск (Play) — новая случайная текстура земли.")]
    public bool randomizeOnPlay = true;

    // Свойства шейдеров (кэш).
    private static readonly int ID_Seed = Shader.PropertyToID("_Seed");
    private static readonly int ID_WarpCenter = Shader.PropertyToID("_WarpCenter");
    private static readonly int ID_WarpRadius = Shader.PropertyToID("_WarpRadius");
    private static readonly int ID_WarpAspect = Shader.PropertyToID("_WarpAspect");
    private static readonly int ID_WarpActive = Shader.PropertyToID("_WarpActive");
    private static readonly int ID_BurnMask = Shader.PropertyToID("_BurnMask");
    private static readonly int ID_Cool = Shader.PropertyToID("_Cool");
    private static readonly int ID_Aspect = Shader.PropertyToID("_Aspect");
    private static readonly int ID_SquashY = Shader.PropertyToID("_SquashY");
    private static readonly int ID_Softness = Shader.PropertyToID("_Softness");
    private static readonly int ID_Count = Shader.PropertyToID("_Count");
    private static readonly int ID_Brushes = Shader.PropertyToID("_Brushes");

    [Header("Burn colors")]
    public float burnDetailScale = 14f;
    [Tooltip("Скорость анимации магмы/углей.")]
    public float magmaSpeed = 0.5f;
    [Tooltip("Сила дисторшна магмы.")]
    public float magmaDistort = 0.15f;

    [Header("Burn warp (эффект 'чёрной дыры' у кисти)")]
    [Tooltip("Общая сила искажения UV возле ожога.")]
    public float warpAmount = 0.04f;
    [Tooltip("Втягивание к центру ожога.")]
    public float warpPinch = 1f;
    [Tooltip("Закрутка вдоль кромки.")]
    public float warpSwirl = 1f;
    [Tooltip("Амплитуда бегущих колец-линий.")]
    public float warpRipple = 0.5f;
    [Tooltip("Частота колец.")]
    public float warpRippleFreq = 40f;
    [Tooltip("Скорость бега колец.")]
    public float warpSpeed = 3f;

    [Tooltip("Радиус зоны искажения вокруг кисти, в мировых единицах.")]
    public float warpRadius = 1.5f;

    /// <summary>
    /// Starting at -10 keeps the warp factor at zero until the first Paint: 1 - 10/0.25 clamps to
    /// 0.
    /// </summary>
    private float _lastPaintTime = -10f;
    public Color scorch = new Color(0.2f, 0.12f, 0.06f);
    public Color burnt = new Color(0.05f, 0.04f, 0.04f);
    public Color ember = new Color(0.9f, 0.25f, 0.05f);

    private Camera _cam;
    private MeshRenderer _mr;
    private Material _groundMat;
    private Material _simMat;
    /// <summary>
    /// Ping-pong pair: the simulation reads _read and writes _write, then they swap, so _read
    /// always holds the latest mask.
    /// </summary>
    private RenderTexture _read, _write;
    /// <summary>
    /// Two values in [0, 1000) sent to the ground shader as _Seed.
    /// </summary>
    private Vector2 _seedOffset;
    /// <summary>
    /// Whether _lastUv holds a usable previous brush point; Paint clears it when the point falls
    /// off the ground, so no stroke is interpolated across the gap.
    /// </summary>
    private bool _hasLast;
    private Vector2 _lastUv;

    // Штрихи текущего кадра (аккумулируются в Update, применяются в LateUpdate).
    private readonly System.Collections.Generic.List<Vector4> _strokes =
        new System.Collections.Generic.List<Vector4>();
    /// <summary>
    /// Fixed length caps stamps per frame at 16; the array sent to the shader keeps this size and
    /// unused slots are zeroed.
    /// </summary>
    private readonly Vector4[] _brushBuffer = new Vector4[16];
    /// <summary>
    /// A negative start means the first size check never matches a real orthographic size.
    /// </summary>
    private float _lastOrtho = -1f;

    private static Vector2 SeedToOffset(int seed)
    {
        // A seeded System.Random makes the same seed give the same offset each time.
        var rnd = new Random(seed);
        return new Vector2((float) rnd.NextDouble() * 1000f, (float) rnd.NextDouble() * 1000f);
    }

    public void OnInit()
    {
        _mr = GetComponent<MeshRenderer>();
        // In edit mode only the renderer is cached; no materials or textures are created.
        if (!Application.isPlaying) return;
        RuntimeSetup();
    }

    private void RuntimeSetup()
    {
        Active = this;
        _mr = GetComponent<MeshRenderer>();
        _cam = ResolveCam();
        // The seed offset must exist before BuildMaterials, because ApplyColors sends it to the
        // ground material.
        _seedOffset = SeedToOffset(randomizeOnPlay ?
            UnityEngine.Random.Range(int.MinValue, int.MaxValue) : previewSeed);
        // Materials are built before the mask, since BuildMask assigns the texture to _groundMat.
        EnsureQuadMesh();
        BuildMaterials();
        BuildMask();
        FitToCamera(true);
    }

    /// Перегенерация в рантайме: новый сид + новый coverage (под зум камеры), очистка маски.
    public void Regenerate(int seed, float coverage)
    {
        coverageScale = coverage;
        // Without prior setup, a full setup runs first; its random seed is then replaced by the
        // given one.
        if (_read == null) { RuntimeSetup(); } // ещё не было инициализации
        _seedOffset = SeedToOffset(seed);
        // Sends the new seed offset and resets the warp to its idle defaults.
        ApplyColors();
        if (_read != null) ClearRT(_read);
        if (_write != null) ClearRT(_write);
        if (_read != null) _groundMat.SetTexture(ID_BurnMask, _read);
        FitToCamera(true);
    }

    private void OnDestroy()
    {
        if (Active == this) Active = null;
        if (_read != null) _read.Release();
        if (_write != null) _write.Release();
        DestroyMat(_groundMat);
        DestroyMat(_simMat);
    }
    
    private static void DestroyMat(Object o)
    {
        if (o == null) return;
        // Destroy is deferred to frame end in play mode; edit mode needs DestroyImmediate.
        if (Application.isPlaying) Destroy(o);
        else DestroyImmediate(o);
    }

    // Quad 1×1 в локальном пространстве: размер контролируем через transform.localScale.
    private void EnsureQuadMesh()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        // Reuses a quad already made by this method, found by its name, so repeated setup adds no
        // meshes.
        if (mf.sharedMesh != null && mf.sharedMesh.name == "BurnGroundQuad") return;
        Mesh mesh = new Mesh {
            name = "BurnGroundQuad",
            hideFlags = HideFlags.DontSave
        };
        mesh.vertices = new[] {
            new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0),
            new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0)
        };
        mesh.uv = new[] {
            new Vector2(0, 0), new Vector2(1, 0),
            new Vector2(0, 1), new Vector2(1, 1)
        };
        // Two triangles wound clockwise as seen from a camera looking along +Z, which Unity
        // renders as the front face.
        mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        mesh.RecalculateBounds();
        mf.sharedMesh = mesh;
    }

    private void BuildMaterials()
    {
        _groundMat = new Material(Shader.Find("Hidden/GroundBurn"));
        _simMat = new Material(Shader.Find("Hidden/BurnSim"));
        ApplyColors();
        _mr.sharedMaterial = _groundMat;
        _mr.sortingOrder = sortingOrder;
    }

    private void ApplyColors()
    {
        // Called by Regenerate too, which may run before materials exist.
        if (_groundMat == null) return;
        _groundMat.SetColor("_GrassA", grassA);
        _groundMat.SetColor("_GrassB", grassB);
        _groundMat.SetFloat("_Grass1Scale", grass1Scale);
        _groundMat.SetFloat("_Warp", warp);
        _groundMat.SetColor("_Dirt", dirt);
        _groundMat.SetFloat("_DirtScale", dirtScale);
        _groundMat.SetFloat("_DirtThreshold", dirtThreshold);
        _groundMat.SetFloat("_DirtEdge", dirtEdge);
        _groundMat.SetColor("_Grass3", grass3);
        _groundMat.SetFloat("_Grass3Scale", grass3Scale);
        _groundMat.SetFloat("_Grass3Threshold", grass3Threshold);
        _groundMat.SetFloat("_Grass3Edge", grass3Edge);
        _groundMat.SetFloat("_BurnDetailScale", burnDetailScale);
        _groundMat.SetFloat("_MagmaSpeed", magmaSpeed);
        _groundMat.SetFloat("_MagmaDistort", magmaDistort);
        _groundMat.SetFloat("_WarpAmount", warpAmount);
        _groundMat.SetFloat("_WarpPinch", warpPinch);
        _groundMat.SetFloat("_WarpSwirl", warpSwirl);
        _groundMat.SetFloat("_WarpRipple", warpRipple);
        _groundMat.SetFloat("_WarpRippleFreq", warpRippleFreq);
        _groundMat.SetFloat("_WarpSpeed", warpSpeed);
        // Дефолты — варп выключен, пока нет активного штриха (LateUpdate перезапишет каждый кадр).
        _groundMat.SetVector(ID_WarpCenter, new Vector4(0.5f, 0.5f, 0f, 0f));
        _groundMat.SetFloat(ID_WarpRadius, 0.1f);
        _groundMat.SetFloat(ID_WarpAspect, 1f);
        _groundMat.SetFloat(ID_WarpActive, 0f);
        _groundMat.SetColor("_Scorch", scorch);
        _groundMat.SetColor("_Burnt", burnt);
        _groundMat.SetColor("_Ember", ember);
        _groundMat.SetVector(ID_Seed, _seedOffset);
    }

    private void BuildMask()
    {
        _read = NewRT();
        _write = NewRT();
        // Both start as transparent black, so the simulation begins from an all-zero mask.
        ClearRT(_read);
        ClearRT(_write);
        _groundMat.SetTexture(ID_BurnMask, _read);
    }

    private RenderTexture NewRT()
    {
        // Half-float channels; clamp wrapping keeps edge samples from reading the opposite side.
        var rt = new RenderTexture(maskResolution, maskResolution, 0, RenderTextureFormat.ARGBHalf);
        rt.wrapMode = TextureWrapMode.Clamp;
        rt.filterMode = FilterMode.Bilinear;
        rt.Create();
        return rt;
    }

    private void ClearRT(RenderTexture rt)
    {
        // Restores the previous active target so callers' rendering state is left unchanged.
        var prev = RenderTexture.active;
        RenderTexture.active = rt;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = prev;
    }

    /// Картинка земли без выжигания (маска на время подменяется чёрной), 2D-текстура.
    public Texture2D BakeGroundColor(int res)
    {
        // Returns null before setup; otherwise the caller gets a new Texture2D that nothing here
        // keeps or destroys.
        if (_groundMat == null) { return null; }

        var prev = _groundMat.GetTexture(ID_BurnMask);
        // The mask is swapped for black for the bake only and restored at the end.
        _groundMat.SetTexture(ID_BurnMask, Texture2D.blackTexture);

        var rt = RenderTexture.GetTemporary(res, res, 0, RenderTextureFormat.ARGB32);
        // With no source texture the blit renders the ground material alone into the temporary
        // target.
        Graphics.Blit(null, rt, _groundMat);

        var priorActive = RenderTexture.active;
        RenderTexture.active = rt;
        var tex = new Texture2D(res, res, TextureFormat.RGBA32, false);
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.ReadPixels(new Rect(0, 0, res, res), 0, 0);
        tex.Apply();
        RenderTexture.active = priorActive;
        RenderTexture.ReleaseTemporary(rt);

        _groundMat.SetTexture(ID_BurnMask, prev);
        return tex;
    }

    /// Мировые границы земли (quad), чтобы вьюпорт светового спрайта совпал с ней.
    public Bounds GroundWorldBounds =>
        new Bounds(transform.position, new Vector3(transform.localScale.x, transform.localScale.y, 0f));

    // Камера: G.Camera в игре, fallback на камеру в сцене / Camera.main.
    private Camera ResolveCam()
    {
        // Cached after the first hit; fallback order is the G camera, the first GenericCamera in
        // the scene, then Camera.main.
        if (_cam != null) { return _cam; }
        if (G.Camera != null) { _cam = G.Camera.Camera; }
        if (_cam == null) { var g = FindFirstObjectByType<GenericCamera>(); if (g != null) { _cam = g.Camera; } }
        if (_cam == null) { _cam = Camera.main; }
        return _cam;
    }

    // Подгоняет размер+позицию земли под ортографическую камеру (ловит зум).
    private void FitToCamera(bool force)
    {
        // Perspective cameras leave the quad's size and position as they are.
        if (ResolveCam() == null || !_cam.orthographic) { return; }
        // Without force, refit happens only when the orthographic size changes, so camera movement
        // alone does not move the ground.
        if (!force && Mathf.Approximately(_lastOrtho, _cam.orthographicSize)) { return; }
        _lastOrtho = _cam.orthographicSize;

        // E.g. size 5, coverage 1.15 and aspect 16/9 give height 11.5 and width about 20.44.
        float worldH = _cam.orthographicSize * 2f * coverageScale;
        float worldW = worldH * _cam.aspect;
        transform.localScale = new Vector3(worldW, worldH, 1f);

        Vector3 camPos = _cam.transform.position;
        transform.position = new Vector3(camPos.x, camPos.y, groundZ);
    }

    private void Update()
    {
        // Also runs in edit mode because of ExecuteAlways, so the quad follows the camera in the
        // editor.
        if (autoFitToCamera) { FitToCamera(false); }
    }

    private void LateUpdate()
    {
        // Strokes queued in edit mode are never consumed or cleared.
        if (!Application.isPlaying) return; // симуляция только в плее
        StepSimulation();
    }

    // Записывает кисть в мир-координаты (в Update), штрих добавится в симуляцию в LateUpdate.
    public void Paint(Vector3 worldPos)
    {
        // The quad is one unit square, so local -0.5..0.5 maps to UV 0..1 after rotation and scale
        // are undone.
        Vector3 local = transform.InverseTransformPoint(worldPos);
        var uv = new Vector2(local.x + 0.5f, local.y + 0.5f);
        // A margin of 0.2 UV still accepts brushes just off the edge, whose disc can reach inside.
        if (uv.x < -0.2f || uv.x > 1.2f || uv.y < -0.2f || uv.y > 1.2f) { _hasLast = false; return; }

        // На сколько в UV «вытянется» кисть по X (радиус в мире / ширина земли)
        float groundWorldW = Mathf.Max(1e-4f, transform.localScale.x);
        float rUv = brushRadius / groundWorldW;

        // Скорость выжигания по маске (сколько нужно «нагрева», чтобы пройти порог прожига)
        float strength = burnStrength * Time.deltaTime;

        // Запоминаем время мазка для эффекта «чёрной дыры»
        _lastPaintTime = Time.time;

        if (_hasLast)
        {
            // Интерполируем между кадрами слепленными кисточками (нахлёст = rUv * 0.5) —
            // без этого на малом кадре штрих не добивает центр, и только края становятся красными.
            int steps = Mathf.CeilToInt(Vector2.Distance(uv, _lastUv) / Mathf.Max(1e-4f, rUv * 0.5f));
            steps = Mathf.Clamp(steps, 1, 12);
            // Starts at 1 because the previous point was already stamped on the last call.
            for (int i = 1; i <= steps; i++)
            {
                AddStroke(Vector2.Lerp(_lastUv, uv, (float) i / steps), rUv, strength);
            }
        }
        else
        {
            AddStroke(uv, rUv, strength);
        }

        _lastUv = uv;
        _hasLast = true;
    }

    private void AddStroke(Vector2 uv, float rUv, float strength)
    {
        // Stamps beyond 16 in one frame are silently dropped.
        if (_strokes.Count >= _brushBuffer.Length) return;
        _strokes.Add(new Vector4(uv.x, uv.y, rUv, strength));
    }

    private void StepSimulation()
    {
        if (_simMat == null || _read == null) { return; }
        float cool = Mathf.Exp(-coolPerSecond * Time.deltaTime);
        // Аспект кисти = аспект UV-пространства земли
        float aspect = transform.localScale.y / Mathf.Max(1e-4f, transform.localScale.x);

        int count = Mathf.Min(_strokes.Count, _brushBuffer.Length);
        for (int i = 0; i < count; i++) { _brushBuffer[i] = _strokes[i]; }
        for (int i = count; i < _brushBuffer.Length; i++) { _brushBuffer[i] = Vector4.zero; }

        _simMat.SetFloat(ID_Cool, cool);
        _simMat.SetFloat(ID_Aspect, aspect);
        _simMat.SetFloat(ID_SquashY, brushSquashY);
        _simMat.SetFloat(ID_Softness, brushSoftness);
        _simMat.SetInt(ID_Count, count);
        _simMat.SetVectorArray(ID_Brushes, _brushBuffer);

        // The swap must follow the blit and the new _read must then go to the ground material, or
        // it would show the previous frame's mask.
        Graphics.Blit(_read, _write, _simMat);
        (_read, _write) = (_write, _read);
        _groundMat.SetTexture(ID_BurnMask, _read);

        // Варп: полная сила сразу после мазка, затухает за 0.25 с.
        float groundWorldW = Mathf.Max(1e-4f, transform.localScale.x);
        float sinceLast = Time.time - _lastPaintTime;
        // E.g. 0.1 s after the last stamp the warp runs at 0.6 strength and reaches 0 at 0.25 s.
        float warpK = Mathf.Clamp01(1f - sinceLast / 0.25f);
        _groundMat.SetVector(ID_WarpCenter, new Vector4(_lastUv.x, _lastUv.y, 0f, 0f));
        _groundMat.SetFloat(ID_WarpRadius, warpRadius / groundWorldW);
        _groundMat.SetFloat(ID_WarpAspect, transform.localScale.y / groundWorldW);
        // Off while the last Paint was outside the ground.
        _groundMat.SetFloat(ID_WarpActive, _hasLast ? warpK : 0f);

        // Strokes painted after this call wait for the next frame.
        _strokes.Clear();
    }
}
