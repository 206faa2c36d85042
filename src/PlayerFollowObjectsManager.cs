/*
 * Holds at most one carried object and eases it toward targetPos every frame. SetFollowObject
 * refuses a second object while one is held, and GetFollowObject lets callers read it back to
 * release it.
 */
using UnityEngine;

public class PlayerFollowObjectsManager : MonoBehaviour
{
    // 跟随目标点（Transform）
    public Transform targetPos;

    // 当前跟随的对象
    private GameObject followObject;

    // 跟随移动速度，值越大移动越快
    public float followSpeed = 5f;

    // 设置一个跟随对象（应用场景：拾取）
    public bool SetFollowObject(GameObject obj)
    {
        // 如果已经有对象在跟随，并且要设置的和当前的都不是空，就直接返回设置失败
        if (followObject != null && obj != null)
        {
            // A non-null object is refused only when one is already held. Passing null always
            // succeeds and clears the slot.
            return false;
        }

        // 设置成功就记录对象
        followObject = obj;
        return true;
    }

    // 获取跟随对象（应用场景：扔出）
    public GameObject GetFollowObject()
    {
        return followObject;
    }

    // 每一帧检查并移动
    private void Update()
    {
        // 没有物体就不处理
        if (followObject == null) return;

        // 调用移动方法
        Follow();
    }

    // 移动方法
    private void Follow()
    {
        // 目标点为空就不处理
        if (targetPos == null) return;

        // 用线性插值平滑移动过去
        followObject.transform.position = Vector3.Lerp(
            followObject.transform.position,      // 当前位置
            targetPos.position,  // 目标位置
            followSpeed * Time.deltaTime // 每帧移动比例
        );
    }
}
