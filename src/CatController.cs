using System.Collections.Generic;
using UnityEngine;

/// <summary>Контроллер котов. Обеспечивает проход данных к котам</summary>
public class CatController : MonoBehaviour
{
    public static CatController I { get; private set; }

    public int Count => cats.Count;
    
    
    readonly List<Catman> cats = new List<Catman>();

    [Tooltip("Откуда брать позицию лазера. Пусто → автопоиск DeadRay на сцене.")]
    public Transform laserOverride;
    /// <summary>
    /// Cached result of the scene search; while no DeadRay exists it stays null and the search
    /// repeats every frame.
    /// </summary>
    DeadRay _laser;

    void Awake() { I = this; }
    void OnDestroy() { if (I == this) I = null; }

    public void Register(Catman cat)   { if (cat != null) cats.Add(cat); }
    public void Unregister(Catman cat) => cats.Remove(cat);

    void Update()
    {
        float dt = Time.deltaTime;
        bool hasLaser = TryGetLaser(out var laserPos);

        // Walking backwards lets RemoveAt drop a destroyed cat without skipping the entry after
        // it.
        for (int i = cats.Count - 1; i >= 0; i--)
        {
            var cat = cats[i];
            if (cat == null) { cats.RemoveAt(i); continue; }
            cat.Tick(dt, hasLaser, laserPos);
        }
    }

    /// <summary>
    /// The override transform wins over the DeadRay; with neither, pos is zero and every cat
    /// receives false.
    /// </summary>
    bool TryGetLaser(out Vector3 pos)
    {
        if (laserOverride != null) { pos = laserOverride.position; return true; }
        if (_laser == null) _laser = FindFirstObjectByType<DeadRay>();
        if (_laser != null)        { pos = _laser.transform.position; return true; }
        pos = default;
        return false;
    }

    /// <summary>
    /// True whenever the registry is empty, including before any cat has registered.
    /// </summary>
    public bool IsAllCatsKilled => cats.Count <= 0;
}
