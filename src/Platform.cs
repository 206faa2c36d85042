/*
 * Shows or hides its visualRoot objects depending on whether the battery in its BatteryHolder has
 * at least demandBatteryCapacity capacity. The check runs every frame, on Effect and on player
 * respawn, and it only acts when the wanted state differs from isOpen.
 */
using UnityEngine;

public class Platform : ItemBase
{
    [Header("供能来源")]
    public BatteryHolder holder;
    [Header("开门所需电量(0/1/2)")]
    public int demandBatteryCapacity;

    [Header("状态")]
    [SerializeField] private bool isOpen = true;

    [Header("图片")]
    public GameObject[] visualRoot;

    public override void Effect(GameObject player)
    {
        TryUpdateDoorState();
    }

    void Update()
    {
        TryUpdateDoorState();
    }

    private void TryUpdateDoorState()
    {
        bool shouldOpen = HasEnoughPower();
        if (shouldOpen && !isOpen)
        {
            OpenDoor();
            return;
        }
        if (!shouldOpen && isOpen)
        {
            CloseDoor();
        }
    }

    private bool HasEnoughPower()
    {
        if (holder == null) return false;
        if (holder.battery == null) return false;
        Battery battery = holder.battery.GetComponent<Battery>();
        if(battery == null) return false;
        // Example: with a demand of 1, it opens for capacity 1 or 2 but not for 0.
        return battery.capacity >= demandBatteryCapacity;
    }

    // 把打开时要做的事全部收进来
    private void OpenDoor()
    {
        isOpen = true;
        foreach (GameObject door in visualRoot)
        {
            door.SetActive(true);
        }
        
    }

    // 把“从开变关”时需要做的事也统一收进来
    private void CloseDoor()
    {
        isOpen = false;
        foreach (GameObject door in visualRoot)
        {
            door.SetActive(false);
        }
    }

    public override void OnPlayerRespawn()
    {
        TryUpdateDoorState();
    }
}
