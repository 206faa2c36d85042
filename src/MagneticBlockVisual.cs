/*
 * Drives an Animator bool from a polarity that is flipped in world B, and the bool is true for N
 * after any flip. It registers with WorldStateManager in Start, takes the current world state once
 * there, and unregisters in OnDestroy. UpdateVisuals can be called again whenever the world flag
 * changes.
 */
using UnityEngine;

public class MagneticBlockVisual : MonoBehaviour
{
    [Header("初始极性 (必填)")]
    public Polarity initialPolarity;
    
    [Header("动画参数设置")]
    // Animator 里的布尔参数名
    public string animParamName = "IsN";

    private Animator _animator;

    void Awake()
    {
        // 在 Awake 时尝试获取自身的 Animator，如果找不到则返回空，防报错
        _animator = GetComponent<Animator>();
    }

    void Start()
    {
        // 游戏开始时，第一次找到 Manager 并订阅，根据当前世界状态设置初始方向
        if (WorldStateManager.Instance != null)
        {
            // If no manager instance exists at Start, the block never registers and keeps the
            // Animator's default.
            WorldStateManager.Instance.Register(this);
            UpdateVisuals(WorldStateManager.Instance.isWorldB);
        }
    }
    
    void OnDestroy()
    {
        // 对象销毁时取消订阅，防内存泄漏
        if (WorldStateManager.Instance != null)
        {
            WorldStateManager.Instance.Unregister(this);
        }
    }

    // 接收信号，实时改变动画状态（不碰逻辑数值）
    public void UpdateVisuals(bool isWorldB)
    {
        // Without an Animator there is nothing to drive, so the call is ignored.
        if (_animator == null) return;

        Polarity currentPolarity;

        if (isWorldB)
        {
            // 平行世界反转视觉判断
            currentPolarity = (initialPolarity == Polarity.N) ? Polarity.S : Polarity.N;
        }
        else
        {
            currentPolarity = initialPolarity;
        }

        // N 为 true，S 为 false
        bool isN = (currentPolarity == Polarity.N);
        
        _animator.SetBool(animParamName, isN);
    }
}
