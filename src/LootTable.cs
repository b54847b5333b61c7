/*
 * Picks a weighted random reward from a loot asset whose items are grouped into tiers by mission
 * level. For a given mission level, each table supplies the item list of its highest tier that is
 * not above that level. The static overload merges those lists across several tables.
 * GetRandomLootItem then works on a copy of the list: it removes excluded objects and anything the
 * current campaign's global unlocks mark as locked at the player's global level, then walks the
 * remaining weights. A null result means nothing was eligible.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootTable : ScriptableObject
{			
	[System.Serializable]
	public class LootTableItem
	{
		public LootType LootItemType = LootType.WeaponSubsystem;
		public UnityEngine.Object ObjectToGive = null;
		/// <summary>
		/// Relative weight: an item's chance is its weight divided by the summed weights of the
		/// eligible items left in the same pick.
		/// </summary>
		public float ChoiceWeight = 1.0f;
	}

    [System.Serializable]
    public class LootTableMissionLevelItem
    {
        /// <summary>
        /// The tier becomes active once the mission level reaches this value, and a higher active
        /// tier replaces a lower one.
        /// </summary>
        public int LevelToUseAt = 1;
        public List<LootTableItem> LootTableItems = new List<LootTableItem>();
    }

    public enum LootType
    {
        WeaponSubsystem,
        ShieldSubsystem,
        MovementSubsystem,
        Ability
    };

    [SerializeField]
    private List<LootTableMissionLevelItem> lootTableLevelItems = null;
    public List<LootTableMissionLevelItem> LootTableLevelItems
    {
        get { return lootTableLevelItems; }
        set { lootTableLevelItems = value; }
    }

    /// <summary>
    /// Each table picks its tier on its own, which is why chosenLevel is reset for every table. An
    /// object listed in several tables stays as separate entries, so its weights add up in the
    /// final pick. A table whose lowest tier is above missionLevel adds nothing.
    /// </summary>
    public static LootTableItem GetRandomLootItemFromMultipleTables(int missionLevel, List<UnityEngine.Object> itemsToExclude, List<LootTable> lootTables)
    {
        List<LootTableItem> finalLootList = new List<LootTableItem>();

        int chosenLevel = -1;
        for(int i = 0; i < lootTables.Count; i++)
        {
            chosenLevel = -1;
            List<LootTableItem> chosenItems = null;
            for (int j = 0; j < lootTables[i].LootTableLevelItems.Count; j++)
            {
                // Example: tiers at 1, 5 and 10 with missionLevel 7 select the tier at 5. The
                // strict < keeps the first of two tiers that share a level. Because chosenLevel
                // starts at -1, a tier at -1 or lower is never selected.
                if (missionLevel >= lootTables[i].LootTableLevelItems[j].LevelToUseAt && chosenLevel < lootTables[i].LootTableLevelItems[j].LevelToUseAt)
                {
                    chosenItems = lootTables[i].LootTableLevelItems[j].LootTableItems;
                    chosenLevel = lootTables[i].LootTableLevelItems[j].LevelToUseAt;
                }
            }
            if (chosenItems != null)
            {
                finalLootList.AddRange(chosenItems);
            }
        }

        return GetRandomLootItem(finalLootList, itemsToExclude);
    }

    /// <summary>
    /// May return null if there are no valid LootTableItems in table
    /// </summary>
    public LootTableItem GetRandomLootItemFromTable(int missionLevel, List<UnityEngine.Object> itemsToExclude = null)
	{
        List<LootTableItem> lootList = null;

        int chosenLevel = -1;
        for(int i = 0; i < LootTableLevelItems.Count; i++)
        {
            // Same tier rule as the static overload, applied to this table only.
            if(missionLevel >= LootTableLevelItems[i].LevelToUseAt && chosenLevel < LootTableLevelItems[i].LevelToUseAt)
            {
                lootList = LootTableLevelItems[i].LootTableItems;
                chosenLevel = LootTableLevelItems[i].LevelToUseAt;
            }
        }

        // lootList stays null when no tier qualifies, and GetRandomLootItem then returns null.
        return GetRandomLootItem(lootList, itemsToExclude);
	}

    static LootTableItem GetRandomLootItem(List<LootTableItem> itemsToChooseFrom, List<UnityEngine.Object> itemsToExclude = null)
    {
        if(itemsToChooseFrom == null || itemsToChooseFrom.Count == 0)
        {
            return null;
        }

        // The copy keeps the RemoveAll calls below from stripping entries out of the asset's own
        // serialized list.
        itemsToChooseFrom = new List<LootTableItem>(itemsToChooseFrom);

        if(itemsToExclude != null)
        {
            itemsToChooseFrom.RemoveAll(x => itemsToExclude.Contains(x.ObjectToGive));
        }

        //check to see if we need to filter any global unlocks
        itemsToChooseFrom.RemoveAll(x =>
        {
            bool isItemLocked = false;
            // Entries without an object are not treated as locked here. They still add no weight
            // below and are never returned.
            if (x.ObjectToGive == null)
            {
                return isItemLocked;
            }
            switch (x.LootItemType)
            {
                case LootType.WeaponSubsystem:
                    isItemLocked = (CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsWeaponSubsystemLocked((WeaponSubsystemDefinition)x.ObjectToGive, IroncastPersistentData.Instance.CurrentGlobalLevel) ||
                        CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetIsEquipmentCategoryLocked(((WeaponSubsystemDefinition)x.ObjectToGive).WeaponCategoryForGlobalUnlocks, IroncastPersistentData.Instance.CurrentGlobalLevel));
                    break;

                case LootType.ShieldSubsystem:
                    isItemLocked = (CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsShieldSubsystemLocked((ShieldSubsystemDefinition)x.ObjectToGive, IroncastPersistentData.Instance.CurrentGlobalLevel) ||
                        CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetIsEquipmentCategoryLocked(((ShieldSubsystemDefinition)x.ObjectToGive).ShieldCategoryForGlobalUnlocks, IroncastPersistentData.Instance.CurrentGlobalLevel));
                    break;

                case LootType.MovementSubsystem:
                    isItemLocked = (CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsMovementSubsystemLocked((MovementSubsystemDefinition)x.ObjectToGive, IroncastPersistentData.Instance.CurrentGlobalLevel) ||
                        CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetIsEquipmentCategoryLocked(((MovementSubsystemDefinition)x.ObjectToGive).MovementCategoryForGlobalUnlocks, IroncastPersistentData.Instance.CurrentGlobalLevel));
                    break;

                case LootType.Ability:
                    isItemLocked = (CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsAbilityLocked((AbilityDefinition)x.ObjectToGive, IroncastPersistentData.Instance.CurrentGlobalLevel));
                    break;
            }
            return isItemLocked;
        });

        // Only entries with an object count toward the total, matching the skip in the walk that
        // follows.
        float totalWeight = 0.0f;
        for(int i = 0; i < itemsToChooseFrom.Count; i++)
        {
            if(itemsToChooseFrom[i].ObjectToGive != null)
            {
                totalWeight += itemsToChooseFrom[i].ChoiceWeight;
            }
        }

        // UnityEngine.Random.Range with floats can return either bound. Example: weights 1 and 3
        // give a total of 4, and a choice of 2.5 fails the first entry (1 < 2.5) and drops to 1.5,
        // so the second entry wins (3 >= 1.5).
        float choice = UnityEngine.Random.Range(0.0f, totalWeight);

        for(int i = 0; i < itemsToChooseFrom.Count; i++)
        {
            if(itemsToChooseFrom[i].ObjectToGive != null)
            {
                if(itemsToChooseFrom[i].ChoiceWeight >= choice)
                {
                    return itemsToChooseFrom[i];
                }
                else
                {
                    choice -= itemsToChooseFrom[i].ChoiceWeight;
                }
            }
        }

        // Reached when every entry was filtered out or has no object, since the total is then 0
        // and the walk returns nothing.
        return null;
    }

    void OnEnable()
    {
        // Unity calls OnEnable when the asset loads. Replacing a null list here lets
        // GetRandomLootItemFromTable read Count without a null check.
        if(LootTableLevelItems == null)
        {
            LootTableLevelItems = new List<LootTableMissionLevelItem>();
        }
    }
}
