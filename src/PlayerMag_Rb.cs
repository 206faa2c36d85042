/*
 * A physics-driven variant of the magnet controller. In Update, a left click on an
 * opposite-polarity cube within range pushes the Rigidbody2D toward the click point with a single
 * force. A right click toggles polarity and recolors the sprite. isMoving, shared with PlayerMove,
 * blocks further clicks until any collision clears it. The same collision callbacks fill the
 * touching sets, though the click handling here only attracts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerMag_Rb : MonoBehaviour
{
    [Header("SCube / NCube 层")]
    // sCube 图层
    public LayerMask sCubeLayer;
    // nCube 图层
    public LayerMask nCubeLayer;

    [Header("地面 / 墙 层")]
    // 地面和墙的图层，用来检测有没有被挡住
    public LayerMask groundLayer;

    [Header("吸引参数")]
    // 吸引范围
    public float attractRange = 5f;
    // 吸引速度
    public float attractSpeed = 15f;

    [Header("排斥参数")]
    // 排斥距离
    public float repelDistance = 5f;
    // 排斥速度
    public float repelSpeed = 15f;
    // 排斥碰撞偏移（留一点空隙）
    public float repelCollisionOffset = 0.05f;

    [Header("停靠安全距离")]
    // 吸住方块后，和方块中间留一点空格
    public float stopOffset = 0.1f;

    // 玩家半径，用来判断会不会撞到物体
    private float playerRadius = 0.4f;

    //玩家的宽和高，会自动读取玩家身上的组件
    private float playerHalfWidth = 0.5f;
    private float playerHalfHeight = 0.5f;

    [Header("状态")]
    // 是不是正在移动
    public bool isMoving = false;
    // 玩家碰撞体组件，用于矩形检测玩家尺寸
    private BoxCollider2D playerCol;

    // 玩家当前极性
    public Polarity currentPolarity = Polarity.N;
    // N 极颜色
    public Color colorN = Color.red;
    // S 极颜色
    public Color colorS = Color.blue;

    [Header("磁力颜色显示")]
    // 磁力 UI，只改颜色
    public SpriteRenderer spriteRenderer;

    private Rigidbody2D rb;
    private Tween attractTween;
    private Tween repelTween;

    // 记录当前碰到的 SCube（Trigger）
    private readonly HashSet<Collider2D> touchingSCubes = new HashSet<Collider2D>();
    // 记录当前碰到的 NCube（Trigger）
    private readonly HashSet<Collider2D> touchingNCubes = new HashSet<Collider2D>();

    // 角色动作
    private PlayerMove playerMove;

    /// <summary>
    /// Caches rb, playerCol and playerMove. It then derives the player's half-size and radius from
    /// a box collider or, failing that, a circle collider.
    /// </summary>
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // 获取碰撞体
        playerCol = GetComponent<BoxCollider2D>();

        playerMove = GetComponent<PlayerMove>();

        // ===== 获取玩家碰撞体大小（自动读取，精准）=====
        if (playerCol != null)
        {
            playerHalfWidth = playerCol.size.x * 0.5f;
            playerHalfHeight = playerCol.size.y * 0.5f;
            playerRadius = Mathf.Max(playerHalfWidth, playerHalfHeight); // 兼容原有逻辑
        }
        else
        {
            // 如果是圆形碰撞体，兼容
            CircleCollider2D circleCol = GetComponent<CircleCollider2D>();
            if (circleCol != null)
            {
                playerRadius = circleCol.radius;
                playerHalfWidth = playerRadius;
                playerHalfHeight = playerRadius;
            }
        }

        if (spriteRenderer == null)
            spriteRenderer = GetComponent<SpriteRenderer>();

        UpdateMagnetColor();
    }

    /// <summary>
    /// Reads the legacy Input mouse buttons directly. A left click is accepted only while not
    /// moving; a right click toggles polarity at any time.
    /// </summary>
    private void Update()
    {
        // 左键
        if (!isMoving && Input.GetMouseButtonDown(0))
        {
            
            HandleLeftClick();
        }

        // 右键
        if (Input.GetMouseButtonDown(1))
        {
            TogglePolarity();
        }


    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Collider2D other = collision.collider;

        // 撞到任何物体，磁力移动结束，左键可以再次吸引
        isMoving = false;
        // Any collision at all, not only with a cube, ends the move and re-enables clicks.
        playerMove.ChangeisMoving(isMoving);

        int otherLayer = other.gameObject.layer;

        // 如果碰到的是有磁性平台
        if (((1 << otherLayer) & sCubeLayer) != 0)
        {
            // Uses the same layer-bit test as the exit handler, so each set holds only colliders
            // currently in contact.
            touchingSCubes.Add(other);
            
        }

        // 如果碰到的是有磁性平台
        if (((1 << otherLayer) & nCubeLayer) != 0)
        {
            touchingNCubes.Add(other);
           
        }

    }

    // 已弃用
    private void OnCollisionStay2D(Collision2D collision)
    {

    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        Collider2D other = collision.collider;

        int otherLayer = other.gameObject.layer;

        // 如果碰到的是有磁性平台
        if (((1 << otherLayer) & sCubeLayer) != 0)
        {
            touchingSCubes.Remove(other);
        }

        // 如果碰到的是有磁性平台
        if (((1 << otherLayer) & nCubeLayer) != 0)
        {
            touchingNCubes.Remove(other);
        }
    }

    // 切换玩家的极性
    private void TogglePolarity()
    {
        // Unlike the tween variant, this only recolors and sends no world-state change.
        currentPolarity = currentPolarity == Polarity.N ? Polarity.S : Polarity.N;
        UpdateMagnetColor();
    }

    // 更新绘制模式
    public void UpdateMagnetColor()
    {
        // Here the color does follow polarity: colorN for N, colorS for S.
        if (spriteRenderer == null) return;

        // 设置颜色
        spriteRenderer.color = currentPolarity == Polarity.N ? colorN : colorS;
    }

    // 处理鼠标左键点击
    private void HandleLeftClick()
    {
        // 转换鼠标点击的位置
        Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint keeps the camera depth in z. Zeroing it places the point on the play
        // plane.
        mouseWorldPos.z = 0;

        // 点击点的方块
        Collider2D clickedCube = Physics2D.OverlapPoint(mouseWorldPos);

        if (clickedCube == null)
            return;

        int hitLayer = clickedCube.gameObject.layer;

        // 是否可被吸、推
        bool isSCube = ((1 << hitLayer) & sCubeLayer) != 0; // 是否是有磁性的正极
        bool isNCube = ((1 << hitLayer) & nCubeLayer) != 0; // 是否是有磁性的负极

        // 模式分发
        if (currentPolarity == Polarity.N)
        {
            // N模式
            if (isSCube && InAttractRange(clickedCube))
            {
                // Only the opposite layer is handled in each mode, so clicking a same-layer cube
                // does nothing.
                DoAttract(mouseWorldPos, clickedCube);
            }
        }
        else
        {
            // S模式
            if (isNCube && InAttractRange(clickedCube))
            {
                DoAttract(mouseWorldPos, clickedCube);
            }
        }
    }

    // 检测是否处于吸引范围
    private bool InAttractRange(Collider2D cube)
    {
        // Measures from the body to the cube's bounds centre. A distance equal to attractRange
        // still counts as in range.
        Vector2 playerPos = rb.position;
        Vector2 cubePos = cube.bounds.center;
        return Vector2.Distance(playerPos, cubePos) <= attractRange;
    }


    // 吸引
    private void DoAttract(Vector2 mouseWorldPos, Collider2D clickedCol)
    {
        // isMoving stays true until OnCollisionEnter2D clears it, so a push that hits nothing
        // keeps clicks locked.
        isMoving = true;
        playerMove.ChangeisMoving(isMoving);
        Vector2 playerPos = transform.position;
        // The offset is not normalized, so the force grows with click distance. A click 3 units
        // away with attractSpeed 15 gives a force of 45, applied once in the default Force mode.
        Vector2 dirToTarget = mouseWorldPos - playerPos;
        rb.AddForce(dirToTarget * attractSpeed);
    }

}
