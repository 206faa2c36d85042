using UnityEngine;

/// <summary>
/// 视野高亮管理：PlayerMag 在 Inspector 里引用它，目前没有成员被调用
/// </summary>
public class VisionHighlightManager : MonoBehaviour
{
}
