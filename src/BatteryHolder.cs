/*
 * A socket that takes the battery a player carries, pulls it toward targetPos every frame and
 * hands it back on request. Effect moves the player's follow object into the socket and locks its
 * pickup. Follow sets batteryDocked only once the battery is within 0.05 units of the target.
 * OnTriggerStay2D publishes this holder as PlayerMag.currentHolder only while a docked battery is
 * present and the player's hands are empty, and TryGiveBatteryToPlayer checks the same conditions
 * before handing the battery over. On respawn the battery assigned at start is put back and docked
 * at once.
 */
using UnityEngine;

public class BatteryHolder : ItemBase
{
    /// <summary>
    /// Door and MagField read this field directly and treat any non-null battery as installed, even
    /// before docking finishes.
    /// </summary>
    public GameObject battery;
    public Transform targetPos;
    public bool batteryDocked; // 电池是否到达底座目标点
    public float followSpeed = 5f; // 磁力拉近速度
    
    /// <summary>
    /// Captured in Start before any trade and used as the state to return to on respawn.
    /// </summary>
    private GameObject initialBattery; // 世界开始时的电池初始状态（底座吸附状态）

    private void Start()
    {
        base.Start();

        // 存储底座状态
        initialBattery = battery;

        // 如果游戏开始时已有电池（世界弄好状态），一开始就自动开着
        if (battery != null)
        {
            // A battery placed in the scene counts as docked at once; if it is not at targetPos,
            // Follow will clear the flag until the battery comes within snap distance.
            batteryDocked = true;
        }
    }

    // 玩家拾取电池/从底座取走
    public override void Effect(GameObject player)
    {
        if (battery != null) return; // 已经有电池，拾取无效

        PlayerFollowObjectsManager followObjectsManager = player.GetComponent<PlayerFollowObjectsManager>();
        if (followObjectsManager == null) return;

        GameObject followObj = followObjectsManager.GetFollowObject();
        if (followObj == null) return;
        
        // The player's follow object becomes this socket's battery. ReleaseFromPlayer then resets
        // the player's magnet and drops the follow object.
        battery = followObj;
        // 电池与玩家解绑，由 Battery.ReleaseFromPlayer() 内部逻辑处理
        followObj.GetComponent<Battery>().ReleaseFromPlayer();

        // 把新电池接进底座时，强制禁用它的拾取能力！防止 90 度半球误触断开
        Battery newBatteryScript = battery.GetComponent<Battery>();
        if (newBatteryScript != null)
        {
            // Disabling pickup also turns off the battery's collider, so touching it in the socket
            // cannot fire Battery.Effect again.
            newBatteryScript.SetPickupEnabled(false);
        }
    }

    public override void OnPlayerRespawn()
    {
        // 重置底座里的电池
        if (battery != null && battery != initialBattery)
        {
            // A battery that arrived after start gets its pickup back before the socket drops it,
            // so the player can collect it again.
            Battery batteryScript = battery.GetComponent<Battery>();
            if (batteryScript != null)
            {
                batteryScript.SetPickupEnabled(true);
            }
        }
        battery = initialBattery;
        
        // 更改底座电池状态
        if (battery != null)
        {
            // 恢复电池位置
            battery.transform.position = targetPos.position;
            
            // 设置标志位启动平移伺服和外观更新
            batteryDocked = true;
            // 禁用电池的拾取能力
            Battery batteryScript = battery.GetComponent<Battery>();
            if (batteryScript != null)
            {
                // Releasing first covers a battery that is still the player's follow object; the
                // call does nothing when the battery holds no player reference.
                batteryScript.ReleaseFromPlayer();
                batteryScript.SetPickupEnabled(false);
            }
        } else {
            batteryDocked = false;
        }
    }

    private void Update()
    {
        if (battery != null)
        {
            Follow();
        }
    }

