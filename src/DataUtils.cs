/*
 * Sets up a random player campaign state when none exists, optionally pushed forward to a fixed
 * mid-campaign point, and expands {VAR:name} tags in dialogue text through a lookup the caller
 * supplies. ReplaceDialogueTagsInString scans for brace pairs and splices in each value. It starts
 * again from the beginning after every substitution and returns an error message string instead of
 * throwing. VarReplaceFunction_ReplaceWithVarFromMissionVaribles is one such lookup, backed by the
 * current campaign's mission variables.
 */
using UnityEngine;
using System;
using System.Linq;

public class DataUtils
{
    public static void InitDummyPlayerCampaignDataIfNotSetup(bool startWithMidgameStats)
    {
        // If mech data already exists, the method returns before anything is written, so an
        // existing campaign is left as it is.
        if (PlayerCampaignData.Instance.PlayerMechData != null)
        {
            return;
        }

        // The integer Random.Range excludes its upper bound, so the index falls in 0..Count-1. An
        // empty list would still give 0, and indexing it would throw, so both lists must be
        // non-empty.
        CommanderDefinition randomCommander = CampaignData.CurrentCampaign.PlayableCommanders[UnityEngine.Random.Range(0, CampaignData.CurrentCampaign.PlayableCommanders.Count)];
        PlayerMechDefinition randomMechDef = CampaignData.CurrentCampaign.PlayableMechs[UnityEngine.Random.Range(0, CampaignData.CurrentCampaign.PlayableMechs.Count)];

        PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(randomCommander, randomMechDef);

        // init stats as if they are starting midgame.
        if (startWithMidgameStats)
        {
            PlayerCampaignData.Instance.NumMissionsWon = 5;
            PlayerCampaignData.Instance.CurrentMissionNumber = 6;
            PlayerCampaignData.Instance.CurrentScrap = 6680;
            PlayerCampaignData.Instance.CurrentWarAssets = 1245;

            // set random midgame XP
            int totalXpForCurLevel = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalXPNeededForLevel(8);
            // Example: if level 8 needs 1000 total XP and level 9 needs 1500, the result lies
            // between 1000 + floor(500 * 0.3) = 1150 and 1000 + floor(500 * 0.6) = 1300.
            int totalXpForNextLevel = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalXPNeededForLevel(9);
            PlayerCampaignData.Instance.TotalXP = totalXpForCurLevel + Mathf.FloorToInt((totalXpForNextLevel - totalXpForCurLevel) * UnityEngine.Random.Range(0.3f, 0.6f));

            // set random damaged health
            PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth = (int)(PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth * 0.85f);

            // claim all level up options
            while (PlayerCampaignData.Instance.NumLevelsClaimed < PlayerCampaignData.Instance.CurrentLevel - 1)
            {
                // The loop ends only when AddLevelUpAbility advances NumLevelsClaimed, or when a
                // level offers no abilities.
                AbilityDefinition[] offeredAbilities = PlayerCampaignData.Instance.AbilitiesOfferedForCurrentLevelUp;
                if (offeredAbilities.Length == 0)
                {
                    // Without this break, a level with nothing to offer would keep the loop
                    // spinning forever.
                    break;
                }
                AbilityDefinition abilityClaimed = offeredAbilities[UnityEngine.Random.Range(0, offeredAbilities.Length)];
                PlayerCampaignData.Instance.AddLevelUpAbility(abilityClaimed);
            }

            // equip random parts we have  obtained
            PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition = PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList[UnityEngine.Random.Range(0, PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Count)];
            // Every entry equal to weapon A is removed, so the two weapon slots always differ.
            // Owning fewer than two distinct weapons leaves this list empty, and the next index
            // throws.
            var weaponBAvailable = PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Where(x => x != PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition).ToList();
            PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition = weaponBAvailable[UnityEngine.Random.Range(0, weaponBAvailable.Count)];
            PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_Definition = PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList[UnityEngine.Random.Range(0, PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList.Count)];
            PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_Definition = PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList[UnityEngine.Random.Range(0, PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList.Count)];
        }
    }

    // our delegate type that will look up the desired replacement strings if the system finds this var
    public delegate bool StringReplaceFunction(string varName, out string valueToReplaceWith);

