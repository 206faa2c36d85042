/*
 * Base class for trigger items: contact with an object tagged Player calls Effect, and Start
 * subscribes the item to PlayerRespawnMessage. Subclasses that declare their own Start must call
 * base.Start.
 */
using UnityEngine;

/// <summary>
/// 物品父类
/// </summary>
public abstract class ItemBase : MonoBehaviour
{
    // 抽象方法，所有子类必须实现
    public abstract void Effect(GameObject player);
    public abstract void OnPlayerRespawn();
    
    protected void Start()
    {
        // 自动全局注册重生监听
        Messager.Register<PlayerRespawnMessage>(this, _ => OnPlayerRespawn());
    }
    
    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Effect(collision.gameObject);
        }
    }
}
