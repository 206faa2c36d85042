/*
 * Swaps a SpriteRenderer's material to highlightMaterial and back to the material it had at Awake.
 */
using UnityEngine;

public class ObjectHighlighter : MonoBehaviour
{
    public Material highlightMaterial;

    private SpriteRenderer _sr;
    private Material _originalMaterial;

    void Awake()
    {
        _sr = GetComponent<SpriteRenderer>();
        // Reading .material gives this renderer its own material instance, which is the one
        // restored later.
        if (_sr != null)
        {
            // 记录原本的原生材质球
            _originalMaterial = _sr.material;
        }
    }

    /// <summary>
    /// 启用高亮描边材质
    /// </summary>
    public void EnableHighlight()
    {
        if (_sr != null && highlightMaterial != null)
        {
            _sr.material = highlightMaterial;
        }
    }

    /// <summary>
    /// 关闭高亮并换回原本的原生材质
    /// </summary>
    public void DisableHighlight()
    {
        if (_sr != null)
        {
            // The Awake material is restored even if highlighting was never enabled.
            _sr.material = _originalMaterial;
        }
    }
}
