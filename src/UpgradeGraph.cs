using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds an id-keyed registry and neighbour sets from child slots in Awake, then opens and
/// restores slots in Start, after the active slots' Awake has run.
/// </summary>
public class UpgradeGraph : MonoBehaviour
{
    private List<UpgradeSlot> _allSlots = new List<UpgradeSlot>();
    [HideInInspector]
    public readonly Dictionary<string, UpgradeSlot> _slotMap = new Dictionary<string, UpgradeSlot>();
    /// <summary>
    /// Links are directed: each set holds only the ids listed in that slot's own nearSlots.
    /// </summary>
    private readonly Dictionary<string, HashSet<string>> _connections = new Dictionary<string, HashSet<string>>();

    private void Awake()
    {
        G.Graph = this;
        // 1. Создание слотов и связей
        InitializeSlotsAndConnections();
    }

    private void Start()
    {
        // 2. Открытие изначально активных слотов
        SetupOpenSlots();

        // 3. Восстановление состояния
        RestoreUpgradeSlotStates(G.GameState.metaData.metaTreeData);
    }

    /// <summary>
    /// Открывает все слоты, которые помечены как активные в иерархии.
    /// </summary>
    private void SetupOpenSlots()
    {
        // The list is taken before the loop, so neighbours activated by RevealNear are shown but
        // not opened here.
        var activeSlots = _allSlots.FindAll(x => x.gameObject.activeSelf);
        foreach (var slot in activeSlots)
        {
            slot.OpenMe();
            RevealNear(slot);
        }
    }

    /// <summary>
    /// Показывает соседние неактивные слоты и запускает анимацию соединительных линий.
    /// </summary>
    private void RevealNear(UpgradeSlot slot)
    {
        var slots = ConvertToNearSlots(slot);
        foreach (var s in slots)
        {
            // Already active slots are skipped, so each neighbour animates and gets its line only
            // once.
            if (s == null || s.gameObject.activeSelf) continue;
            // Activate first: the slot's Awake creates State and the visual's Awake creates its
            // animator, and AppearAnim needs that animator.
            s.gameObject.SetActive(true);
            s.Visual.AppearAnim();
            slot.Visual.SetupLR(s.transform).Forget();
        }
    }

    /// <summary>
    /// Открывает соседние слоты при клике на текущий.
    /// </summary>
    public void OpenNear(UpgradeSlot slot)
    {
        // Called when a slot reaches level 1. Each neighbour is opened, and its own hidden
        // neighbours are revealed.
        var slots = ConvertToNearSlots(slot);
        foreach (var s in slots)
        {
            s.OpenMe();
            RevealNear(s);
        }
    }

    public List<UpgradeSlot> GetAllSlots() => _allSlots;

    /// <summary>
    /// Собирает все слоты со сцены и формирует карту связей между ними.
    /// </summary>
    private void InitializeSlotsAndConnections()
    {
        // Шаг 1: Собираем все слоты и создаем их в реестре
        _allSlots.Clear();
        // Passing true includes inactive slots, so hidden slots are registered and can be linked
        // to.
        var allSlotsInChildren = GetComponentsInChildren<UpgradeSlot>(true);
        _allSlots.AddRange(allSlotsInChildren);

        _slotMap.Clear();
        foreach (var slotObject in _allSlots)
        {
            if (slotObject == null) continue;

            var slotId = slotObject.SlotId;
            // The first slot with an id wins; later slots with the same id are left out of the
            // registry.
            if (_slotMap.TryAdd(slotId, slotObject))
            {
                _connections[slotId] = new HashSet<string>();
            }
            else
            {
                Debug.LogWarning($"Slot with id '{slotId}' already registered. Skipping duplicate.");
            }
        }

        // Шаг 2: Строим связи между слотами
        _connections.Clear();
        // Connections are rebuilt from scratch, so the sets made in step 1 are dropped. A
        // duplicate id's links replace the earlier slot's links.
        foreach (var slotObject in _allSlots)
        {
            if (slotObject == null) continue;

            var slotId = slotObject.SlotId;

            _connections[slotId] = new HashSet<string>();

            foreach (var connectedSlot in slotObject.nearSlots)
            {
                if (connectedSlot == null) continue;

                var connectedSlotId = connectedSlot.SlotId;
                // Only registered ids are stored, so ConvertToNearSlots can index _slotMap
                // directly and never yields null.
                if (_slotMap.ContainsKey(connectedSlotId))
                {
                    _connections[slotId].Add(connectedSlotId);
                }
                else
                {
                    Debug.LogWarning($"Connected slot '{connectedSlotId}' not found in registry for '{slotId}'");
                }
            }
        }
    }

