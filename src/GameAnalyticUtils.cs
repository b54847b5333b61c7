/*
 * Builds colon-separated design-event names from the current campaign, mission and mech state and
 * sends each one through GA.API.Design.NewEvent. The public Fire methods are the entry points for
 * campaign start and end and for mission start and end. They read PlayerCampaignData.Instance and
 * IroncastPersistentData.Instance at the moment of the call, so the events describe the state at
 * that point. Every name piece has its spaces stripped, and mission numbers are padded to two
 * digits. SendMechLayoutEvents expands one parent category into a set of equipment, upgrade, XP
 * and ability events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Has no fields, and every member is static, so there is nothing to initialise and calls can
/// happen in any order.
/// </summary>
public class GameAnalyticUtils
{
#region Start Campaign

    /// <summary>
    /// Sends five design events, and only the playthrough count carries a numeric value. The
    /// commander and mech names become the last segment of the event id. For example, a commander
    /// named "Ace Pilot" with the mech "Big Walker" gives
    /// "StartNewCampaign:CommanderIroncastChoiceCombo:AcePilot_BigWalker".
    /// </summary>
    public static void FireStartCampaignGAEvents()
    {
        //Design Events
        SendDesignEvent("StartNewCampaign:NewCampaignStarted");
        // The count is sent as the event value, not placed in the name, so each playthrough number
        // does not create a separate event id.
        SendDesignEvent("StartNewCampaign:PlaythroughNumber", (float)(IroncastPersistentData.Instance.NumOfPlaythroughs));
        SendDesignEvent(string.Format("StartNewCampaign:CommanderChoice:{0}", GetCommanderNameForGAEvent()));
        SendDesignEvent(string.Format("StartNewCampaign:IroncastChoice:{0}", GetIroncastNameForGAEvent()));
        SendDesignEvent(string.Format("StartNewCampaign:CommanderIroncastChoiceCombo:{0}", GetCommanderIroncastComboStringForGAEvent()));
    }

#endregion

#region End Campaign

    /// <summary>
    /// Member names go straight into event ids through ToString, so renaming a member changes the
    /// ids that are sent.
    /// </summary>
    public enum CampaignResult
    {
        Win,
        Lost
    }

    /// <summary>
    /// Sends a plain result event, then the same id with a ":CampaignTime" suffix that carries the
    /// campaign duration in seconds as its value.
    /// </summary>
    public static void FireEndCampaignGAEvents(CampaignResult campaignResult)
    {
        //Design Events
        SendDesignEvent(string.Format("FinishCampaign:Result:{0}", campaignResult.ToString()));
        // TotalSeconds is a double and is narrowed to float. For example, a campaign of 1 h 2 min
        // 5 s is sent as 3725.
        SendDesignEvent(string.Format("FinishCampaign:Result:{0}:CampaignTime", campaignResult.ToString()), (float)PlayerCampaignData.Instance.TotalCampaignTime().TotalSeconds);
    }

#endregion

#region Start Mission

    /// <summary>
    /// Sends three play-count events keyed by mission name, mission type and mission number. It
    /// then sends the mech layout under three parent categories, and each of those calls sends 14
    /// fixed events plus up to 12 ability events.
    /// </summary>
    public static void FireStartOfMissionGAEvents(MissionDefinition missionStarted, int missionNumber)
    {
        // Both keys are computed once and reused, so every event from this call uses identical
        // name and number segments.
        string missionNameWithoutSpaces = GetMissionNameStringForGAEvent(missionStarted);
        string missionNumberString = GetMissionNumberStringForGAEvent(missionNumber);

        SendDesignEvent(string.Format("MissionData:MissionPlayCount:{0}", missionNameWithoutSpaces));
        SendDesignEvent(string.Format("MissionData:MissionTypePlayCount:{0}", GetMissionTypeStringForGAEvent(missionStarted)));
        // The number is padded by GetMissionNumberStringForGAEvent, so mission 3 appears as "03".
        // This keeps text order equal to numeric order for 0 to 99.
        SendDesignEvent(string.Format("MissionData:MissionNumberPlayCount:{0}", missionNumberString));

        SendMechLayoutEvents(string.Format("MissionData:MechLayoutSelectedForMission:{0}", missionNameWithoutSpaces));
        SendMechLayoutEvents(string.Format("MissionData:MechLayoutSelectedForMissionNumber:{0}", missionNumberString));
        SendMechLayoutEvents("MissionData:MechLayoutSelectedAcrossAllMissions");
    }

#endregion

#region End Mission

    /// <summary>
    /// Records one finished mission under both mission-name and mission-number hierarchies. Each
    /// fact is sent twice, with the segments in both orders, so it can be grouped by mission first
    /// or by result first.
    /// </summary>
    public static void FireEndOfMissionGAEvents(MissionFlowController.MissionResultState missionResult, MissionDefinition missionPlayed, int missionNumber)
    {
        //Don't send the result if the mission was in progress
        if (missionResult == MissionFlowController.MissionResultState.InProgress)
            return;

        string missionNameWithoutSpaces = GetMissionNameStringForGAEvent(missionPlayed);
        string missionNumberString = GetMissionNumberStringForGAEvent(missionNumber);
        // Example for a mission asset "Bridge Raid": this line sends
        // "MissionResultData:ResultsPerMission:BridgeRaid:<result>", and the next one sends
        // "ResultsAcrossAllMissions:<result>:BridgeRaid".
        SendDesignEvent(string.Format("MissionResultData:ResultsPerMission:{0}:{1}", missionNameWithoutSpaces, missionResult.ToString()));
        SendDesignEvent(string.Format("MissionResultData:ResultsAcrossAllMissions:{0}:{1}", missionResult.ToString(), missionNameWithoutSpaces));

        SendDesignEvent(string.Format("MissionResultData:ResultsAtMissionNumber:{0}:{1}", missionNumberString, missionResult.ToString()));
        SendDesignEvent(string.Format("MissionResultData:ResultAcrossMissionNumbers:{0}:{1}", missionResult.ToString(), missionNumberString));

        // The same two orderings are repeated for the mech layout, and each call expands into its
        // full set of layout events.
        SendMechLayoutEvents(string.Format("MissionResultData:MechLayoutForResultsPerMission:{0}:{1}", missionNameWithoutSpaces, missionResult.ToString()));
        SendMechLayoutEvents(string.Format("MissionResultData:MechLayoutForResultsAcrossAllMissions:{0}:{1}", missionResult.ToString(), missionNameWithoutSpaces));

        SendMechLayoutEvents(string.Format("MissionResultData:MechLayoutForResultsAtMissionNumber:{0}:{1}", missionNumberString, missionResult.ToString()));
        SendMechLayoutEvents(string.Format("MissionResultData:MechLayoutForResultAcrossMissionNumbers:{0}:{1}", missionResult.ToString(), missionNumberString));
    }

#endregion

#region GA Events Helpers

    /// <summary>
    /// Sends an event with no numeric value, so only the event's occurrence is recorded.
    /// </summary>
    private static void SendDesignEvent(string eventName)
    {
        SendDesignEvent(eventName, null);
    }

    /// <summary>
    /// Every event in this class passes through here. A null value is forwarded as is and marks an
    /// event without a value.
    /// </summary>
    private static void SendDesignEvent(string eventName, float? value)
    {
        GA.API.Design.NewEvent(eventName, value);
    }

#endregion

#region Game Data String Extractions

    /// <summary>
    /// Only the space character is removed. Tabs, other whitespace and colons stay, and a colon
    /// inside a name becomes another separator in the event id.
    /// </summary>
    private static string GetCommanderNameForGAEvent()
    {
        return PlayerCampaignData.Instance.PlayerCommander.GetCommanderFullName().Replace(" ", string.Empty);
    }

    private static string GetIroncastNameForGAEvent()
    {
        return PlayerCampaignData.Instance.PlayerMech.MechName.Replace(" ", string.Empty);
    }

    /// <summary>
    /// Calls both getters again instead of taking their results, so it reads the singleton afresh
    /// and joins the two names with an underscore.
    /// </summary>
    private static string GetCommanderIroncastComboStringForGAEvent()
    {
        return string.Format("{0}_{1}", GetCommanderNameForGAEvent(), GetIroncastNameForGAEvent());
    }

    /// <summary>
    /// The "00" format pads to at least two digits: 7 becomes "07" and 123 stays "123".
    /// </summary>
    private static string GetMissionNumberStringForGAEvent(int missionNumber)
    {
        return string.Format("{0:00}", missionNumber);
    }

    /// <summary>
    /// Uses the Unity asset name of the MissionDefinition, not any display text, as the mission
    /// key.
    /// </summary>
    private static string GetMissionNameStringForGAEvent(MissionDefinition missionPlayed)
    {
        return missionPlayed.name.Replace(" ", string.Empty);
    }

    /// <summary>
    /// Member names are used as case-sensitive substrings to find in mission asset names.
    /// Declaration order matters, because a later match overwrites an earlier one.
    /// </summary>
    private enum MissionType
    {
        COL,
        KAE,
        MCD,
        SAL,
        SUR,
        BOSS,
        TUTORIAL,
        OTHER
    }

    /// <summary>
    /// Works out a mission category from the mission asset name. Traces: "Tutorial" matches the
    /// exact check and gives TUTORIAL. "COL_03" gives COL. "BOSS_SAL" matches SAL at index 3 and
    /// then BOSS at index 5, so it gives BOSS. "Tutorial 2" gives OTHER, because the loop looks for
    /// the upper-case "TUTORIAL".
    /// </summary>
    private static string GetMissionTypeStringForGAEvent(MissionDefinition missionPlayed)
    {
        MissionType missionType = MissionType.OTHER;
        // This is an exact, case-sensitive equality test, so the name must be exactly "Tutorial"
        // with nothing added.
        if (missionPlayed.name == "Tutorial")
        {
            missionType = MissionType.TUTORIAL;
        }
        else
        {
            // Enum.GetValues returns the members sorted by value, which here is their declaration
            // order, since no values are assigned explicitly.
            MissionType[] missionTypes = (MissionType[])Enum.GetValues(typeof(MissionType));
            for (int missionTypeIndex = 0; missionTypeIndex < missionTypes.Length; ++missionTypeIndex)
            {
                // The loop has no break, so the last matching member in declaration order decides
                // the result.
                if (missionPlayed.name.Contains(missionTypes[missionTypeIndex].ToString()))
                {
                    missionType = missionTypes[missionTypeIndex];
                }
            }
        }

        return missionType.ToString();
    }

    /// <summary>
    /// The caller passes a category without a trailing colon, because every format string here adds
    /// the colon itself. It sends 14 events every time and up to 12 ability events more. Indexes 0
    /// to 3 of both ability arrays are read directly, so each array needs at least four elements.
    /// </summary>
    private static void SendMechLayoutEvents(string parentCategoryWithoutColon)
    {
        // Subsystem names are read once before sending, so each slot's definition must be set.
        string playerWepAName = GetPlayerWeaponANameStringForGAEvent();
        string playerWepBName = GetPlayerWeaponBNameStringForGAEvent();
        string playerShieldName = GetPlayerShieldNameStringForGAEvent();
        string playerMovementName = GetPlayerMovementNameStringForGAEvent();
        string comanderIroncastName = GetCommanderIroncastComboStringForGAEvent();

        SendDesignEvent(string.Format("{0}:EquippedWeapon:{1}", parentCategoryWithoutColon, playerWepAName));
        // Weapon B uses the same "EquippedWeapon" id as weapon A, so the same weapon in both slots
        // sends two identical events.
        SendDesignEvent(string.Format("{0}:EquippedWeapon:{1}", parentCategoryWithoutColon, playerWepBName));
        SendDesignEvent(string.Format("{0}:EquippedShield:{1}", parentCategoryWithoutColon, playerShieldName));
        SendDesignEvent(string.Format("{0}:EquippedMovement:{1}", parentCategoryWithoutColon, playerMovementName));

        // Upgrade counts are sent as event values under fixed ids, not as name segments.
        SendDesignEvent(string.Format("{0}:NumHealthUpgrades", parentCategoryWithoutColon), (float)PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxHealthUpgrades);
        SendDesignEvent(string.Format("{0}:NumAmmoUpgrades", parentCategoryWithoutColon), (float)PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxAmmoUpgrades);
        SendDesignEvent(string.Format("{0}:NumEnergyUpgrades", parentCategoryWithoutColon), (float)PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxEnergyUpgrades);
        SendDesignEvent(string.Format("{0}:NumCoolantUpgrades", parentCategoryWithoutColon), (float)PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxCoolantUpgrades);
        SendDesignEvent(string.Format("{0}:NumRepairUpgrades", parentCategoryWithoutColon), (float)PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxRepairUpgrades);

        // Campaign XP and level come from PlayerCampaignData, while the global XP and level below
        // come from IroncastPersistentData.
        SendDesignEvent(string.Format("{0}:PlayerTotalXP", parentCategoryWithoutColon), (float)PlayerCampaignData.Instance.TotalXP);
        SendDesignEvent(string.Format("{0}:PlayerLevel", parentCategoryWithoutColon), (float)PlayerCampaignData.Instance.CurrentLevel);
        SendDesignEvent(string.Format("{0}:PlayerGlobalXP", parentCategoryWithoutColon), (float)IroncastPersistentData.Instance.TotalGlobalXP);
        SendDesignEvent(string.Format("{0}:PlayerGlobalLevel", parentCategoryWithoutColon), (float)IroncastPersistentData.Instance.CurrentGlobalLevel);

        // An empty slot sends no event here. This differs from the combo helpers further down,
        // which write "X" for an empty slot.
        if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[0] != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedActiveAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[0].name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[1] != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedActiveAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[1].name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[2] != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedActiveAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[2].name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[3] != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedActiveAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[3].name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0] != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedPassiveAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0].name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[1] != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedPassiveAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[1].name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[2] != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedPassiveAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[2].name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[3] != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedPassiveAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[3].name.Replace(" ", string.Empty)));
        }

        // All four subsystem passive abilities share the single "EquippedSystemAbility" id, so the
        // event does not record which subsystem holds the ability.
        if (PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedSystemAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility.name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedSystemAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility.name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedSystemAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility.name.Replace(" ", string.Empty)));
        }

        if (PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility != null)
        {
            SendDesignEvent(string.Format("{0}:EquippedSystemAbility:{1}", parentCategoryWithoutColon, PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility.name.Replace(" ", string.Empty)));
        }

        // The combo string is read earlier than the other values, at the start of this method,
        // together with the equipment names.
        SendDesignEvent(string.Format("{0}:ComanderAndIroncast:{1}", parentCategoryWithoutColon, comanderIroncastName));
    }

    private static string GetPlayerWeaponANameStringForGAEvent()
    {
        return PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition.name.Replace(" ", string.Empty);
    }

    private static string GetPlayerWeaponBNameStringForGAEvent()
    {
        return PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition.name.Replace(" ", string.Empty);
    }

    private static string GetPlayerShieldNameStringForGAEvent()
    {
        return PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_Definition.name.Replace(" ", string.Empty);
    }

    private static string GetPlayerMovementNameStringForGAEvent()
    {
        return PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_Definition.name.Replace(" ", string.Empty);
    }

    /// <summary>
    /// Sorts only the two weapons, so swapping slots A and B gives the same key. Shield and
    /// movement keep fixed positions. For example, weapon A "Laser" and weapon B "Cannon" give
    /// "Cannon_Laser_&lt;shield&gt;_&lt;movement&gt;".
    /// </summary>
    private static string GetPlayerMechEquipmentComboStringForGAEvent(string wepA, string WepB, string shield, string movement)
    {
        List<string> equipmentList = new List<string>() { wepA, WepB };
        List<string> orderedEquipmentList = equipmentList.OrderBy(x => x).ToList();
        return string.Format("{0}_{1}_{2}_{3}", orderedEquipmentList[0], orderedEquipmentList[1], shield, movement);
    }

    /// <summary>
    /// Builds a key from the two weapon-subsystem abilities, sorted so that slot order does not
    /// matter. An empty slot becomes "X", and the shield and movement abilities follow in fixed
    /// positions.
    /// </summary>
    private static string GetPlayerSystemAbilitiesComboStringForGAEvent()
    {
        List<string> allSubsytemAbilitesList = new List<string>()
        {
            (PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility != null) ? PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility.name.Replace(" ", string.Empty) : "X",
            (PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility != null) ? PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility.name.Replace(" ", string.Empty) : "X",
        };

        // OrderBy on x == "X" puts false before true, so real names come first and "X"
        // placeholders last, and ThenBy sorts the names alphabetically. For example, ["X",
        // "Overcharge"] becomes "Overcharge_X".
        List<string> orderedAllSubsytemAbilitesList = allSubsytemAbilitesList.OrderBy(x => x == "X").ThenBy(x => x).ToList();
        return string.Format("{0}_{1}_{2}_{3}",
		                        orderedAllSubsytemAbilitesList[0], 
                                orderedAllSubsytemAbilitesList[1],
                                (PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility != null) ? PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility.name.Replace(" ", string.Empty) : "X",
                                (PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility != null) ? PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility.name.Replace(" ", string.Empty) : "X");
    }

    /// <summary>
    /// Uses the same scheme for the four general passive slots. For example, [X, "Thorns", X,
    /// "Armor"] gives "Armor_Thorns_X_X", so the same set of abilities gives one key whatever slots
    /// they are in.
    /// </summary>
    private static string GetPlayerPassiveAbilitiesComboStringForGAEvent()
    {
        List<string> allGeneralPassiveAbilitiesList = new List<string>()
        {
            (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0] != null) ? PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0].name.Replace(" ", string.Empty) : "X",
            (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[1] != null) ? PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[1].name.Replace(" ", string.Empty) : "X",
            (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[2] != null) ? PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[2].name.Replace(" ", string.Empty) : "X",
            (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[3] != null) ? PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[3].name.Replace(" ", string.Empty) : "X"
        };

        // After sorting, the list still has exactly four entries, which the four format
        // placeholders below rely on.
        List<string> orderedAllGeneralPassiveAbilitiesList = allGeneralPassiveAbilitiesList.OrderBy(x => x == "X").ThenBy(x => x).ToList();
        return string.Format("{0}_{1}_{2}_{3}", 
                                orderedAllGeneralPassiveAbilitiesList[0],
                                orderedAllGeneralPassiveAbilitiesList[1],
                                orderedAllGeneralPassiveAbilitiesList[2],
                                orderedAllGeneralPassiveAbilitiesList[3]);
    }

    /// <summary>
    /// Uses the same sorted, "X"-padded scheme for the four active-ability slots, so it needs four
    /// elements in Mech_EquippedActiveAbilities.
    /// </summary>
    private static string GetPlayerActiveAbilitiesComboStringForGAEvent()
    {
        List<string> allGeneralActiveAbilitiesList = new List<string>()
        {
            (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[0] != null) ? PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[0].name.Replace(" ", string.Empty) : "X",
            (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[1] != null) ? PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[1].name.Replace(" ", string.Empty) : "X",
            (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[2] != null) ? PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[2].name.Replace(" ", string.Empty) : "X",
            (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[3] != null) ? PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[3].name.Replace(" ", string.Empty) : "X"
        };

        List<string> orderedAllGeneralActiveAbilitiesList = allGeneralActiveAbilitiesList.OrderBy(x => x == "X").ThenBy(x => x).ToList();
        return string.Format("{0}_{1}_{2}_{3}",
            orderedAllGeneralActiveAbilitiesList[0],
            orderedAllGeneralActiveAbilitiesList[1],
            orderedAllGeneralActiveAbilitiesList[2],
            orderedAllGeneralActiveAbilitiesList[3]);
    }

    /// <summary>
    /// Packs the five upgrade counts into one fixed-width key with letter prefixes. For example,
    /// counts 3, 0, 12, 1 and 5 give "H03_A00_E12_C01_R05".
    /// </summary>
    private static string GetPlayerUpradesComboStringForGAEvent()
    {
        return string.Format("H{0:00}_A{1:00}_E{2:00}_C{3:00}_R{4:00}",
            PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxHealthUpgrades,
            PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxAmmoUpgrades,
            PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxEnergyUpgrades,
            PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxCoolantUpgrades,
            PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxRepairUpgrades);
    }
    #endregion
}
