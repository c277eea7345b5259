/*
 * Asset for one playable level: its scene, logo, sort order, free-ride rank lock, entry fee and
 * wind range.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelDefinition : ScriptableObject 
{
    public string levelName;
    public string sceneName;
    public Sprite logo;
    public int sortNo;
    public int lockRankFreeRide;
    public bool isFreeRideLevel;
    public int fee;
    public float windLow;
    public float windHigh;

    /// <summary>
    /// Flag set at runtime only; it is not saved with the asset.
    /// </summary>
    [NonSerialized]
    public bool disabled;
    
}
