/*
 * Lets the player move by magnetism: a mouse action pulls the player toward an in-range cube on
 * the opposite polarity layer, or pushes it off a same-layer cube it is touching, and a separate
 * action toggles polarity and the world state. Moves run as DOTween tweens that write rb.position
 * while the Rigidbody2D is kinematic. isMoving and PlayerMove.ChangeisMoving lock input until the
 * tween ends, is blocked, or a respawn message cancels it. Collision callbacks maintain the
 * touching sets the push relies on, and ability flags choose the animator mask bools.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMag : MonoBehaviour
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
    /// <summary>
    /// Snapshot of the inspector range taken in Start. Update copies it back into attractRange when
    /// isReset is raised.
    /// </summary>
    private float oriAttractRange;
    private float oriRepelDistance;

    //玩家的宽和高，会自动读取玩家身上的组件
    private float playerHalfWidth = 0.5f;
    private float playerHalfHeight = 0.5f;

    [Header("状态")]
    // 是不是正在移动
    public bool isMoving = false;
    // 玩家碰撞体组件，用于矩形检测玩家尺寸
    private BoxCollider2D playerCol;

    // 玩家当前极性
    public Polarity currentPolarity;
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
    /// <summary>
    /// One-shot request: set it true from outside, and the next Update restores both ranges,
    /// refreshes the vision radius and clears the flag.
    /// </summary>
    public bool isReset;
    public bool haveBattery;

    [Header("排斥(可移动)")]
    public float repelImpulse = 8f;
    public float repelLockTime = 0.08f;

    public float repelLockUntil = 0f;   // 冷却结束时间

    // 角色动作
    private PlayerMove playerMove;

    [Header("能力锁")]
    public bool canSwitchWorld = false; // 是否解锁切换世界
    public bool canSlow = false;        // 是否解锁慢动作

    [Header("组件引用")]
    public GrayscaleEffectController grayscaleController;
    public VisionHighlightManager highlightManager;

    /// <summary>
    /// Caches rb, playerCol and playerMove, which the move methods later dereference without null
    /// checks.
    /// </summary>
    private void Start()
    {
        // 1. 记录初始吸引/排斥范围（用于重置）
        oriAttractRange = attractRange;
        oriRepelDistance = repelDistance;

        // 2. 获取刚体组件（物理移动核心）
        rb = GetComponent<Rigidbody2D>();

        // 获取动画组件（用于更换贴图）
        _animator = GetComponent<Animator>();

        // 3. 获取碰撞体组件（用于矩形碰撞检测）
        playerCol = GetComponent<BoxCollider2D>();

        // 4. 缓存玩家移动脚本（控制停止/启动移动）
        playerMove = GetComponent<PlayerMove>();

        // ===== 获取玩家碰撞体大小（自动读取，精准）=====
        // The radius is the larger half-extent. A size of (1, 2) gives halfWidth 0.5, halfHeight 1
        // and radius 1. With neither collider, the defaults 0.4 and 0.5 stay.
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
            // Reached only when there is no BoxCollider2D. A circle's radius is then used for the
            // radius and both half-sizes.
            if (circleCol != null)
            {
                playerRadius = circleCol.radius;
                playerHalfWidth = playerRadius;
                playerHalfHeight = playerRadius;
            }
        }

        // 5. 获取极性背景显示组件
        if (spriteRenderer == null)
            spriteRenderer = GetComponent<SpriteRenderer>();

        // 6. 初始化玩家颜色显示
        UpdateMagnetColor();

        // 7. 初始化遮罩动画（角色贴图切换）
        UpdateMaskAnimations();

        // 注册玩家重生消息监听
        Messager.Register<PlayerRespawnMessage>(this, _ => OnPlayerRespawn());

        // 玩家出生立刻通知世界开始运行
        if (WorldStateManager.Instance != null)
        {
            // Polarity S maps to true, so the world is told its starting state once the player
            // spawns, in the same form TogglePolarity sends later.
            bool isSWorld = (currentPolarity == Polarity.S);
            WorldStateManager.Instance.OnWorldStateChanged(isSWorld);
        }
    }

    private void Update()
    {
        // Polled each frame rather than handled by a callback, so a reset requested by another
        // component takes effect on the following Update.
        if (isReset)
        {
            // 吸引范围重置
            attractRange = oriAttractRange;
            // 排斥距离重置
            repelDistance = oriRepelDistance;
            // 更新颜色
            UpdateMagnetColor();
            isReset = false;
        }
    
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Collider2D other = collision.collider;

        // The layer index becomes a single bit to test against each mask. Layer 8 gives 1 << 8 =
        // 256, which matches only if the mask has bit 8 set. A layer in both masks is added to
        // both sets.
        int otherLayer = other.gameObject.layer;

        // 如果碰到的是有磁性平台
        if (((1 << otherLayer) & sCubeLayer) != 0)
        {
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

    /// <summary>
    /// Mirrors OnCollisionEnter2D so each set holds only colliders currently in contact.
    /// HandleLeftClick reads them to allow a push only off a cube being touched.
    /// </summary>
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
        // Flips between the two values, then refreshes color, mask bools and the world state in
        // that order.
        currentPolarity = currentPolarity == Polarity.N ? Polarity.S : Polarity.N;
        UpdateMagnetColor();

        // 切换遮罩动画
        UpdateMaskAnimations();
        // 告诉世界要切换世界了
        if (WorldStateManager.Instance != null)
        {
            // 如果当前极性是 S，那么传入 true，否则 false
            bool isSWorld = (currentPolarity == Polarity.S);
            WorldStateManager.Instance.OnWorldStateChanged(isSWorld);
        }
    }

    // 更新绘制模式
    public void UpdateMagnetColor()
    {
        // Without a renderer this also returns before the vision range is updated.
        if (spriteRenderer == null) return;

        // 设置颜色
        spriteRenderer.color = Color.white;
        // The color is set to white whatever the polarity. The grayscale radius sits half a unit
        // inside attractRange, so the default 5 gives 4.5.
        UpdateVisionRange(attractRange - 0.5f);

    }
    // 视野范围
    public void UpdateVisionRange(float rangeInMeters)
    {
        if (grayscaleController != null)
        {
            grayscaleController.SetRadiusInWorldUnits(rangeInMeters);
        }
    }

    // 处理对应的input
    #region InputEvent
    // 处理鼠标左键点击
    private void HandleLeftClick()
    {
        // 转换鼠标点击的位置
        Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint keeps the camera's depth in z. Zeroing it puts the point on the 2D
        // play plane.
        mouseWorldPos.z = 0;

        // 点击点的方块
        Collider2D clickedCube = Physics2D.OverlapPoint(mouseWorldPos);

        // Clicking empty space does nothing. When several colliders overlap the point, only the
        // one Physics2D returns is considered.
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
                // In N mode an S cube in range is pulled toward. An N cube is pushed off only if
                // it is in touchingNCubes. S mode below is the mirror image.
                DoAttract(mouseWorldPos, clickedCube);
            }
            else if (isNCube && touchingNCubes.Contains(clickedCube))
            {
                DoRepel(clickedCube);
            }
        }
        else
        {
            // S模式
            if (isNCube && InAttractRange(clickedCube))
            {
                DoAttract(mouseWorldPos, clickedCube);
            }
            else if (isSCube && touchingSCubes.Contains(clickedCube))
            {
                DoRepel(clickedCube);
            }
        }
    }

    // 检测是否处于吸引范围
    private bool InAttractRange(Collider2D cube)
    {
        // Measures from the body to the bounds centre, so the cube's size is not subtracted. A
        // player at (0, 0) and a cube centre at (3, 4) give 5, which passes with the default range
        // 5.
        Vector2 playerPos = rb.position;
        Vector2 cubePos = cube.bounds.center;
        return Vector2.Distance(playerPos, cubePos) <= attractRange;
    }
    #endregion


    // 吸引
    private void DoAttract(Vector2 clickPoint, Collider2D clickedTarget)
    {
        print("DoAttract");
        // 杀死之前的动画防止冲突
        attractTween?.Kill();
        // Both tweens are killed so a new move never races an older one for rb.position.
        repelTween?.Kill();

        // 进入运动状态，Input被禁用
        isMoving = true;
        // Locks input first. Every early exit below undoes this by restoring isKinematic, isMoving
        // and PlayerMove together.
        playerMove.ChangeisMoving(isMoving);

        // Rigidbody就暂停，防止鬼畜现象
        rb.velocity = Vector2.zero;
        // While the body is kinematic, gravity and collisions stop moving it, so only the tween's
        // position writes move the player.
        rb.isKinematic = true;

        // 记录起始位置和目标方向
        Vector2 fromPos = rb.position;
        // Aims at the target's transform position, which can differ from the bounds centre used
        // for the range test.
        Vector2 toTarget = (Vector2)clickedTarget.transform.position - fromPos;
        // A squared length under 0.0001 means the player is within 0.01 units of the target's
        // pivot, too close to give a direction.
        Vector2 dir = toTarget.sqrMagnitude > 0.0001f ? toTarget.normalized : Vector2.zero;

        // 如果方向无效，直接结束
        if (dir == Vector2.zero)
        {
            rb.isKinematic = false;
            isMoving = false;
            playerMove.ChangeisMoving(isMoving);
            return;
        }

        float maxDist = attractRange;
        // Any ground or cube collider counts as an obstacle, including the clicked cube itself.
        int obstacleMask = groundLayer | sCubeLayer | nCubeLayer;

        Vector2 playerSize = playerCol.size;
        // The box cast uses the player's full collider size and Z rotation, so it sweeps the shape
        // the player occupies.
        float angle = playerCol.transform.eulerAngles.z; // 获取玩家当前角度

        // 检查沿途是否有其他障碍物
        RaycastHit2D hit = Physics2D.BoxCast(fromPos, playerSize, angle, dir, maxDist, obstacleMask);
        // 被挡住了
        if (hit.collider == null || hit.collider != clickedTarget)
        {
            // The sweep must reach the clicked collider first within attractRange. A nearer
            // obstacle, or nothing hit, cancels the pull with no motion.
            rb.isKinematic = false;
            isMoving = false;
            playerMove.ChangeisMoving(isMoving);
            return;
        }

        // 命中目标
        Collider2D targetCol = hit.collider;
        // 命中的点
        Vector2 hitPoint = hit.point;

        // 玩家要停的位置 = 命中点 - 方向 * (玩家半径 + 安全距离)
        float stopDistance = playerRadius + stopOffset;
        // The player centre stops short of the contact point by radius plus gap. Hit point (5, 0),
        // direction (1, 0), radius 0.5 and stopOffset 0.1 give (4.4, 0). From the origin that is
        // reached in 4.4 / 15 ≈ 0.29 s at the default speed.
        Vector2 finalPos = hitPoint - dir * stopDistance;

        // 计算时间，距离/速度
        float dist = Vector2.Distance(fromPos, finalPos);
        // The player is already resting against the target, so no tween is started.
        if (dist < 0.01f)
        {
            rb.isKinematic = false;
            isMoving = false;
            playerMove.ChangeisMoving(isMoving);
            return;
        }


        // 根据距离计算移动时间
        float time = dist / attractSpeed;

        // 开始移动
        attractTween = DOTween.To(

            // 获取每帧的刚体世界坐标
            () => rb.position,
            // 每帧真实设置刚体世界坐标
            pos => rb.position = pos,
            finalPos,
            time
        )
            .SetEase(Ease.InQuad)
            // 实时检查
            .OnUpdate(() =>
            {
                // 移动过程中检查是否被阻挡（防穿透）
                Collider2D blocker = Physics2D.OverlapCircle(rb.position, playerRadius, obstacleMask);
                // 碰到的物体不为空，且碰到的物体不为初始配置时的物体(会导致误碰)
                
                if (blocker != null && blocker != clickedTarget && blocker != targetCol)
                {
                    // Each frame a circle of playerRadius is tested, and any obstacle other than
                    // the target ends the pull where the player stands. Killing the tween here
                    // means OnComplete does not run.
                    attractTween.Kill();
                    OnAttractBlocked(blocker);
                    rb.isKinematic = false;
                    isMoving = false;
                    playerMove.ChangeisMoving(isMoving);
                }
            })
            .OnComplete(() =>
            {
                // Returns early if isMoving was already cleared by the time the tween completes.
                if (!isMoving) return;
                // A circle at 90 percent of the radius checks whether the player ended touching
                // the target. Success is reported only for that collider.
                Collider2D overlap = Physics2D.OverlapCircle(rb.position, playerRadius * 0.9f, obstacleMask);
                if (overlap != null)
                {
                    if (overlap == clickedTarget || overlap == targetCol)
                    {
                        OnAttractSuccess(overlap);
                    }
                }
                // 解除刚体和输入阻塞
                rb.isKinematic = false;
                isMoving = false;
                playerMove.ChangeisMoving(isMoving);
            });
    }

    private void DoRepel(Collider2D sourceCube)
    {
        print("DoRepel");
        // 杀死之前的动画防止冲突
        attractTween?.Kill();
        repelTween?.Kill();

        // 进入运动状态，Input被禁用
        isMoving = true;
        playerMove.ChangeisMoving(isMoving);

        // Rigidbody暂停
        rb.velocity = Vector2.zero;
        rb.isKinematic = true;  // 确保物理引擎不抢夺控制权

        // 记录起始位置和推动方向
        Vector2 fromPos = rb.position;
        // Uses the bounds centre, so the push direction depends on where the cube's middle lies
        // relative to the player.
        Vector2 dirToCube = (Vector2)sourceCube.bounds.center - fromPos;
        // 取主轴方向
        Vector2 pushDir;
        // Snaps to the dominant axis. An offset of (0.3, -1.2) has the larger y, so pushDir is
        // down and the player moves up. Equal components choose the vertical axis.
        if (Mathf.Abs(dirToCube.x) > Mathf.Abs(dirToCube.y))
            pushDir = dirToCube.x > 0 ? Vector2.right : Vector2.left;
        else
            pushDir = dirToCube.y > 0 ? Vector2.up : Vector2.down;

        // 计算推送方向（这里设定向N极反方向推送)
        Vector2 moveDir = -pushDir;

        // 检查沿途是否有其他障碍物
        float maxDist = repelDistance;
        // 可阻挡层
        int obstacleMask = groundLayer | sCubeLayer | nCubeLayer;
        // The ray starts at the player centre, so playerRadius is added to look as far as the
        // player's leading edge will travel.
        RaycastHit2D hit = Physics2D.Raycast(fromPos, moveDir, maxDist + playerRadius, obstacleMask);

        // 最终移动距离
        float finalMoveDist = maxDist;
        // 执行物体移动碰撞补偿
        float collisionCompensation = playerRadius + repelCollisionOffset;

        // 如果前方有障碍物
        if (hit.collider != null)
        {
            // 以被阻挡的物体中心为参考点，计算当前点物体想要移动的距离与被阻挡物体之间长度（补上对方方块的大小）
            float allowedDist = hit.distance - collisionCompensation;

            // 如果玩家已经太靠近障碍物（贴脸），则不移动
            if (allowedDist <= 0)
            {
                // The obstacle is within radius plus offset of the centre, so there is no room to
                // move.
                finalMoveDist = 0;
            }
            else
            {
                // 否则，只能移动到障碍物前
                finalMoveDist = Mathf.Min(maxDist, allowedDist);
            }
        }

        // For example, hit.distance 2 with radius 0.5 and offset 0.05 leaves 1.45, the smaller of
        // that and repelDistance 5. A distance of 0.01 or less cancels the push and hands physics
        // and input back.
        if (finalMoveDist <= 0.01f)
        {
            rb.isKinematic = false;
            isMoving = false;
            playerMove.ChangeisMoving(isMoving);

            return;
        }
        // 目标偏移
        Vector2 repelFinalPos = fromPos + moveDir * finalMoveDist;
        // 运行时间
        float time = finalMoveDist / repelSpeed;
        // 开始移动
        repelTween = DOTween.To(
            () => rb.position,
            pos => rb.position = pos,
            repelFinalPos,
            time
        )
        .SetEase(Ease.OutQuad)
        // 实时检查
        .OnUpdate(() =>
        {
            // 移动过程中检查是否被阻挡（防穿透）
            Collider2D blocker = Physics2D.OverlapCircle(rb.position, playerRadius, obstacleMask);
            // 碰到的物体不为空，且碰到的物体不为初始配置时的物体(会导致误碰)
            
            if (blocker != null && blocker != sourceCube)
            {
                // The source cube is ignored because the player starts against it. Any other
                // overlap stops the push early and skips OnComplete.
                repelTween.Kill();
                OnRepelBlocked(blocker);
                rb.isKinematic = false;
                isMoving = false;
                playerMove.ChangeisMoving(isMoving);
            }
        })
        .OnComplete(() =>
        {
            if (!isMoving) return; // 如果被打断了就不执行
            // Reached only when the full distance was travelled.
            OnRepelSuccess(sourceCube);

            // 解除刚体和输入阻塞
            rb.isKinematic = false;
            isMoving = false;
            playerMove.ChangeisMoving(isMoving);
        });
        


    }

    // 成功：吸引
    private void OnAttractSuccess(Collider2D target)
    {

    }

    // 吸引被阻挡
    private void OnAttractBlocked(Collider2D blocker)
    {
    }

    // 排斥碰撞阻挡
    private void OnRepelBlocked(Collider2D blocker)
    {
    }

    // 成功：排斥
    private void OnRepelSuccess(Collider2D fromCube)
    {
    }

    /// <summary>
    /// Acts only on the performed phase, so a press fires once rather than also on started and
    /// canceled.
    /// </summary>
    public void Drop(InputAction.CallbackContext context)
    {
        if (!context.performed)
        {
            return;
        }

        // 如果已经有物体，再按则取消跟随，丢弃物体
        GameObject obj = GetComponent<PlayerFollowObjectsManager>().GetFollowObject();
        if (obj == null)
        {
            return;
        }

        // Only a carried Battery is released; any other followed object stays.
        Battery battery = obj.GetComponent<Battery>();
        if (battery == null)
        {
            return;
        }

        // Pickup is re-enabled after release so the same battery can be taken again.
        battery.ReleaseFromPlayer();
        // 重新允许拾取
        battery.SetPickupEnabled(true);
    }

    public void OnMagAction(InputAction.CallbackContext context)
    {
        // Clicks during an attract or push are dropped rather than queued.
        if (!context.performed || isMoving) return;
        HandleLeftClick();
    }

    public void OnSwitchPolarity(InputAction.CallbackContext context)
    {
        if (!context.performed) return;

        // 检查解锁状态
        if (!canSwitchWorld) return;

        // Ignored until UnlockSwitchAbility has set canSwitchWorld.
        TogglePolarity();
    }


    /// <summary>
    /// 解锁慢动作区域
    /// </summary>
    public void UnlockSlowAbility()
    {
        canSlow = true;
        // Refreshes the mask bools so a newly unlocked ability shows at once.
        UpdateMaskAnimations();
    }

    /// <summary>
    /// 解锁区域切换地图
    /// </summary>
    public void UnlockSwitchAbility()
    {
        canSwitchWorld = true;
        UpdateMaskAnimations();
        Debug.Log("World Switch Ability Unlocked!");
    }


    // 添加交互的接口
    /// 处理交互输入
    public void OnInteract(InputAction.CallbackContext context)
    {
        if (!context.performed) return;

        // 如果手里有东西了，不允许再取
        PlayerFollowObjectsManager followManager = GetComponent<PlayerFollowObjectsManager>();
        // Holding any object blocks taking another battery.
        if (followManager != null && followManager.GetFollowObject() != null)
        {
            return;
        }

        // 如果有 BatteryHolder，才允许交互
        if (currentHolder != null)
        {
            // currentHolder is a public field that nothing in this class assigns. Without one,
            // interaction does nothing.
            currentHolder.TryGiveBatteryToPlayer(gameObject);
        }
    }

    /// <summary>
    /// 处理复合面具逻辑：
    /// 0. 初始
    /// 1. 单慢动作 -> 显示 Mask2
    /// 3. 复合能力 -> 根据极性切换
    /// </summary>
    /// 更新玩家贴图动画依赖的Bool值
    private void UpdateMaskAnimations()
    {
        // No ability clears both bools, and slow alone sets IsMask02. With both abilities, S sets
        // IsMask01 and N sets IsMask02. Switch without slow matches no branch and leaves the bools
        // as they were.
        if (_animator == null) return;

        // 00 无能力：默认贴图
        if (!canSwitchWorld && !canSlow)
        {
            _animator.SetBool("IsMask01", false);
            _animator.SetBool("IsMask02", false);
        }
        // 01 仅慢动作：Mask 02，Bool Mask 02为true
        else if (canSlow && !canSwitchWorld)
        {
            _animator.SetBool("IsMask01", false);
            _animator.SetBool("IsMask02", true);
        }
        // 11 双能力：由极性控制：Mask 01，Bool Mask 01为true
        else if (canSlow && canSwitchWorld)
        {
            if (currentPolarity == Polarity.S)
            {
                _animator.SetBool("IsMask01", true);
                _animator.SetBool("IsMask02", false);
            }
            else
            {
                _animator.SetBool("IsMask01", false);
                _animator.SetBool("IsMask02", true);
            }
        }
    }

    /// <summary>
    /// Cached in Start. UpdateMaskAnimations does nothing while it is null.
    /// </summary>
    private Animator _animator;     // 用于更换贴图时
    public BatteryHolder currentHolder;

    // 当玩家死亡重生时收听该消息
    private void OnPlayerRespawn()
    {
        // 播放死亡音效
        if (deathSound != null)
        {
            AudioSource.PlayClipAtPoint(deathSound, transform.position);
        }

        // Cancels any move in progress so the respawned player is not dragged back by an old
        // tween.
        attractTween?.Kill();
        repelTween?.Kill();

        isMoving = false;
        // Physics and input are restored even if no move was active.
        rb.isKinematic = false;

        var move = GetComponent<PlayerMove>();
        // 恢复输入
        if (move)
        {
            // Unlike Start, this looks PlayerMove up again and tolerates its absence.
            move.ChangeisMoving(false);
        }

        var followManager = GetComponent<PlayerFollowObjectsManager>();
        if (followManager != null)
        {
            GameObject followed = followManager.GetFollowObject();
            if (followed != null)
            {
                Battery battery = followed.GetComponent<Battery>();
                if(battery != null){
                   // A carried battery is let go at death. Other followed objects stay with the
                   // player.
                   battery.ReleaseFromPlayer();  // 清除物体的跟随状态
                }

            }
        }
    }



    // 音效
    public AudioClip switchSound;
    /// <summary>
    /// Played at the player's position when a respawn message arrives.
    /// </summary>
    public AudioClip deathSound;
}
