/*
 * Combines serialized defaults for a team player with runtime overrides, each getter preferring
 * the override and falling back to the default. Setting instanceID looks up a purchased
 * CharacterDefinition through the Items singleton, and that result then drives
 * characterDefinition, characterSizeFactor, playerName and IsPurchased. Assign and Revoke wrap
 * that setter and keep the definition's deployedInstances count in step.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerDefinition
{
    /// <summary>
    /// Runtime-only state; only the default fields below are serialized.
    /// </summary>
    [NonSerialized]
    public TeamDefinition teamDefinition;
    [NonSerialized]
    public string playerName_;
    [NonSerialized]
    public int no_;
    [NonSerialized]
    public int index;
    [NonSerialized]
    public string instanceID_;

    public int defaultNo;

    public float defaultCharacterSizeFactor;

    public CharacterDefinition defaultCharacterDefinition;
    public CharacterDefinition purchasedCharacterDefinition;


    /// <summary>
    /// A purchase overrides the default with a fixed 1.075; e.g. a default of 0.9 reads 1.075 while
    /// a purchase is present.
    /// </summary>
    public float characterSizeFactor
    {
        get
        {
            if (purchasedCharacterDefinition != null)
            {
                return 1.075f;
            }

            return defaultCharacterSizeFactor;
        }
    }

    public CharacterDefinition characterDefinition 
    {
        get
        {
            if(purchasedCharacterDefinition != null)
            {
                return purchasedCharacterDefinition;
            }

            return defaultCharacterDefinition;
        }

        // With a purchase present both fields take the value; otherwise only the default changes.
        set
        {
            if(purchasedCharacterDefinition != null)
            {
                purchasedCharacterDefinition = value;
            }

            defaultCharacterDefinition = value;
        }
    }

    public string playerName
    {
        get
        {
            // Priority: the isMyGame label, then an explicitly set name, then the purchased item's
            // name, then a label plus the team's short name, which needs teamDefinition set.
            if(MyAdvertisementManager.isMyGame)
            {
                return "球员 ";
            }

            if(!string.IsNullOrEmpty(playerName_))
            {
                return playerName_;
            }

            if(purchasedCharacterDefinition != null)
            {
                return purchasedCharacterDefinition.itemName;
            }    

            return "球员 " + teamDefinition.nameShort;
        }

        set
        {
            playerName_ = value;
        }
    }

    public int no
    {
        get
        {
            // Zero means no override, so after SetNameDefaults the number reads as defaultNo.
            if(no_ == 0)
            {
                return defaultNo;
            }

            return no_;
        }
        
        set
        {
            no_ = value;
        }
    }

    public string instanceID
    {
        get
        {
            // Null and empty both read as string.Empty, so callers never get null here.
            if(string.IsNullOrEmpty(instanceID_))
            {
                return string.Empty;
            }

            return instanceID_;
        }

        set
        {
            instanceID_ = value;
            if(!string.IsNullOrEmpty(instanceID_))
            {
                // The as-cast gives null when the found item is not a CharacterDefinition, so the
                // player stays unpurchased.
                purchasedCharacterDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByInstanceID(instanceID_, GameEngineSingleton<Items>.Instance.characterItems) as CharacterDefinition;
            }
            else
            {
                purchasedCharacterDefinition = null;
            }
        }
    }

    public bool IsPurchased()
    {
        if(purchasedCharacterDefinition != null)
        {
            return true;
        }

        return false;
    }

    public void Revoke()
    {
        if(IsPurchased())
        {
            purchasedCharacterDefinition.deployedInstances--;
            GameEngineSingleton<PlayerAccount>.Instance.ConsumeItem(purchasedCharacterDefinition.instances[0],null,
                delegate(GameEnginePlayerAccountError error)
                {
                    Debug.LogError("Failed to revoke character " + purchasedCharacterDefinition.itemName);
                });

            // Going through the setter also clears purchasedCharacterDefinition.
            instanceID = null;
        }
    }

    public void Assign(string assignInstanceID)
    {
        instanceID = assignInstanceID;

        // Counted only when the ID resolved, matching the decrement in Revoke.
        if(purchasedCharacterDefinition != null)
        {
            purchasedCharacterDefinition.deployedInstances++;
        }
    }

    public void SetNameDefaults()
    {
        playerName_ = string.Empty;
        no_ = 0;
    }
}
