/*
 * Shows the skin at a given store index, putting the same sprite into both the skin and shadow
 * images.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinshotCanvas : MonoBehaviour
{
    public Image skinImage;
    public Image skinShadow;

    public void SetSkin(int skinIndex)
    {
        // skinIndex must be a valid index into the store's skins list.
        SkinData data = SkinStoreManager.Instance.SkinStore.skins[skinIndex].SkinData;
        skinImage.sprite = data.SkinSprite;
        skinShadow.sprite = data.SkinSprite;
    }
}