    /// <summary>
    /// Конвертирует ID соседних слотов в список компонентов UpgradeSlot.
    /// </summary>
    private List<UpgradeSlot> ConvertToNearSlots(UpgradeSlot slot)
    {
        var id = slot.SlotId;
        // Throws KeyNotFoundException for a slot that is not a child of this graph.
        var connectedSlots = _connections[id];
        var result = new List<UpgradeSlot>();

        foreach (var connectedSlotId in connectedSlots)
        {
            result.Add(_slotMap[connectedSlotId]);
        }

        return result;
    }

    /// <summary>
    /// Восстанавливает видимость и состояние слотов после загрузки сохранения.
    /// Механизм: используем внутренние поля из UpgradeSlot (IsRevealed, CurrentLevel).
    /// </summary>
    private void RestoreUpgradeSlotStates(List<UpgradeSlotSaveData> slotsData)
    {
        if (slotsData == null) return;
        // Needs unique SlotIds: ToDictionary throws on a duplicate key.
        var dictAll = _allSlots.ToDictionary(s => s.SlotId, s => s);

        // 1) Собираем список слотов, которые нужно сделать активными:
        //    - слоты, помеченные как открытые в сейве
        //    - + их ближайшие соседи (чтобы они были видимы/интерактивны даже без собственной записи)
        var slotsToActivate = new HashSet<UpgradeSlot>();
        foreach (var data in slotsData)
        {
            // Saved ids with no matching slot are ignored.
            if (!dictAll.TryGetValue(data.slotId, out var slot))
                continue;

            slotsToActivate.Add(slot);

            // Unrevealed entries activate only themselves; revealed ones also make their
            // neighbours visible.
            if (!data.isRevealed) continue;

            var nearSlots = ConvertToNearSlots(slot);
            foreach (var near in nearSlots)
            {
                if (near != null)
                    slotsToActivate.Add(near);
            }
        }

        // 2) Массово активируем — одним проходом
        foreach (var slot in slotsToActivate)
        {
            // Activation must come before step 3: an inactive slot's Awake hasn't run, so its
            // State is still null.
            slot.gameObject.SetActive(true);
        }

        // 3) Применяем состояния из сейва
        foreach (var data in slotsData)
        {
            if (dictAll.TryGetValue(data.slotId, out var obj))
            {
                // The saved level is applied as is, with no clamp to MaxLevel.
                obj.State.UpdateState(data.isRevealed, data.currentLevel);
            }
        }
        // 4) Визуал и линии — только для реально раскрытых слотов
        var linesDone = new HashSet<(string, string)>();

        foreach (var data in slotsData)
        {
            if (!data.isRevealed) continue;
            if (!dictAll.TryGetValue(data.slotId, out var slot)) continue;

            // OpenMe finds this slot's entry in this same list and does not add one, so the
            // enumeration is not changed.
            slot.OpenMe();
            slot.Visual.UpdateVisual();

            var nears = ConvertToNearSlots(slot);
            foreach (var near in nears)
            {
                if (near == null) continue;

                // каноничный ключ, чтобы не дублировать линии: (min,max) по ordinal
                var key = string.CompareOrdinal(slot.SlotId, near.SlotId) < 0
                    ? (slot.SlotId, near.SlotId)
                    : (near.SlotId, slot.SlotId);

                // Key is (min, max) by ordinal. For ids "b" and "a" it is ("a","b"), so a link
                // listed from both ends draws once.
                if (!linesDone.Add(key)) continue;

                slot.Visual.SetupLR(near.transform).Forget();
            }
        }
    }
}
