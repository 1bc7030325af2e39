using UnityEngine;

/// <summary>
/// Один сид для генерации и предпросмотра земли + травы. Берёт BurnGround и GrassGenerator
/// с этого же объекта.
/// </summary>
[ExecuteAlways]
[RequireComponent(typeof(BurnGround))]
[RequireComponent(typeof(GrassGenerator))]
public class GroundGenerator : MonoBehaviour
{
    [Tooltip("Общий сид для земли и травы.")]
    public int masterSeed;

    /// <summary>Предпросмотр: общий сид для земли и травы.</summary>
    public void GeneratePreview(float coverageScale = 1f)
    {
        var ground = GetComponent<BurnGround>();
        var grass = GetComponent<GrassGenerator>();
        if (ground != null) { ground.previewSeed = masterSeed; ground.coverageScale = coverageScale; }
        // The ground takes the seed here without regenerating; only the grass is rebuilt now.
        if (grass != null) { grass.seed = masterSeed; grass.Generate(coverageScale); }
    }

    /// <summary>Новая форма для обоих слоёв: единый случайный сид.</summary>
    public void Generate(float coverageScale)
    {
        var ground = GetComponent<BurnGround>();
        var grass = GetComponent<GrassGenerator>();
        // A fresh seed is shared by both layers, so the grass matches the new ground shape. The
        // exclusive upper bound means int.MaxValue is never picked.
        int seed = Random.Range(int.MinValue, int.MaxValue);
        if (ground != null) ground.Regenerate(seed, coverageScale);
        if (grass != null) { grass.seed = seed; grass.Generate(coverageScale); }
    }
}
