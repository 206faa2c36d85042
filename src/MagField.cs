/*
 * A field zone whose effect depends on the capacity of the battery in holder and on whether the
 * player's polarity matches the field's. Update shows visualObject only while the holder has a
 * battery with capacity above 0. While the player stays inside, capacity 1 scales gravity to 0.75
 * on a match or pushes up with 30% of the body's weight otherwise. Capacity 2 suspends gravity and
 * pushes up or down with a force scaled by mass. suspendedBodies records each body whose gravity
 * the field changed, and ResumeGravity is applied only to those on exit, loss of power or respawn.
 */
using System.Collections.Generic;
using UnityEngine;
public class MagField : ItemBase
{
    [Header("组件引用")]
    public BatteryHolder holder;
    
    [Header("视觉表现")]
    public GameObject visualObject;
    
    [Header("磁场配置")]
    public Polarity polarity;
    [Header("场力系数")]
    public float superUpForce = 5f;      // 向上推力系数
    public float superDownForce = 5f;    // 向下吸力系数

    // 记录当前被悬空（关闭重力）的刚体
    private readonly HashSet<Rigidbody2D> suspendedBodies = new HashSet<Rigidbody2D>();

    void Update()
    {
        // 视觉同步逻辑  
        if (visualObject == null) return;

        bool shouldBeActive = false;

        // 只有底座存在、底座内装有电池且容量大于 0 时，才显示光柱
        if (holder != null && holder.battery != null)
        {
            Battery bat = holder.battery.GetComponent<Battery>();
            if (bat != null && bat.capacity > 0)
            {
                shouldBeActive = true;
            }
        }

        // 视觉 Toggle：防止每帧频繁调用 SetActive
        if (visualObject.activeSelf != shouldBeActive)
        {
            visualObject.SetActive(shouldBeActive);
        }
    }

    public override void Effect(GameObject player)
    {
    }

    public override void OnPlayerRespawn()
    {
        // 重生时，强行把所有悬空的物体解放回来（防玩家死在高空永久卡住）
        foreach (var body in suspendedBodies)
        {
            // Bodies destroyed since they were recorded compare equal to null and are skipped.
            if (body == null) continue;
            PlayerMove move = body.GetComponent<PlayerMove>();
            if (move != null)
            {
                move.ResumeGravity();
            }
        }
        suspendedBodies.Clear();
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;

        GameObject playerObj = other.gameObject;
        Rigidbody2D rb = playerObj.GetComponent<Rigidbody2D>();
        PlayerMove playerMove = playerObj.GetComponent<PlayerMove>();

        if (rb == null || playerMove == null) return;

        // 1. 如果底座没有电池（没有磁场），解放悬空的玩家
        if (holder == null || holder.battery == null)
        {
            if (suspendedBodies.Contains(rb))
            {
                playerMove.ResumeGravity();
                suspendedBodies.Remove(rb);
            }
            return;
        }

        // 2. 获取玩家和当前磁场状态
        PlayerMag playerMag = playerObj.GetComponent<PlayerMag>();
        if (playerMag == null) return;

        // Capacity is read on every physics step, so swapping the battery changes the force
        // without the player re-entering.
        int capacity = holder.battery.GetComponent<Battery>().capacity;
        Polarity currentPolarity = playerMag.currentPolarity;

        // 3. 容量 0：解除悬空，赋予玩家原始重力
        if (capacity <= 0)
        {
            if (suspendedBodies.Contains(rb))
            {
                playerMove.ResumeGravity();
                suspendedBodies.Remove(rb);
            }
            return;
        }
        
        // 4. 容量 1：同向弱化重力 / 排斥微飞
        if (capacity == 1)
        {
            if (polarity == currentPolarity)
            {
                // 同向：降低感受到的重力
                if (!suspendedBodies.Contains(rb))
                {
                    // Gravity is scaled only on the first matching step; switching to the opposite
                    // polarity resumes gravity and removes the body, so matching again applies
                    // 0.75 anew.
                    playerMove.SetGravityFactor(0.75f); 
                    suspendedBodies.Add(rb);
                }
            }
            else
            {
                // 反向：解除降重，产生持续微弱向上飞扬力
                if (suspendedBodies.Contains(rb))
                {
                    playerMove.ResumeGravity();
                    suspendedBodies.Remove(rb);
                }

                float floatFactor = 0.3f; // 飘浮微飞系数 (0 ~ 0.5 较合适)
                // This force points against Physics2D.gravity, lifting 30% of the body's weight. With
                // mass 1, scale 1 and default gravity, that is about 2.94 N upward.
                Vector2 neutralizeForce = -Physics2D.gravity * rb.gravityScale * rb.mass * floatFactor;
                rb.AddForce(neutralizeForce, ForceMode2D.Force);
            }
            return;
        }

        // 5. 容量 2：终极超强磁场
        if (capacity == 2)
        {
            // 只要进入 v=2 区域，立即锁死压在磁块上方的玩家重力！（容量 1 时已记录、只降了重力的玩家也锁死）
            if (!suspendedBodies.Contains(rb) || rb.gravityScale != 0f)
            {
                playerMove.SuspendGravity();
                suspendedBodies.Add(rb);
            }

            // The force is mass × coefficient, so the acceleration does not depend on mass: 5
            // units/s² with the default value, applied on every step while gravity is suspended.
            if (polarity == currentPolarity)
            {
                // 同向：产生强大向上推力（乘以质量，抵消质量差异，确保一定能飞起）
                rb.AddForce(Vector2.up * (rb.mass * superUpForce), ForceMode2D.Force);
            }
            else
            {
                // 反向：产生大幅强力下压吸附
                rb.AddForce(Vector2.down * (rb.mass * superDownForce), ForceMode2D.Force);
            }
            return;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;
        
        GameObject playerObj = other.gameObject;
        Rigidbody2D rb = playerObj.GetComponent<Rigidbody2D>();
        if (rb == null) return;
        PlayerMove playerMove = playerObj.GetComponent<PlayerMove>();
        if (playerMove == null) return;

        // 离开范围时解除封锁，恢复原始重压
        if (suspendedBodies.Contains(rb))
        {
            // Only bodies this field changed are restored, so leaving an unpowered field does not
            // touch gravity set elsewhere.
            playerMove.ResumeGravity();
            suspendedBodies.Remove(rb);
        }
    }
}
