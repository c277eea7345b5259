/*
 * Trophy item definition built on ItemDefinition. ParseAttributes fills the unlock type, team,
 * difficulty, division and parameter from the item's custom store data, looking up team and
 * division ids through TeamManager and GameProfile. GetTrophyDescription and GetHeader then put
 * those names into display text. Every catalog item made from a trophy is stackable.
 */
using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

[CreateAssetMenu(fileName = "New Trophy Definition", menuName = "Zendator/Create Trophy Definition")]
[Serializable]
public class TrophyDefinition : ItemDefinition
{
    public enum StatusCategory
    {
        All,
        Unlocked,
        Recent,
    }

    [Header("Unlock Conditions")]
    public TrophyUnlock type;
    public TrophyDifficulty difficulty;
    public DivisionDefinition division;
    public TeamDefinition team;
    public string parameter;
    public GameModeDefinition gameMode;

    [Header("Display configuration")]
    public string trophyCategoryFilter;

    /// <summary>
    /// Hidden in the inspector but still serialized.
    /// </summary>
    [HideInInspector]
    public bool autoCreated;

    /// <summary>
    /// For example, "Win with [team]" and the short name "abc" give "Win with abc", or "WIN WITH
    /// ABC" when upperCase is set. A missing team turns [team] into an empty string, and a null
    /// parameter removes [param].
    /// </summary>
    public string GetTrophyDescription(bool upperCase, bool showEditedNames = false)
    {
        string s = itemDescription;
        s = s.Replace("[team]", team != null ? team.nameShort : string.Empty);
        s = s.Replace("[param]", parameter);
        if (upperCase)
        {
            s = s.ToUpper();
        }

        // The edited short name is swapped in only where the plain short name stands between
        // spaces or at either end of the text, so a match inside a longer word is left alone.
        if (showEditedNames && team != null && !string.IsNullOrEmpty(team.nameShortEdited_) && !string.IsNullOrEmpty(team.nameShort_))
        {
            // Contains and Replace are case-sensitive, so after the upper-casing above the stored
            // short name has to match in case.
            string shortName = " " + team.nameShort_ + " ";
            string padded = " " + s + " ";
            if (padded.Contains(shortName))
            {
                string shortNameEdited = " " + team.nameShortEdited_ + " ";
                padded = padded.Replace(shortName, shortNameEdited);
                // Removing the padding restores the original ends. For example, " ABC WINS "
                // becomes " XYZ WINS " and then "XYZ WINS".
                s = padded.Substring(1, padded.Length - 2);
            }
        }

        return s;
    }

    private void ParseTeam()
    {
        if (this.itemCustomStoreData == null || !this.itemCustomStoreData.ContainsKey("Team"))
        {
            return;
        }

        string teamId = (string)this.itemCustomStoreData["Team"];

        // An id that TeamManager cannot resolve leaves the team already set in the asset.
        TeamDefinition currentTeam = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(teamId);

        if (currentTeam != null)
        {
            this.team = currentTeam;
        }
    }

    private void ParseType()
    {
        if (this.itemCustomStoreData == null || !this.itemCustomStoreData.ContainsKey("Type"))
        {
            return;
        }

        string type = (string)this.itemCustomStoreData["Type"];

        // The loop index is cast to TrophyUnlock, which gives the right value only while the enum
        // values run 0, 1, 2 in declaration order. The match is exact and case-sensitive, and with
        // no match type stays unchanged.
        string[] typeValues = Enum.GetNames(typeof(TrophyUnlock));

        for (int i = 0; i < typeValues.Length; i++)
        {
            string typeValue = typeValues[i];

            if (typeValue == type)
            {
                this.type = (TrophyUnlock)i;
                break;
            }
        }
    }

    private void ParseDifficulty()
    {
        if (this.itemCustomStoreData == null || !this.itemCustomStoreData.ContainsKey("Difficulty"))
        {
            return;
        }

        string difficulty = (string)this.itemCustomStoreData["Difficulty"];

        // Same lookup as ParseType, under the same ordering rule, for TrophyDifficulty.
        string[] difficultyValues = Enum.GetNames(typeof(TrophyDifficulty));

        for (int i = 0; i < difficultyValues.Length; i++)
        {
            string difficultyValue = difficultyValues[i];

            if (difficultyValue == difficulty)
            {
                this.difficulty = (TrophyDifficulty)i;
                break;
            }
        }
    }

    private void ParseDivision()
    {
        if (this.itemCustomStoreData == null || !this.itemCustomStoreData.ContainsKey("Division"))
        {
            return;
        }

        string divisionID = (string)this.itemCustomStoreData["Division"];

        // A division id that cannot be resolved leaves the current division unchanged.
        DivisionDefinition currentDivision = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(divisionID);

        if (currentDivision != null)
        {
            this.division = currentDivision;
        }
    }

    private void ParseParameter()
    {
        if (this.itemCustomStoreData == null || !this.itemCustomStoreData.ContainsKey("Parameter"))
        {
            return;
        }

        // Overwrites parameter whenever the key is present.
        this.parameter = (string)this.itemCustomStoreData["Parameter"];
    }

    public override void ParseAttributes()
    {
        // The base runs first. Each parser then reads itemCustomStoreData and returns quietly when
        // the data is null or lacks its key.
        base.ParseAttributes();

        this.ParseType();
        this.ParseTeam();
        this.ParseDifficulty();
        this.ParseDivision();
        this.ParseParameter();
    }

    public override CatalogItem GetCatalogItem(string catalogVersion)
    {
        CatalogItem catalogItem = base.GetCatalogItem(catalogVersion);

        // Marked stackable on top of whatever the base sets.
        catalogItem.IsStackable = true;

        return catalogItem;
    }

    /// <summary>
    /// Builds a header from the item itself.
    /// </summary>
    /// <returns>The header.</returns>
    public string GetHeader()
    {
        string name = itemName.ToUpper();

        if (team != null)
        {
            // A division-win trophy that has a division uses the season name and team short name.
            // For example, "Spring" and "abc" give "SPRING ABC".
            if (type == TrophyUnlock.WinDivision && division != null)
            {
                name = (division.seasonName + " " + team.nameShort).ToUpper();
            }
            else if (!string.IsNullOrEmpty(team.nameShortEdited_) && !string.IsNullOrEmpty(team.nameShort_))
            {
                string shortName = " " + team.nameShort_;
                // Only a short name at the very end triggers the swap, but Replace then changes
                // every occurrence that follows a space. The comparison is case-sensitive against
                // the upper-cased name.
                if (name.EndsWith(shortName))
                {
                    string shortNameEdited = " " + team.nameShortEdited_;
                    name = name.Replace(shortName, shortNameEdited);
                }
            }
        }

        return name;
    }
}
