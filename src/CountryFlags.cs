/*
 * Holds a list of flag sprites set in the inspector and looks one up by matching a sprite's name
 * against a country code, ignoring case.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "CountryFlags", menuName = "Zendator/Create CountryFlags", order = 1)]
[Serializable]
public class CountryFlags : ScriptableObject 
{
    public Sprite[] countryFlags;

    /// <summary>
    /// Returns null for a null or empty code or when no name matches, and the first match in array
    /// order wins. For example, "DE" finds a sprite named "de".
    /// </summary>
    public Sprite GetFlagForCountryCode(string isoCountryCode)
    {
        if (string.IsNullOrEmpty(isoCountryCode))
        {
            return null;
        }

        isoCountryCode = isoCountryCode.ToLower();

        foreach (Sprite _sprite in countryFlags)
        {
            if (_sprite.name.ToLower() == isoCountryCode)
            {
                return _sprite;
            }
        }
        
        return null;
    }
}
