/*
 * A static publish/subscribe hub keyed by message type. Register wraps each typed handler in a
 * delegate that takes an object and stores it with its receiver. Send calls every handler
 * registered for exactly TMessage, in registration order. Entries are only ever added to the
 * lists.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Messager : MonoBehaviour
{
    // 类型安全的事件订阅存储
    private static readonly Dictionary<Type, List<MessageReceiver>> Events = new();

    /// <summary>
    /// 订阅指定类型的消息
    /// </summary>
    public static void Register<TMessage>(object receiver, Action<TMessage> handler)
    {
        Type messageType = typeof(TMessage);
        if (!Events.ContainsKey(messageType))
        {
            // The first registration for a type creates its list; later ones append to it.
            Events[messageType] = new List<MessageReceiver>();
        }
        // 强制转换接收到的参数后传递给强类型方法
        Events[messageType].Add(new MessageReceiver(receiver, o => handler((TMessage)o)));
    }

    /// <summary>
    /// 全局广播消息至所有订阅者
    /// </summary>
    public static void Send<TMessage>(TMessage message)
    {
        Type messageType = typeof(TMessage);
        // The lookup uses the compile-time TMessage, so a message sent as a base type reaches only
        // that base type's subscribers.
        if (!Events.TryGetValue(messageType, out var receivers))
            return;

        foreach (var receiver in receivers)
        {
            receiver.Handler(message);
        }
    }

    /// <summary>
    /// 订阅节点 (Auto Implemented Property)
    /// </summary>
    private class MessageReceiver
    {
        public object Receiver { get; }
        public Action<object> Handler { get; }

        public MessageReceiver(object receiver, Action<object> handler)
        {
            Receiver = receiver;
            Handler = handler;
        }
    }
}
