/*
 * Opens when the battery in holder has a capacity of at least demandBatteryCapacity and closes
 * otherwise. Opening hides every object in visualRoot and closing shows them again. The check runs
 * every frame, on touch and on respawn. isOpen keeps the SetActive calls limited to real state
 * changes.
 */
using UnityEngine;

public class Door : ItemBase
{
    [Header("供能来源")]
    public BatteryHolder holder;

    [Header("开门所需电量(0/1/2)")]
    public int demandBatteryCapacity;

    [Header("状态")]
    [SerializeField] private bool isOpen;

    [Header("图片")]
    public GameObject[] visualRoot;

    // 触碰不开门
    public override void Effect(GameObject player) {
        TryUpdateDoorState();
    }
    
    // 每帧检查是否满足要求
    private void Update()
    {
        TryUpdateDoorState();
    }

    private void TryUpdateDoorState() // 根据电池容量更新图片
    {
        bool canOpen = HasEnoughPower();

        // Any mismatch between isOpen and power is corrected on the next call, including an isOpen
        // value serialized in the scene.
        if (canOpen && !isOpen)
        {
            OpenDoor();
        }
        else if (!canOpen && isOpen)
        {
            CloseDoor();
        }
    }

    /// <summary>
    /// With a demand of 0, any battery opens the door, even one of capacity 0, but an empty holder
    /// never does.
    /// </summary>
    private bool HasEnoughPower() // 检查电池容量
    {
        // 1. 检查底座对象是否存在
        if (holder == null)
        {
            return false;
        }

        // 2. 检查底座里是不是填装了电池
        if (holder.battery == null)
        {
            return false;
        }

        // 3. 获取电池脚本标记
        Battery batteryScript = holder.battery.GetComponent<Battery>();
        if (batteryScript == null)
        {
            return false;
        }

        // 4. 仅当当前电池容量值 >= 目标所需的特定容量时开门
        return batteryScript.capacity >= demandBatteryCapacity;
    }

    private void OpenDoor()
    {
        isOpen = true;
        foreach(GameObject obj in visualRoot) {
            obj.SetActive(false);
        }
    }

    private void CloseDoor()
    {
        isOpen = false;
        foreach(GameObject obj in visualRoot) {
            obj.SetActive(true);
        }
    }

    public override void OnPlayerRespawn()
    {
        TryUpdateDoorState();
    }
}
