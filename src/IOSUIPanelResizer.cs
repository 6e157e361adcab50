/*
 * Turns a pixel rectangle on screen into normalized anchors, so the panel stretches over that
 * area. Either axis can instead span its full parent. The area given here is the whole screen at
 * the origin, and the last applied area is kept in lastSafeArea.
 */
using UnityEngine;

public class IOSUIPanelResizer : MonoBehaviour
{
    public RectTransform panel; // The rect transform that's to be resized
    public bool ResizeWidth = true;
    public bool ResizeHeight = true;
        
    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    Rect GetSafeAreaForIOS()
    {
        float ox = 0;
        float oy = 0;
        float w = Screen.width;
        float h = Screen.height;

        return new Rect(ox, oy, w, h);
    }

    void ApplySafeArea(Rect area)
    {
        // Example: on a 1080x1920 screen, an area at (0,100) of size 1080x1720 gives anchorMin (0,
        // 0.052) and anchorMax (1, 0.948).
        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;

        if (ResizeWidth)
        {
            anchorMin.x /= Screen.width;
            anchorMax.x /= Screen.width;
        }
        else
        {
            anchorMin.x = 0f;
            anchorMax.x = 1;
        }

        if (ResizeHeight)
        {
            anchorMin.y /= Screen.height;
            anchorMax.y /= Screen.height;
        }
        else
        {
            anchorMin.y = 0f;
            anchorMax.y = 1f;
        }

        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        lastSafeArea = area;
    }
}
