// The game's wrapper over Steamworks: achievements and the across-all-campaigns stats.
// Steam is not running in this build, so it never initialises and every call does nothing.
public static class SteamManager
{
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

    public static bool Initialized
    {
        get { return false; }
    }

#region Achievements

    public static void UnlockAchivement(AchivementIDs achivementID)
    {
    }

    public static void ResetAchivements()
    {
    }

    public static void DumpAchivementData()
    {
    }

#endregion

#region Stats

    public static void AddToTotalScrapSpentAcrossAllCampaigns(int amount)
    {
    }

    public static void AddToWarAssetAcrossAllCampaignTotal(int amount)
    {
    }

    public static void AddToTotalMissionCompletedAcrossAllCampaigns(int amount)
    {
    }

    public static void AddToTotalEnemiesDestroyedAcrossAllCampaigns(int amount)
    {
    }

#endregion

#region Debug

    public static void DEBUG_SetWarAssetAcrossAllCampaignTotal(int total)
    {
    }

    public static void DEBUG_SetTotalScrapSpentAcrossAllCampaigns(int total)
    {
    }

    public static void DEBUG_SetTotalDamageDoneAcrossAllCampaigns(int total)
    {
    }

    public static void DEBUG_SetTotalEnemiesDestroyedAcrossAllCampaigns(int total)
    {
    }

    public static void DEBUG_SetTotalMissionCompletedAcrossAllCampaigns(int total)
    {
    }

#endregion
}
