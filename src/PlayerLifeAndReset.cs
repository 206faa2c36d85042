/*
 * Tracks player health and a respawn point. Damage that brings health to zero or below moves the
 * player to the last saved checkpoint, refills health and broadcasts a PlayerRespawnMessage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerLifeAndReset : MonoBehaviour
{
    // 玩家最大生命值（默认 1）
    public int maxHealth = 1;
    // 当前生命值
    private int currentHealth;
    // 检查点：保存玩家上一次的位置（传入的是Vector2，因为水平限制了移动，所以不需要z轴）
    private Vector2 checkPoint;

    private void Start()
    {
        // 开始时把当前生命值设置为最大生命值
        currentHealth = maxHealth;
    }

    // 减少生命
    // 扣除指定的伤害值，如果生命值归零则死亡
    public void TakeDamage(int damage)
    {
        // 扣除伤害
        currentHealth -= damage;

        // 如果生命值 ≤ 0，执行死亡逻辑
        if (currentHealth <= 0)
        {
            // Before any SetCheckpoint call, checkPoint is the default (0, 0), so the player is
            // placed at the origin. The Vector2 becomes a position with z 0.
            Die();
        }

    }

    // 保存当前最新的检查点位置
    public void SetCheckpoint(Vector2 newCheckpoint)
    {
        // 更新检查点
        checkPoint = newCheckpoint;
    }

    // 玩家死亡逻辑
    // 死亡后，玩家会被传送回检查点，并恢复满血
    private void Die()
    {
        // 传送玩家到检查点
        transform.position = checkPoint;

        // 重置生命值
        currentHealth = maxHealth;

        // 发送 重生 消息
        Messager.Send(new PlayerRespawnMessage());

        
    }


}
