/*
 * Holds one skin's index, name, two sprites and four colors, all set in the inspector, and exposes
 * them through read-only properties. Each color starts as white until it is set.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinData
{
    [SerializeField] private int index;
    [SerializeField] private string skinName;
    [SerializeField] private Sprite skinSprite;
    [SerializeField] private Sprite skinGlowSprite;
    [SerializeField] private Color shipTailColor = Color.white;
    [SerializeField] private Color shipMissileColor = Color.white;
    [SerializeField] private Color uiLightColor = Color.white;
    [SerializeField] private Color uiDarkColor = Color.white;

    public int Index { get => index; }
    public string SkinName { get => skinName; }
    public Sprite SkinSprite { get => skinSprite; }
    public Sprite SkinGlowSprite { get => skinGlowSprite; }
    public Color ShipTailColor { get => shipTailColor; }
    public Color ShipMissileColor { get => shipMissileColor; }
    public Color UILightColor { get => uiLightColor; }
    public Color UIDarkColor { get => uiDarkColor; }
}
