using UnityEngine;

/// <summary>
/// Empty marker type; Messager routes by the type alone, so no data is needed.
/// </summary>
public class PlayerRespawnMessage
{
    // 纯粹作为信号过载，暂不必加携带数据
}
