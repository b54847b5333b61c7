using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Object for holding the list of progression unlocks, subsytems for now, but also used to store new mechs. The list
/// index will correspond to the global level where the unlock will occur
/// </summary>
public class GlobalUnlocks : ScriptableObject
{
    /// <summary>
    /// This debug feature lets the player have all the unlocks available at the start of the game
    /// </summary>
    public static bool Debug_AllGlobalUnlocksUnlocked = false;

    /// <summary>
    /// Entry i holds the unlock reached at global level i + 2, so entry 0 is level 2 and level 1
    /// has no entry. For example, a player at level 3 has already earned entries 0 and 1.
    /// </summary>
    [SerializeField]
    private List<UnlockItem> globalUnlockItems;

    /// <summary>
    /// Check to see if the weapon subsystem is locked based on the current global level
    /// </summary>
    /// <param name="weaponToCheck"></param>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public bool IsWeaponSubsystemLocked(WeaponSubsystemDefinition weaponToCheck, int currentGlobalLevel)
    {
        // Debug override so that all global unlocks are set from the start
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            // The debug flag is tested before the level check, so with the flag set even a level
            // below 1 returns unlocked instead of throwing.
            return false;
        }

        bool returnValue = false;

        // Levels start at 1, and a lower value would make the loop start at a negative index.
        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        // Entries from index level - 1 onward belong to levels not yet reached. At level 1 the
        // scan covers every entry; at level 3 it starts at entry 2, the level 4 unlock.
        for (int itemCounter = currentGlobalLevel - 1; itemCounter < this.GlobalUnlockItems.Count; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.WeaponSubsystem
                && this.GlobalUnlockItems[itemCounter].WeaponSubsystemToUnlock == weaponToCheck)
            {
                // The item is locked if it appears in any unreached entry. If it is listed twice,
                // the later entry decides when it unlocks.
                returnValue = true;
                break;
            }
        }

        // An item that never appears in the list is never locked.
        return returnValue;
    }

    /// <summary>
    /// Check to see if the shield subsystem is locked based on the current global level
    /// </summary>
    /// <param name="shieldToCheck"></param>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public bool IsShieldSubsystemLocked(ShieldSubsystemDefinition shieldToCheck, int currentGlobalLevel)
    {
        // Debug override so that all global unlocks are set from the start
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            return false;
        }

        bool returnValue = false;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        // Same scan as for weapons: shields listed from index level - 1 onward are still locked.
        for (int itemCounter = currentGlobalLevel - 1; itemCounter < this.GlobalUnlockItems.Count; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.ShieldSubsystem
                && this.GlobalUnlockItems[itemCounter].ShieldSubsystemToUnlock == shieldToCheck)
            {
                returnValue = true;
                break;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Check to see if the movement subsystem is locked based on the current global level
    /// </summary>
    /// <param name="movementToCheck"></param>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public bool IsMovementSubsystemLocked(MovementSubsystemDefinition movementToCheck, int currentGlobalLevel)
    {
        // Debug override so that all global unlocks are set from the start
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            return false;
        }

        bool returnValue = false;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        // Same scan as for weapons, applied to movement subsystems.
        for (int itemCounter = currentGlobalLevel - 1; itemCounter < this.GlobalUnlockItems.Count; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.MovementSubsystem
                && this.GlobalUnlockItems[itemCounter].MovementSubsystemToUnlock == movementToCheck)
            {
                returnValue = true;
                break;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Check to see if the default ability is locked based on the current global level
    /// </summary>
    /// <param name="abilityToCheck"></param>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public bool IsAbilityLocked(AbilityDefinition abilityToCheck, int currentGlobalLevel)
    {
        // Debug override so that all global unlocks are set from the start
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            return false;
        }

        bool returnValue = false;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        // Same scan as for weapons, applied to abilities.
        for (int itemCounter = currentGlobalLevel - 1; itemCounter < this.GlobalUnlockItems.Count; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.Ability
                && this.GlobalUnlockItems[itemCounter].AbilityToUnlock == abilityToCheck)
            {
                returnValue = true;
                break;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Check to see if the commander is locked based on the current global level
    /// </summary>
    /// <param name="commanderToCheck"></param>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public bool IsCommanderLocked(CommanderDefinition commanderToCheck, int currentGlobalLevel)
    {
        // Debug override so that all global unlocks are set from the start
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            return false;
        }

        bool returnValue = false;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        // Same scan as for weapons, applied to commanders.
        for (int itemCounter = currentGlobalLevel - 1; itemCounter < this.GlobalUnlockItems.Count; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.Commander
                && this.GlobalUnlockItems[itemCounter].CommanderToUnlock == commanderToCheck)
            {
                returnValue = true;
                break;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Check to see if the player mech is locked based on the current global level
    /// </summary>
    /// <param name="ironcastToCheck"></param>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public bool IsIroncastLocked(PlayerMechDefinition ironcastToCheck, int currentGlobalLevel)
    {
        // Debug override so that all global unlocks are set from the start
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            return false;
        }

        bool returnValue = false;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        // Same scan as for weapons, applied to player mechs.
        for (int itemCounter = currentGlobalLevel - 1; itemCounter < this.GlobalUnlockItems.Count; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.Ironcast
                && this.GlobalUnlockItems[itemCounter].IroncastToUnlock == ironcastToCheck)
            {
                returnValue = true;
                break;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Total starting HP boost based on current Global Level
    /// </summary>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public int GetTotalStartingHPBoost(int currentGlobalLevel)
    {
        int returnBoost = 0;

        // Unlike the lock checks, the boost totals validate the level before the debug override,
        // so a level below 1 throws even with the flag set.
        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        // Sums the entries for levels 2 through the current level. At level 1 this sums nothing.
        // With 5 entries at level 10 it is min(9, 5) = 5, which keeps the loop inside the list.
        int lastUnlockRowIndex = Mathf.Min(currentGlobalLevel - 1, this.GlobalUnlockItems.Count);

        // Override for total unlock
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            lastUnlockRowIndex = this.GlobalUnlockItems.Count;
        }

        for (int itemCounter = 0; itemCounter < lastUnlockRowIndex; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.StartingHPBoost)
            {
                // Every StartingHPBoost entry counts, so two default entries of 5 give 10.
                returnBoost = returnBoost+this.GlobalUnlockItems[itemCounter].HpStatBoostAmount;
            }
        }

        return returnBoost;
    }

    /// <summary>
    /// Total level up HP boost based on current Global Level, used to construct the new max HP after each mission win (respects set caps in the game data definition)
    /// </summary>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public int GetTotalLevelUpHPBoost(int currentGlobalLevel)
    {
        int returnBoost = 0;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        int lastUnlockRowIndex = Mathf.Min(currentGlobalLevel - 1, this.GlobalUnlockItems.Count);

        // Override for total unlock
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            lastUnlockRowIndex = this.GlobalUnlockItems.Count;
        }

        for (int itemCounter = 0; itemCounter < lastUnlockRowIndex; itemCounter++)
        {
            // Reads the same HpStatBoostAmount field as StartingHPBoost, but only from
            // LevelUpHPBoost entries.
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.LevelUpHPBoost)
            {
                returnBoost = returnBoost + this.GlobalUnlockItems[itemCounter].HpStatBoostAmount;
            }
        }

        return returnBoost;
    }

    /// <summary>
    /// Total XP boost based on current Global Level, applied at the mission end results screen
    /// </summary>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public int GetTotalXPPercentageBoost(int currentGlobalLevel)
    {
        int returnBoost = 0;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        int lastUnlockRowIndex = Mathf.Min(currentGlobalLevel - 1, this.GlobalUnlockItems.Count);

        // Override for total unlock
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            lastUnlockRowIndex = this.GlobalUnlockItems.Count;
        }

        for (int itemCounter = 0; itemCounter < lastUnlockRowIndex; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.XPBoost)
            {
                // Percentages are added, not compounded: two default XPBoost entries of 10 give
                // 20.
                returnBoost = returnBoost + this.GlobalUnlockItems[itemCounter].XPScrapPercentageBoost;
            }
        }

        return returnBoost;
    }

    /// <summary>
    /// Total Scrap boost based on current Global Level, applied at the mission end results screen
    /// </summary>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public int GetTotalScrapPercentageBoost(int currentGlobalLevel)
    {
        int returnBoost = 0;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        int lastUnlockRowIndex = Mathf.Min(currentGlobalLevel - 1, this.GlobalUnlockItems.Count);

        // Override for total unlock
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            lastUnlockRowIndex = this.GlobalUnlockItems.Count;
        }

        for (int itemCounter = 0; itemCounter < lastUnlockRowIndex; itemCounter++)
        {
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.ScrapBoost)
            {
                // Uses the same XPScrapPercentageBoost field as XPBoost, but only from ScrapBoost
                // entries.
                returnBoost = returnBoost + this.GlobalUnlockItems[itemCounter].XPScrapPercentageBoost;
            }
        }

        return returnBoost;
    }

    /// <summary>
    /// Pass in the name of the category and check to see if its currently locked based on the current global level
    /// </summary>
    /// <param name="categoryName"></param>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public bool GetIsEquipmentCategoryLocked(string categoryName, int currentGlobalLevel)
    {
        // Debug override so that all global unlocks are set from the start
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            return false;
        }

        bool returnValue = false;

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        // A null or empty category name is never reported as locked.
        if (string.IsNullOrEmpty(categoryName))
        {
            return false;
        }

        for (int itemCounter = currentGlobalLevel - 1; itemCounter < this.GlobalUnlockItems.Count; itemCounter++)
        {
            // String equality here is ordinal and case-sensitive, so the name must match the
            // entry's spelling exactly.
            if (this.GlobalUnlockItems[itemCounter].ItemType == UnlockItem.UnlockItemType.EquipmentCategory
                && this.GlobalUnlockItems[itemCounter].EquipmentCategoryName == categoryName)
            {
                returnValue = true;
                break;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Get the next unlock item based on the current global level.
    /// If the levels are already maxed out, this will return null
    /// The unlock item index will also be set so the calling entity can determine at which level the unlock will be available
    /// </summary>
    /// <param name="currentGlobalLevel"></param>
    /// <param name="LevelOfUnlockItem"></param>
    /// <returns></returns>
    public UnlockItem GetNextUnlockItem(int currentGlobalLevel, out int LevelOfUnlockItem)
    {
        // Debug override so that all global unlocks are set from the start
        if (Debug_AllGlobalUnlocksUnlocked)
        {
            // A level of -1 together with a null item means there is nothing left to unlock.
            LevelOfUnlockItem = -1;
            return null;
        }

        if (currentGlobalLevel < 1)
        {
            throw new InvalidOperationException("Global Level should not be less then 1");
        }

        if (currentGlobalLevel > this.GlobalUnlockItems.Count)
        {
            // reached max level, no unlocks available
            LevelOfUnlockItem = -1;
            return null;
        }

        // Entry level - 1 holds the unlock for the next level, so the reported level starts at
        // currentGlobalLevel + 1.
        UnlockItem returnNextUnlockItem = this.GlobalUnlockItems[currentGlobalLevel-1];
        LevelOfUnlockItem = currentGlobalLevel+1;

        // Keep going until we find an unlock item whose type is not None
        while (returnNextUnlockItem.ItemType == UnlockItem.UnlockItemType.None)
        {
            LevelOfUnlockItem++;
            // The level and index stay paired as index = level - 2. For example, at level 3 with
            // entries 2 and 3 set to None and entry 4 set, this returns entry 4 and reports level
            // 6.
            if (LevelOfUnlockItem - 2 >= this.GlobalUnlockItems.Count)
            {
                // no further unlocks available
                LevelOfUnlockItem = -1;
                return null;
            }
            returnNextUnlockItem = this.GlobalUnlockItems[LevelOfUnlockItem-2];
        }

        return returnNextUnlockItem;
    }

    /// <summary>
    /// Get the unlock item for the specific level passed in. Any attempts to get the unlock item for levels < 2 will throw an exception
    /// </summary>
    /// <param name="currentGlobalLevel"></param>
    /// <returns></returns>
    public UnlockItem GetUnlockItemForLevel(int currentGlobalLevel)
    {
        // Level 1 has no entry because entry 0 is level 2.
        if (currentGlobalLevel < 2)
        {
            throw new InvalidOperationException("Global Level should not be less then 2");
        }

        // Level Count + 1 still maps to the last entry, and anything higher returns null. Entries
        // of type None are returned as they are, not skipped.
        if (currentGlobalLevel > this.GlobalUnlockItems.Count + 1)
        {
            return null;
        }

        return this.GlobalUnlockItems[currentGlobalLevel - 2];
    }

    public List<UnlockItem> GlobalUnlockItems
    {
        get
        {
            return this.globalUnlockItems;
        }

        set
        {
            this.globalUnlockItems = value;
        }
    }

    /// <summary>
    /// Gives a fresh asset an empty list so the Count checks in the methods above do not hit null.
    /// </summary>
    private void OnEnable()
    {
        if (GlobalUnlockItems == null)
        {
            GlobalUnlockItems = new List<UnlockItem>();
        }
    }

    [Serializable]
    public class UnlockItem
    {
        /// <summary>
        /// Stored by integer value, so reordering members changes what existing entries mean. New
        /// members belong at the end.
        /// </summary>
        public enum UnlockItemType
        {
            /// <summary>
            /// None entries are skipped by GetNextUnlockItem and are never counted by the lock
            /// checks or boost totals.
            /// </summary>
            None,
            WeaponSubsystem,
            ShieldSubsystem,
            MovementSubsystem,
            Ability,
            StartingHPBoost,
            LevelUpHPBoost,
            EquipmentCategory,
            Commander,
            Ironcast,
            XPBoost,
            ScrapBoost
        }

        /// <summary>
        /// Decides which field below is read. HpStatBoostAmount serves both HP boost kinds, and
        /// XPScrapPercentageBoost serves both XP and scrap boosts.
        /// </summary>
        public UnlockItemType ItemType;

        /// <summary>
        /// The item that'll be added to the player's collection. If ItemType is "WeaponSubsystem" then this will be the WeaponSubsystemDefinition that will be unlocked
        /// </summary>
        public WeaponSubsystemDefinition WeaponSubsystemToUnlock;

        /// <summary>
        /// The item that'll be added to the player's collection. If ItemType is "ShieldSubsystem" then this will be the ShieldSubsystemDefinition that will be unlocked
        /// </summary>
        public ShieldSubsystemDefinition ShieldSubsystemToUnlock;

        /// <summary>
        /// The item that'll be added to the player's collection.. If ItemType is "MovementSubsystem" then this will be the MovementSubsystemDefinition that will be unlocked
        /// </summary>
        public MovementSubsystemDefinition MovementSubsystemToUnlock;

        /// <summary>
        /// The item that'll be added to the player's collection. If ItemType is "Ability" then this will be the AbilityDefinition that will be unlocked
        /// </summary>
        public AbilityDefinition AbilityToUnlock;

        /// <summary>
        /// The item that'll be added to the player's collection. If ItemType is "Commander" then this will be the CommanderDefinition that will be unlocked
        /// </summary>
        public CommanderDefinition CommanderToUnlock;

        /// <summary>
        /// The item that'll be added to the player's collection. If ItemType is "Ironcast" then this will be the PlayerMechDefinition that will be unlocked
        /// </summary>
        public PlayerMechDefinition IroncastToUnlock;

        /// <summary>
        /// Stat amount to boost by. If ItemType is "StartingHPBoost" then this will be amount added to the mech's total HP when the mission starts
        /// </summary>
        public int HpStatBoostAmount = 5;

        /// <summary>
        /// The name of the equipment category that'll be unlocked. If ItemType
        /// is "EquipmentCategory" then this will me the Equipment Category that'll be unlocked
        /// </summary>
        public string EquipmentCategoryName = string.Empty;

        /// <summary>
        /// The Icon Texture2D asset that will be used when displaying the new equipment category on the "LevelUp" screen
        /// </summary>
        public Texture2D EquipmentCategoryUnlockIcon;

        /// <summary>
        /// The percentage XP or Scrap boost that the player gets after mission wins. If the ItemType is "XPBoost" or "ScrapBoost" then this is the percentage that will
        /// be applied
        /// </summary>
        public int XPScrapPercentageBoost = 10;
    }
}
