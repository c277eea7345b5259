/*
 * Serializable data record tying a trophy category's name, description, filter string and sprite
 * to a division definition.
 */
using UnityEngine;

[System.Serializable]
public class TrophyOverviewDefinition
{
    public string categoryName;
    public string categoryDesc;
    public string categoryFilter;
    public Sprite spriteTrophy;
    public DivisionDefinition divisionDefinition;
}
