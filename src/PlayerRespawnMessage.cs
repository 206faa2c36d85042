/*
 * An empty type used only as a key; sending one through Messager runs OnPlayerRespawn on every
 * registered item.
 */
using UnityEngine;

public class PlayerRespawnMessage
{
    // 纯粹作为信号，暂不必携带数据
}
