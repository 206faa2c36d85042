/*
 * Pickup that sets the player's PlayerMag attract range and repel distance to its own values,
 * refreshes the magnet colour, then destroys itself.
 */
using UnityEngine;

public class ObItemMagUp : ItemBase
{
    [Header("吸引参数")] // 为 Inspector 加标题方便调参
    public float attractRangeUp = 8f; 

    [Header("排斥参数")]
    public float repelDistanceUp = 8f;

    // 效果：强化已有的磁场能力，不生成新对象
    public override void Effect(GameObject player)
    {
        // 1. 获取玩家身上的磁场脚本
        PlayerMag magComp = player.GetComponent<PlayerMag>();
        // Plain assignment, not addition, so repeated pickups don't stack.
        magComp.attractRange = attractRangeUp; 
        magComp.repelDistance = repelDistanceUp; 

        // 改变当前的状态色
        magComp.UpdateMagnetColor();

        // 2. 销毁这个道具
        Destroy(gameObject);
    }
    public override void OnPlayerRespawn()
    {

    }
}
