/*
 * Holds a raw image and its canvas, and SetTexture puts a given texture into that image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotCanvas : MonoBehaviour
{
    public RawImage ScreenshotImage;
    public Canvas Canvas;

    public void SetTexture(Texture2D texture)
    {
        ScreenshotImage.texture = texture;
    }
}
