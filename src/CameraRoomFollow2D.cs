/*
 * Moves the camera between fixed-size rooms on a grid anchored at roomOrigin, centring it on
 * whichever room contains the player. Start places the camera directly. Update compares the
 * player's room index each frame and starts an eased glide when it changes, and it ignores changes
 * while a glide is running. The camera's own Z is kept throughout.
 */
using UnityEngine;
using System.Collections;

public class CameraRoomFollow2D : MonoBehaviour
{
    public Transform player;

    public float roomWidth = 24.89f;
    public float roomHeight = 14f;
    public float moveDuration = 0.5f;

    public Vector2 roomOrigin = Vector2.zero;

    private bool isMoving = false;
    private int currentRoomXIndex;
    private int currentRoomYIndex;

    void Start()
    {
        if (player == null)
        {
            Debug.LogError("CameraRoomFollow2D: 请在 Inspector 中指定 player。");
            // Disabling the component stops Update, which reads player.position every frame.
            enabled = false;
            return;
        }

        currentRoomXIndex = GetRoomIndexFromX(player.position.x);
        currentRoomYIndex = GetRoomIndexFromY(player.position.y);
        Vector3 startRoomPos = GetRoomCenterPosition(currentRoomXIndex, currentRoomYIndex);
        
        // 确保Z轴保持摄像机原有的深度
        startRoomPos.z = transform.position.z;
        transform.position = startRoomPos;
    }

    void Update()
    {
        // Indices are updated only here, so a room change made during a glide is handled on the
        // first frame after the glide ends.
        if (isMoving) return;

        // 获取当前所在房间
        int newXIndex = GetRoomIndexFromX(player.position.x);
        int newYIndex = GetRoomIndexFromY(player.position.y);

        // 如果房间索引发生了改变，触发摄像机移动
        if (newXIndex != currentRoomXIndex || newYIndex != currentRoomYIndex)
        {
            currentRoomXIndex = newXIndex;
            currentRoomYIndex = newYIndex;
            
            Vector3 newRoomCenter = GetRoomCenterPosition(currentRoomXIndex, currentRoomYIndex);
            newRoomCenter.z = transform.position.z; // 保持摄像机自身Z轴高度不变
            StartCoroutine(MoveCamera(newRoomCenter));
        }
    }

    private int GetRoomIndexFromX(float x)
    {
        // FloorToInt puts negative offsets in negative rooms: with width 24.89, x = -1 gives index
        // -1, where truncation would give 0.
        return Mathf.FloorToInt((x - roomOrigin.x) / roomWidth);
    }

    private int GetRoomIndexFromY(float y)
    {
        return Mathf.FloorToInt((y - roomOrigin.y) / roomHeight);
    }

    private Vector3 GetRoomCenterPosition(int roomXIndex, int roomYIndex)
    {
        // For example, room index 1 with origin 0 gives 24.89 + 12.445 = 37.335.
        float centerX = roomOrigin.x + (roomXIndex * roomWidth) + (roomWidth / 2f);
        float centerY = roomOrigin.y + (roomYIndex * roomHeight) + (roomHeight / 2f);
        return new Vector3(centerX, centerY, 0f);
    }

    // 使用 Lerp 平滑移动摄像机
    IEnumerator MoveCamera(Vector3 targetPos)
    {
        isMoving = true;
        Vector3 startPos = transform.position;
        float t = 0f;

        while (t < 1f)
        {
            // Advancing by deltaTime / moveDuration makes the glide last about moveDuration
            // seconds.
            t += Time.deltaTime / moveDuration;
            // EaseOutQuad 插值，让摄像机移动更有电影感
            float easedT = 1f - Mathf.Pow(1f - Mathf.Clamp01(t), 2f); 
            // easedT = 1 − (1 − t)²; at t = 0.5 the camera has already covered 75% of the way.
            transform.position = Vector3.Lerp(startPos, targetPos, easedT);
            yield return null;
        }
        
        // Setting the target exactly removes any remainder left by the final eased frame.
        transform.position = targetPos;
        isMoving = false;
    }
}
