/*
 * Wraps Steamworks user stats: it unlocks achievements, adds to or overwrites integer stats, and
 * logs every achievement and stat. Steam is initialised lazily on the first read of Initialized,
 * and that result, success or failure, is cached for the rest of the run. Every key sent to Steam
 * is an enum member's name from ToString, so renaming a member changes the key Steam is asked for.
 * Each write is followed at once by StoreStats.
 */
using System;
using Steamworks;
using UnityEngine;

// The game's wrapper over Steamworks: achievements and the across-all-campaigns stats.
// Every call does nothing while Steam is not initialised.
public static class SteamManager
{
    /// <summary>
    /// Members are looked up by name, not by value, so their order and numbering do not matter to
    /// Steam.
    /// </summary>
    public enum AchivementIDs
    {
        ACH_LINK_MASTER,
        ACH_MATCH_MASTER,
        ACH_OVERDRIVE_MASTER,
        ACH_UNTOUCHABLE,
        ACH_RECKLESS_VICTORY,
        ACH_AGAINST_ALL_ODDS,
        ACH_PACIFIST,
        ACH_TITANFELL,
        ACH_RULE_BRITANNIA,
        ACH_BLOODTHIRSTY,
        ACH_STALWART_DEFENCE,
        ACH_RELENTLESS_ASSAULT
    }

    // One int stat per thing counted across all campaigns
    private enum StatIDs
    {
        STAT_SCRAP_SPENT,
        STAT_WAR_ASSETS,
        STAT_MISSIONS_COMPLETED,
        STAT_ENEMIES_DESTROYED,
        STAT_DAMAGE_DONE
    }

    /// <summary>
    /// Null means Init has not been tried yet; once set, it is never reset.
    /// </summary>
    private static bool? initialized;

    public static bool Initialized
    {
        get
        {
            if (initialized == null)
            {
                // A failed Init is cached as false, so Steam is not retried and every later call
                // does nothing.
                initialized = SteamAPI.Init();
            }
            return initialized.Value;
        }
    }

#region Achievements

    public static void UnlockAchivement(AchivementIDs achivementID)
    {
        bool achieved;
        // called every frame, also for achievements already set
        if (Initialized && SteamUserStats.GetAchievement(achivementID.ToString(), out achieved) && !achieved)
        {
            SteamUserStats.SetAchievement(achivementID.ToString());
            // Only reached on a real unlock, so unlocks that have already happened cause no store.
            SteamUserStats.StoreStats();
        }
    }

    public static void ResetAchivements()
    {
        if (Initialized)
        {
            // Passing true clears the achievements as well as the stats.
            SteamUserStats.ResetAllStats(true);
        }
    }

    public static void DumpAchivementData()
    {
        if (!Initialized)
        {
            return;
        }

        // Reads every achievement and then every stat, including ones the game only sets through
        // the debug setters.
        foreach (AchivementIDs achivementID in Enum.GetValues(typeof(AchivementIDs)))
        {
            bool achieved;
            SteamUserStats.GetAchievement(achivementID.ToString(), out achieved);
            Debug.Log(achivementID + ": " + (achieved ? "achieved" : "not achieved"));
        }

        foreach (StatIDs statID in Enum.GetValues(typeof(StatIDs)))
        {
            int value;
            SteamUserStats.GetStat(statID.ToString(), out value);
            Debug.Log(statID + ": " + value);
        }
    }

#endregion

#region Stats

    public static void AddToTotalScrapSpentAcrossAllCampaigns(int amount)
    {
        AddToStat(StatIDs.STAT_SCRAP_SPENT, amount);
    }

    public static void AddToWarAssetAcrossAllCampaignTotal(int amount)
    {
        AddToStat(StatIDs.STAT_WAR_ASSETS, amount);
    }

    public static void AddToTotalMissionCompletedAcrossAllCampaigns(int amount)
    {
        AddToStat(StatIDs.STAT_MISSIONS_COMPLETED, amount);
    }

    public static void AddToTotalEnemiesDestroyedAcrossAllCampaigns(int amount)
    {
        AddToStat(StatIDs.STAT_ENEMIES_DESTROYED, amount);
    }

    private static void AddToStat(StatIDs statID, int amount)
    {
        int value;
        // If the read fails, the amount is dropped instead of being written over a zero. For
        // example, a stored 40 plus 15 writes 55.
        if (Initialized && SteamUserStats.GetStat(statID.ToString(), out value))
        {
            SetStat(statID, value + amount);
        }
    }

    private static void SetStat(StatIDs statID, int value)
    {
        if (Initialized)
        {
            SteamUserStats.SetStat(statID.ToString(), value);
            // Sends the new value to Steam immediately, so each add or debug set costs one store
            // call.
            SteamUserStats.StoreStats();
        }
    }

#endregion

#region Debug

    public static void DEBUG_SetWarAssetAcrossAllCampaignTotal(int total)
    {
        SetStat(StatIDs.STAT_WAR_ASSETS, total);
    }

    public static void DEBUG_SetTotalScrapSpentAcrossAllCampaigns(int total)
    {
        SetStat(StatIDs.STAT_SCRAP_SPENT, total);
    }

    public static void DEBUG_SetTotalDamageDoneAcrossAllCampaigns(int total)
    {
        SetStat(StatIDs.STAT_DAMAGE_DONE, total);
    }

    public static void DEBUG_SetTotalEnemiesDestroyedAcrossAllCampaigns(int total)
    {
        SetStat(StatIDs.STAT_ENEMIES_DESTROYED, total);
    }

    public static void DEBUG_SetTotalMissionCompletedAcrossAllCampaigns(int total)
    {
        SetStat(StatIDs.STAT_MISSIONS_COMPLETED, total);
    }

#endregion
}
