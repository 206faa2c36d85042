/*
 * Keeps a moving flag and sets the body's gravity scale relative to the scale read in Start. The
 * gravity methods need Start to have run first, since rb is unset before it.
 */
using UnityEngine;

/// <summary>
/// 玩家移动组件。磁力移动时由 PlayerMag 锁住；磁场按开局时的重力缩放改变玩家重力。
/// </summary>
public class PlayerMove : MonoBehaviour
{
    [Header("状态")]
    // 是否正在磁力移动（此时不接受移动输入）
    public bool isMoving = false;

    private Rigidbody2D rb;
    // 开局时的重力缩放，用于恢复
    private float oriGravityScale;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        oriGravityScale = rb.gravityScale;
    }

    // 磁力移动开始/结束
    public void ChangeisMoving(bool moving)
    {
        isMoving = moving;
    }

    // 重力 = 原始重力 * 系数
    public void SetGravityFactor(float factor)
    {
        // Always scales the Start value, not the current one, so calling with factor 0.5 twice
        // still gives half.
        rb.gravityScale = oriGravityScale * factor;
    }

    // 悬空：关闭重力
    public void SuspendGravity()
    {
        rb.gravityScale = 0f;
    }

    // 恢复原始重力
    public void ResumeGravity()
    {
        rb.gravityScale = oriGravityScale;
    }
}
