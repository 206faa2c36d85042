/*
 * While active, applies effectMaterial as a full-screen post effect and gives it the player's
 * viewport position, a radius, a softness and the screen aspect ratio on every render. The effect
 * is switched by an input callback (on when performed, off when canceled) or by SetEffectActive.
 * The radius is set directly in the 0–1 range or derived from a world distance through the
 * camera's visible height. ExecuteInEditMode makes OnRenderImage run in the editor too.
 */
using UnityEngine;
using UnityEngine.InputSystem; // 如果你用的是新输入系统

[ExecuteInEditMode] // 允许在编辑模式下预览效果
public class GrayscaleEffectController : MonoBehaviour
{
    [Header("核心设置")]
    public Transform player;
    public Material effectMaterial;

    [Header("效果参数")]
    [Range(0, 1)] [SerializeField] private float radius = 0.2f;
    [Range(0, 0.5f)] public float softness = 0.1f;

    // 状态标记，控制效果是否激活
    private bool _isActive = false;

    // --- 输入事件处理 ---
    // 绑定到输入系统的 callback
    public void OnGrayscaleInput(InputAction.CallbackContext context)
    {
        // 具体实现取决于你用长按还是单击
        if (context.performed)
        {
            _isActive = true; 
        }
        if (context.canceled) 
        {
            _isActive = false;
        }
    }

    // --- 供外部调用的简单方法 ---
    public void SetEffectActive(bool active)
    {
        _isActive = active;
    }
    // 直接设置归一化的半径 (0~1)
    public void SetFocusRadius(float newRadius)
    {
        radius = Mathf.Clamp(newRadius, 0f, 1f);
    }

    // 根据世界单位(米)设置半径 (更直观)
    public void SetRadiusInWorldUnits(float totalRadiusInMeters)
    {
        Camera cam = Camera.main;
        if (cam == null) return;

        float normalizedRadius = 0f;

        // 如果是正交相机，计算很简单
        if (cam.orthographic)
        {
            float viewHeight = cam.orthographicSize * 2f;
            // For example, orthographicSize 5 gives a view height of 10 units, so 2 m becomes 0.2;
            // unlike SetFocusRadius, the result is not capped at 1.
            normalizedRadius = totalRadiusInMeters / viewHeight;
        }
        // 如果是透视相机，需要考虑投影角度 (更复杂，这里提供基础方式)
        else
        {
            // A perspective camera with no player leaves the radius at 0 − softness, which the
            // clamp below turns into 0.
            if (player != null)
            {
                float distance = Vector3.Distance(player.position, cam.transform.position);
                // Visible height at the player's distance from the vertical FOV: at 60° and 10
                // units, 2 × 10 × tan 30° ≈ 11.55.
                float viewHeight = 2f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                normalizedRadius = totalRadiusInMeters / viewHeight;
            }
        }

        // 关键：最终的 Shader 半径 = 总半径 - 柔化值
        float shaderRadius = normalizedRadius - softness;

        // 给 radius 赋值，确保不会是负数
        radius = Mathf.Max(0, shaderRadius);
    }

    // --- 渲染核心 ---
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (_isActive && effectMaterial != null && player != null)
        {
            UpdateShaderParameters();
            // 使用 Shader 进行后期处理渲染
            Graphics.Blit(source, destination, effectMaterial);
        }
        else
        {
            // 效果未激活，直接渲染原始画面
            Graphics.Blit(source, destination);
        }
    }

    void UpdateShaderParameters()
    {
        // Viewport x and y run from 0 to 1 across the screen, and z carries the distance from the
        // camera into _Center; the position is always taken from Camera.main.
        Vector3 viewportPos = Camera.main.WorldToViewportPoint(player.position);
        effectMaterial.SetVector("_Center", viewportPos);
        effectMaterial.SetFloat("_Radius", radius);
        effectMaterial.SetFloat("_Softness", softness);
        
        // 自动处理宽高比
        float aspect = (float)Screen.width / Screen.height;
        // The aspect ratio goes to the shader so it can keep the circle round on non-square
        // screens.
        effectMaterial.SetFloat("_AspectRatio", aspect);
    }
}