    /// <summary>
    /// Vector3.Lerp with factor followSpeed × deltaTime closes a fixed fraction of the remaining
    /// gap each frame. For example, speed 5 at 60 fps moves about 8.3% of the gap per frame. The
    /// approach therefore slows down near the target and needs the snap threshold to finish. Lerp
    /// clamps the factor at 1, so at very low frame rates the battery reaches the target in one
    /// step.
    /// </summary>
    private void Follow()
    {
        if (targetPos == null || battery == null) return;

        Vector3 currentPos = battery.transform.position;
        Vector3 targetPosition = targetPos.position; // 这一次获取的是锁定好的绝对坐标

        // 设定一个极小的中心吸附阈值（5厘米），防止接近中心时的图形抖动
        float finalSnapDistance = 0.05f; 

        // 计算当前距离
        float dist = Vector3.Distance(currentPos, targetPosition);

        // 【核心阈值判定】如果离得足够近，直接瞬间咬合到绝对中心，动画停止！
        if (dist <= finalSnapDistance)
        {
            battery.transform.position = targetPosition;
            batteryDocked = true;
        }
        else
        {
            // 还没到位，电池持续受磁力向中心移动
            battery.transform.position = Vector3.Lerp(
                currentPos,
                targetPosition,
                followSpeed * Time.deltaTime
            );

            // 只要没进咬合区间（吸附距离之外），状态就视为“未完全放置”
            batteryDocked = false;
        }
    }

    /// <summary>
    /// This runs on every physics step of the overlap, so currentHolder follows docking and hand
    /// changes without the player leaving and re-entering.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;

        PlayerFollowObjectsManager followObjectsManager = other.GetComponent<PlayerFollowObjectsManager>();
        if (followObjectsManager == null) return;

        // 检查底座是否已“填充”且完成了动画对齐
        if (battery == null || !batteryDocked)
        {
            // 电池没放或没到位，归零底座引用
            PlayerMag playerAtEmptyHolder = other.GetComponent<PlayerMag>();
            // The reference is cleared only if it points at this holder, so a reference set by
            // another holder is left alone.
            if (playerAtEmptyHolder != null && playerAtEmptyHolder.currentHolder == this)
            {
                playerAtEmptyHolder.currentHolder = null;
            }
            return;
        }

        // 玩家手里已经有电池了，归零底座引用
        if (followObjectsManager.GetFollowObject() != null)
        {
            PlayerMag playerWithBattery = other.GetComponent<PlayerMag>();
            if (playerWithBattery != null && playerWithBattery.currentHolder == this)
            {
                playerWithBattery.currentHolder = null;
            }
            return;
        }

        // 底座已准备好，玩家手里无电池，传递底座
        PlayerMag playerMag = other.GetComponent<PlayerMag>();
        if (playerMag != null)
        {
            // The player keeps this reference while the overlap lasts; TryGiveBatteryToPlayer is
            // the call that acts on it.
            playerMag.currentHolder = this;
        }
    }

    private void OnTriggerExit2D(Collider2D other) // 归零底座引用
    {
        if (!other.CompareTag("Player")) return;

        PlayerMag playerMag = other.GetComponent<PlayerMag>();
        // Same ownership check as above, so leaving this holder does not clear another holder's
        // claim.
        if (playerMag != null && playerMag.currentHolder == this)
        {
            playerMag.currentHolder = null;
        }
    }
    
    // 响应玩家按 E 键让电池吸附到玩家手上
    public bool TryGiveBatteryToPlayer(GameObject player)
    {
        // The conditions from OnTriggerStay2D are checked again because the state may have changed
        // since the last physics step.
        if (battery == null || !batteryDocked) return false; // 底座放定位后才能获取

        PlayerFollowObjectsManager followObjectsManager = player.GetComponent<PlayerFollowObjectsManager>();
        if (followObjectsManager == null) return false;
        if (followObjectsManager.GetFollowObject() != null) return false; // 玩家手里已有物体

        // The pickup is re-enabled before attaching so that later touches by the player can reach
        // Battery.Effect again.
        Battery batteryScript = battery.GetComponent<Battery>();
        if (batteryScript == null) return false;

        // 允许电池被再次拾取
        batteryScript.SetPickupEnabled(true);
        
        // 发放电池
        batteryScript.AttachToPlayer(player);

        // 清空底座
        battery = null;
        // Emptying the socket unpowers any Door or MagField that reads this holder from the next
        // frame on.
        batteryDocked = false;

        // 清空玩家对该底座的引用
        PlayerMag playerMag = player.GetComponent<PlayerMag>();
        if (playerMag != null && playerMag.currentHolder == this)
        {
            playerMag.currentHolder = null;
        }

        return true;
    }
}
