/*
 * Sets the alpha of every assigned sprite, text and renderer while keeping their RGB color.
 */
using UnityEngine;

public class ShipAlphaChanger : MonoBehaviour
{
    public SpriteRenderer[] SpriteRenderers;
    public TextMesh[] TextMeshs;
    public TMPro.TextMeshPro[] TextMeshPros;
    public Renderer[] Renderers;

    public void SetAlpha(float alpha)
    {
        Color tempColor;
        foreach (var item in SpriteRenderers)
        {
            tempColor = item.color;
            tempColor.a = alpha;
            item.color = tempColor;
        }

        foreach (var item in TextMeshs)
        {
            tempColor = item.color;
            tempColor.a = alpha;
            item.color = tempColor;
        }

        foreach (var item in TextMeshPros)
        {
            tempColor = item.color;
            tempColor.a = alpha;
            item.color = tempColor;
        }

        foreach (var item in Renderers)
        {
            // Reading Renderer.material gives this renderer its own material instance, so other
            // objects sharing that material are not changed.
            tempColor = item.material.color;
            tempColor.a = alpha;
            item.material.color = tempColor;
        }
    }
}
