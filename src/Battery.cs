/*
 * A pickup that, once taken by touch or handed over by a holder, becomes the player's follow
 * object and sets the player's magnet attract range and repel distance from its capacity. Awake
 * records its starting pose and pickup flag, and on player respawn these are restored and the
 * battery is released from the player. ReleaseFromPlayer and SetPickupEnabled are what a holder
 * calls to take the battery back and lock it in place. Effect and AttachToPlayer apply the same
 * range setup but check the player's components in a different order.
 */
using UnityEngine;

public class Battery : ItemBase
{
    /// <summary>
    /// Filled on a successful pickup; ReleaseFromPlayer treats a non-null playerMag as the sign
    /// that this battery is currently held.
    /// </summary>
    PlayerMag playerMag;
    PlayerFollowObjectsManager followObjectsManager;
    
    [Header("容量 1 时的范围")]
    public float attractRangeCap1 = 8f;
    public float repelDistanceCap1 = 8f;
    [Header("容量 2 时的范围")]
    public float attractRangeCap2 = 10f;
    public float repelDistanceCap2 = 10f;
    public int capacity = 2;
    [HideInInspector] public bool canBePickedUp = true;

    // -----以下内容实现玩家重生重置-----
    // 复位电池状态
    private Vector3 oriPosition;
    private Vector3 oriEulerAngles;
    private bool oriCanBePickedUp;

    private void Awake()
    {
        // Awake runs before any Start, so the pose placed in the scene is captured before anything
        // moves the battery.
        oriPosition = transform.position;
        oriEulerAngles = transform.eulerAngles;
        oriCanBePickedUp = canBePickedUp;
    }
    public override void Effect(GameObject player)
    {
        // 不允许被拾取
        if (!canBePickedUp) return;
        
        // 尝试设置跟随对象
        followObjectsManager = player.GetComponent<PlayerFollowObjectsManager>();
        // A false result from SetFollowObject means the player did not take this object, so the
        // magnet is left unchanged.
        if (followObjectsManager == null || !followObjectsManager.SetFollowObject(gameObject)) return;

        // 设置电磁场范围
        playerMag = player.GetComponent<PlayerMag>();
        if (playerMag == null) return;
        // Capacity 1 and 2 choose their configured ranges; 0 or any other value leaves the
        // player's range as it was, but the color is still refreshed.
        switch (capacity)
        {
            case 1:
                playerMag.attractRange = attractRangeCap1;
                playerMag.repelDistance = repelDistanceCap1;
                break;
            case 2:
                playerMag.attractRange = attractRangeCap2;
                playerMag.repelDistance = repelDistanceCap2;
                break;
            case 0:
                break;
        }
        playerMag.UpdateMagnetColor();
    }

    public void ReleaseFromPlayer()
    {
        // 重置电磁场范围
        if (playerMag == null) return;
        // The range is restored through the isReset flag on PlayerMag; the battery does not write
        // the range values itself.
        playerMag.isReset = true;
        playerMag.UpdateMagnetColor();
        // With playerMag cleared, a second call stops at the guard above and does nothing.
        playerMag = null;
        
        if (followObjectsManager != null)
        {
            followObjectsManager.SetFollowObject(null); // 更新跟随对象
            followObjectsManager = null;
        }
    }

    public void SetPickupEnabled(bool enabled)
    {
        // 同时更新 BatteryHolder 里的判定
        canBePickedUp = enabled;

        // 开关自身的碰撞体，防止重复触发拾取逻辑
        Collider2D col = GetComponent<Collider2D>();
        // Turning the collider off stops OnTriggerEnter2D from reaching Effect at all, on top of
        // the canBePickedUp check.
        if (col != null) col.enabled = enabled;
    }

    public override void OnPlayerRespawn()
    {
        // 恢复位置
        transform.position = oriPosition;
        transform.eulerAngles = oriEulerAngles;
        // 恢复碰撞体
        canBePickedUp = oriCanBePickedUp;
        Collider2D col = GetComponent<Collider2D>();
        if (col != null) col.enabled = oriCanBePickedUp;
        // 取消玩家的跟随对象
        ReleaseFromPlayer();
        // 停止运动
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        // The velocity is zeroed after teleporting so a battery that was moving does not drift off
        // its restored spot.
        if (rb != null) rb.velocity = Vector2.zero;
        
    }

    // Start is called before the first frame update
    void Start()
    {
        // base.Start registers the respawn listener; without this call OnPlayerRespawn would never
        // run.
        base.Start();
    }

    //让玩家获得这颗电池的视觉效果
    public void AttachToPlayer(GameObject player)
    {
        playerMag = player.GetComponent<PlayerMag>();
        followObjectsManager = player.GetComponent<PlayerFollowObjectsManager>();
        // Unlike Effect, this path skips the canBePickedUp check, so a holder can hand over a
        // battery whose pickup it has just re-enabled.
        if (playerMag == null || followObjectsManager == null) return;
        
        // 关键逻辑：如果玩家的 Holder 没被这颗电池归属，强制返回
        if (!followObjectsManager.SetFollowObject(gameObject)) return;

        // 设置电磁场范围
        switch (capacity)
        {
            case 1:
                playerMag.attractRange = attractRangeCap1;
                playerMag.repelDistance = repelDistanceCap1;
                break;
            case 2:
                playerMag.attractRange = attractRangeCap2;
                playerMag.repelDistance = repelDistanceCap2;
                break;
            case 0:
                break;
        }
        playerMag.UpdateMagnetColor();
    }
}
