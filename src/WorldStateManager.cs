/*
 * A single instance, set in Awake, records whether world B is active and passes each change to
 * every registered MagneticBlockVisual, in the order they registered. Register skips duplicates,
 * so a visual is updated once per change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 世界状态单例。玩家切换极性时通知所有已注册的磁块外观（S 极 = 世界 B）。
/// </summary>
public class WorldStateManager : MonoBehaviour
{
    public static WorldStateManager Instance { get; private set; }

    [Header("状态")]
    // 当前是否处于世界 B
    public bool isWorldB = false;

    // 已订阅的磁块外观
    private readonly List<MagneticBlockVisual> visuals = new List<MagneticBlockVisual>();

    private void Awake()
    {
        // A later Awake replaces Instance, so the last instance to wake is the one used.
        Instance = this;
    }

    public void Register(MagneticBlockVisual visual)
    {
        if (!visuals.Contains(visual))
        {
            visuals.Add(visual);
        }
    }

    public void Unregister(MagneticBlockVisual visual)
    {
        visuals.Remove(visual);
    }

    // 记录世界状态并刷新所有磁块外观
    public void OnWorldStateChanged(bool worldB)
    {
        isWorldB = worldB;
        foreach (MagneticBlockVisual visual in visuals)
        {
            visual.UpdateVisuals(isWorldB);
        }
    }
}
