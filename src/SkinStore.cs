/*
 * Asset listing every skin; list positions serve as skin indexes.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SkinStore", menuName = "SkinSystem/SkinStore")]
public class SkinStore : ScriptableObject
{
    public List<SkinSettings> skins;
    
}