    /// <summary>
    /// A '{' records where a tag opens and the following '}' closes it. A later '{' before the '}'
    /// replaces the recorded start. Example: "Hi {VAR:name}!" with name mapped to "Ann" finds '{'
    /// at 3 and '}' at 12, extracts "VAR:name" and yields "Hi Ann!". The next pass finds no braces
    /// and returns it. Because the scan restarts, a value that itself contains a tag is expanded
    /// too.
    /// </summary>
    public static string ReplaceDialogueTagsInString(string sourceString, StringReplaceFunction varReplaceFunction)
    {

        // Another pass runs only after a substitution has changed the string.
        bool rerunHasChanges = true;

        while (rerunHasChanges)
        {
            rerunHasChanges = false;
            int firstBracketIndex = -1;
            for (int i = 0; i < sourceString.Length; i++)
            {
                if (sourceString[i] == '{')
                {
                    // skip the next brace if it is contained in an {{ eg '{{' which would denote a single '{' within a source string 
                    // NOTE WARNING: this does assume all braces are formatted correctly, otherwise for example "{{var}" would require "{{{{var}"
                    // to be used to write {:var
                    if (i + 1 < sourceString.Length && sourceString[i + 1] == '{')
                    {
                        // The '{{' pair is skipped but left in the string; it is not collapsed to
                        // one brace.
                        i += 1;
                        continue;
                    }
                    firstBracketIndex = i;
                }
                else if (sourceString[i] == '}')
                {
                    if (firstBracketIndex == -1)
                    {
                        // A '}' with no opening brace before it fails the whole string.
                        return "UNABLE TO PARSE VAR TAGS!";
                    }

                    // The extracted text excludes both braces.
                    string fullTagString = sourceString.Substring(firstBracketIndex + 1, i - firstBracketIndex - 1);

                    if (fullTagString.StartsWith("VAR"))
                    {
                        // Only the text between the first and second ':' is used. A VAR tag with
                        // no ':' makes index [1] throw, and this method catches nothing.
                        string varName = fullTagString.Split(':')[1];
                        string stringToReplaceWith = string.Empty;
                        if (varReplaceFunction(varName, out stringToReplaceWith))
                        {
                            // After the splice, the break abandons the scan of the old string so
                            // that indices are recomputed from 0 on the new one.
                            sourceString = sourceString.Substring(0, firstBracketIndex) + stringToReplaceWith + sourceString.Substring(i + 1);
                            rerunHasChanges = true;
                            firstBracketIndex = -1;
                            break;
                        }
                        else
                        {
                            // A failed lookup replaces the whole result with this message.
                            return "UNABLE TO FIND VAR WITH NAME '" + varName + "'";
                        }
                    }
                    else
                    {
                        // Any tag not starting with "VAR" fails the whole string.
                        return "INVALID TAG FOUND";
                    }
                }
            }
            // if there was an unclosed segment unreplaced then we have an error in our parsing
            if (firstBracketIndex != -1)
            {
                // A '{' that was never closed.
                return "UNABLE TO PARSE VAR TAGS!";
            }
        }

        return sourceString;
    }

    /// <summary>
    /// Only int, string and bool variables count as found; a bool becomes "True" or "False". An
    /// unknown name, which gives a null type, or any other type returns false and leaves the output
    /// empty.
    /// </summary>
    public static bool VarReplaceFunction_ReplaceWithVarFromMissionVaribles(string varName, out string valueToReplaceWith)
    {
        // The out parameter must be assigned on every path, including the false ones.
        valueToReplaceWith = string.Empty;

        Type varType = CampaignData.CurrentCampaign.CampaignMissionVariables.GetTypeOfVariableFromName(varName);
        bool foundVarOfValidType = false;
        if (varType != null)
        {
            if (varType == typeof(int))
            {
                valueToReplaceWith = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(varName).ToString();
                foundVarOfValidType = true;
            }
            else if (varType == typeof(string))
            {
                valueToReplaceWith = CampaignData.CurrentCampaign.CampaignMissionVariables.GetStringVar(varName);
                foundVarOfValidType = true;
            }
            else if (varType == typeof(bool))
            {
                valueToReplaceWith = CampaignData.CurrentCampaign.CampaignMissionVariables.GetBoolVar(varName) ? "True" : "False";
                foundVarOfValidType = true;
            }
        }

        return foundVarOfValidType;
    }
}
