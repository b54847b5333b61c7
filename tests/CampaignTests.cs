/*
 * Drives the campaign's start, level-up and global-unlock paths through the game's own singletons
 * and checks the values they derive. ReachStartScreen runs engine frames until the start screen is
 * up, then hands back a new StartScreenController whose button handlers the tests call.
 * NewCampaign loads the campaign and sets global XP to exactly what a global level needs. Only
 * after that does it initialise PlayerCampaignData with the tutorial commander and mech. Tests
 * then change XP on PlayerCampaignData.Instance and IroncastPersistentData.Instance and read back
 * levels, health, offers and unlocks, so they share that static state and rely on running one at a
 * time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CampaignTests
{
    /// <summary>
    /// Looks the asset up by name and type in CampaignData.CurrentCampaign, so a campaign must
    /// already be loaded; the cast throws InvalidCastException if the object found is not a T.
    /// </summary>
    static T Asset<T>(string name) where T : Object
    {
        return (T)CampaignData.CurrentCampaign.GetFileFromCampaign(name, typeof(T));
    }

    /// The start screen as the player reaches it, with the controller its buttons call
    static StartScreenController ReachStartScreen()
    {
        EngineLoop.Reset();
        // Points Application.dataPath at the data folder found from the test binaries' directory
        // before the pre-load scene is loaded.
        Application.dataPath = Player.FindDataFolder(System.AppContext.BaseDirectory);
        Player.LoadPreLoadScene();
        // Runs at most 5000 frames: if the start screen never loads, the loop just stops and the
        // controller is still returned, so the failure shows in a later assertion.
        for (int frame = 0; frame < 5000 && !Player.StartScreenLoaded(); frame++)
        {
            EngineLoop.RunFrame();
        }
        // The controller is a new component on a new object, not one found in the loaded scene.
        return new GameObject("StartScreenController").AddComponent<StartScreenController>();
    }

    /// The shipped campaign at the given global level, a new campaign begun with the tutorial's commander and mech
    static PlayerCampaignData NewCampaign(int globalLevel)
    {
        GameData.LoadCampaign();
        // TotalGlobalXP set to exactly the total for globalLevel puts the player at that global
        // level; with 1, the global-XP test sees level 2 as the next unlock.
        IroncastPersistentData.Instance.TotalGlobalXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(globalLevel);
        CampaignPhases phases = CampaignData.CurrentCampaign.CampaignPhases;
        // This must follow the XP line: the starting HP boost is read from the global level at
        // this moment, as re-initialising after global levels are gained gives 310 instead of 300.
        PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(phases.TutorialCommander, phases.TutorialMech);
        return PlayerCampaignData.Instance;
    }

    [Fact]
    public void ANewGameWithAShippedCommanderAndMechBuildsTheMechFromItsBlueprintAndGivesTheStartingGear()
    {
        StartScreenController start = ReachStartScreen();
        CommanderDefinition pemberton = Asset<CommanderDefinition>("CMD_Pemberton");
        PlayerMechDefinition warwick = Asset<PlayerMechDefinition>("MECH_Warwick");

        start.SetSelectedCommander(pemberton);
        start.SetSelectedMech(warwick);
        start.StartNewGame();

        PlayerCampaignData data = PlayerCampaignData.Instance;
        MechData mech = data.PlayerMechData;
        Assert.Same(pemberton, data.PlayerCommander);
        // The boost depends on the current global level held in persistent data, so it is read
        // here rather than fixed.
        int hpBoost = CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetTotalStartingHPBoost(IroncastPersistentData.Instance.CurrentGlobalLevel);
        // The global HP boost raises only the maximum: with a boost of 10 the mech would have 350
        // maximum and still 340 current health.
        Assert.Equal(340 + hpBoost, mech.Mech_MaxHealth);
        Assert.Equal(340, mech.Mech_CurrentHealth);
        // Subsystem definition names are compared in slot order: weapon A, weapon B, shield,
        // movement.
        Assert.Equal(new[] { "WPN_AutoCannon", "WPN_RivetGun", "SHD_ArcShield", "MOV_ClockworkLegs" },
            new Object[] { mech.WeaponASubsystem_Definition, mech.WeaponBSubsystem_Definition, mech.ShieldSubsystem_Definition, mech.MovementSubsystem_Definition }.Select(x => x.name));
        // Slot 0 of each equipped list holds a signature ability: the commander's for passives,
        // the mech's for actives.
        Assert.Same(pemberton.CommanderSignaturePassiveAbility, mech.Mech_EquippedGeneralPassiveAbilities[0]);
        Assert.Same(warwick.MechSignatureActiveAbility, mech.Mech_EquippedActiveAbilities[0]);

        // starting gear: an ability, equipped in the first free slot, and a blueprint to build
        Assert.Equal("ABL_PatchHull", mech.Mech_EquippedActiveAbilities[1].name);
        // The order of the owned abilities is checked as well as their contents.
        Assert.Equal(new[] { "ABL_Scavenger", "ABL_Warwick", "ABL_PatchHull" }, data.CurrentlyOwnedAbilities.Select(x => x.name));
        // Owned weapons and buildable blueprints hold the same two weapons, and none of those
        // blueprints is flagged as new.
        Assert.Equal(new[] { "WPN_AutoCannon", "WPN_RivetGun" }, data.CurentlyOwnedWeaponSubsystemList.Select(x => x.name));
        Assert.Equal(new[] { "WPN_AutoCannon", "WPN_RivetGun" }, data.CurentlyUnlockedWeaponBlueprintsToBuildList.Select(x => x.name));
        Assert.Empty(data.NewBlueprints);
        Assert.Equal(100, data.CurrentScrap);
        Assert.Equal(1, data.CurrentLevel);
        Assert.Equal(1, data.CurrentMissionNumber);

        // the intro story plays, then the hangar
        Assert.Same(CampaignData.CurrentCampaign.CampaignPhases.IntroStoryForNormal, data.StoryToDisplay);
        // No mission is chosen yet; StartNewGame has begun a level load instead.
        Assert.Null(data.CurrentActiveMissionDetails);
        Assert.True(LevelLoader.Instance.IsCurrentlyLoading);
    }

    [Fact]
    public void TheTutorialStartsWithTheCampaignsTutorialCommanderMechAndMission()
    {
        StartScreenController start = ReachStartScreen();
        CampaignPhases phases = CampaignData.CurrentCampaign.CampaignPhases;

        // Unlike a new game, no commander or mech is selected first: StartTutorial takes both from
        // the campaign phases.
        start.StartTutorial();

        PlayerCampaignData data = PlayerCampaignData.Instance;
        Assert.Same(phases.TutorialCommander, data.PlayerCommander);
        Assert.Same(phases.TutorialMech, data.PlayerMech);
        Assert.Equal("WPN_LaserLance", data.PlayerMechData.WeaponBSubsystem_Definition.name);
        Assert.Same(phases.TutorialMech.MechSignatureActiveAbility, data.PlayerMechData.Mech_EquippedActiveAbilities[0]);
        // The tutorial mission is already active, whereas a new game leaves it null until one is
        // picked.
        Assert.Same(phases.TutorialMissionDefinition, data.CurrentActiveMissionDetails.MissionDefinition);
        Assert.True(data.CurrentActiveMissionDetails.IsTutorialMission);
        // Starting the tutorial sets both the campaign's hangar-tutorial flag and the persistent
        // played-tutorial flag.
        Assert.True(data.DoHangerBayTutorial);
        Assert.True(IroncastPersistentData.Instance.HasPlayedTutorial);
    }

    [Fact]
    public void XPFromAMissionLevelsThePlayerUpAndTheLevelUpChoiceIsClaimed()
    {
        PlayerCampaignData data = NewCampaign(1);
        var details = new PlayerCampaignData.CurrentMissionDetails(Asset<MissionDefinition>("COL01_Convoy"), 0, 1);

        // as the end of a won mission adds it
        data.TotalXP += details.XPAssetGainOnWin;

        // The award may vary between 150 and 250 but always in steps of 5; any value in that range
        // is enough for one level-up from level 1.
        Assert.InRange(details.XPAssetGainOnWin, 150, 250);
        Assert.Equal(0, details.XPAssetGainOnWin % 5);
        Assert.Equal(2, data.CurrentLevel);
        Assert.Equal(300 + 15, data.PlayerMechData.Mech_MaxHealth);   // 300 × 1.05 at level 2

        // offered: the level-up pool less what is owned (Patch Hull) and what is still locked (Full Ammo)
        AbilityDefinition[] offered = data.AbilitiesOfferedForCurrentLevelUp;
        // Sorted by name because only the set of offered abilities is asserted, not their order.
        Assert.Equal(new[] { "ABL_Coolant", "ABL_EvasionBoost", "ABL_ShieldBoost" }, offered.Select(x => x.name).OrderBy(x => x));

        data.AddLevelUpAbility(offered.Single(x => x.name == "ABL_ShieldBoost"));

        // NumLevelsClaimed counts level 1 too, so after claiming level 2 it equals CurrentLevel.
        Assert.Equal(2, data.NumLevelsClaimed);
        // A shield passive lands in the shield subsystem's passive slot as well as in the owned
        // list.
        Assert.Equal("ABL_ShieldBoost", data.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility.name);
        Assert.Contains(data.CurrentlyOwnedAbilities, x => x.name == "ABL_ShieldBoost");
        // The offer is recomputed from ownership, not from pending levels: three offered less the
        // one now owned leaves two, even with no level left to claim.
        Assert.Equal(2, data.AbilitiesOfferedForCurrentLevelUp.Length);

        // at the last level the top bar's XP bar stays full
        ProgressionSettings progression = CampaignData.CurrentCampaign.CampaignProgressionSettings;
        data.TotalXP = progression.GetTotalXPNeededForLevel(progression.MaxPlayerLevel);
        Assert.Equal(progression.MaxPlayerLevel, data.CurrentLevel);
        // At the maximum level the progress is exactly 1 rather than a fraction of a level that
        // does not exist.
        Assert.Equal(1f, data.ProgressToNextLevel);
    }

    [Fact]
    public void SeveralLevelsAtOnceGiveEachLevelsHealthAndOnlyAnOfferedAbilityIsClaimedToTheLastOne()
    {
        PlayerCampaignData data = NewCampaign(1);
        ProgressionSettings progression = CampaignData.CurrentCampaign.CampaignProgressionSettings;
        // XP for level 4 in one step gives three level-ups from level 1.
        data.TotalXP = progression.GetTotalXPNeededForLevel(4);

        // three levels at once: each level's own health bonus
        Assert.Equal(300 + progression.GetMaxHealthBonusForLevelUp(2, 300) + progression.GetMaxHealthBonusForLevelUp(3, 300) + progression.GetMaxHealthBonusForLevelUp(4, 300), data.PlayerMechData.Mech_MaxHealth);

        // the level-up dialog shows the offer, then takes the choice
        Assert.Equal(3, data.AbilitiesOfferedForCurrentLevelUp.Length);
        // Claiming an ability outside the current offer, here one still locked, throws
        // InvalidOperationException.
        Assert.Throws<System.InvalidOperationException>(() => data.AddLevelUpAbility(Asset<AbilityDefinition>("ABL_FullAmmo")));

        // Index 0 is re-read after each claim; the offer loses the claimed ability, so each call
        // takes a different one.
        data.AddLevelUpAbility(data.AbilitiesOfferedForCurrentLevelUp[0]);
        data.AddLevelUpAbility(data.AbilitiesOfferedForCurrentLevelUp[0]);
        // Single fails unless exactly one ability is left after two claims from three.
        AbilityDefinition last = data.AbilitiesOfferedForCurrentLevelUp.Single();
        data.AddLevelUpAbility(last);

        // Four claimed, level 1 included, matches level 4; the pool is now fully owned, so nothing
        // is offered.
        Assert.Equal(4, data.NumLevelsClaimed);
        Assert.Contains(last, data.CurrentlyOwnedAbilities);
        Assert.Empty(data.AbilitiesOfferedForCurrentLevelUp);
    }

    [Fact]
    public void GlobalXPFromAFinishedCampaignUnlocksEachLevelsItemAndItsBoost()
    {
        PlayerCampaignData data = NewCampaign(1);
        GlobalUnlocks unlocks = CampaignData.CurrentCampaign.CampaignGlobalUnlocks;
        ProgressionSettings progression = CampaignData.CurrentCampaign.CampaignProgressionSettings;
        int levelBefore = IroncastPersistentData.Instance.CurrentGlobalLevel;
        int nextLevel;
        // From global level 1, the next unlock is the starting HP boost at level 2.
        Assert.Equal(GlobalUnlocks.UnlockItem.UnlockItemType.StartingHPBoost, unlocks.GetNextUnlockItem(levelBefore, out nextLevel).ItemType);
        Assert.Equal(2, nextLevel);
        Assert.True(unlocks.IsShieldSubsystemLocked(Asset<ShieldSubsystemDefinition>("SHD_IronPlating"), levelBefore));
        // the unlock screen at level 3 names the next unlock past a level without one, at the level it comes
        unlocks.GetUnlockItemForLevel(4).ItemType = GlobalUnlocks.UnlockItem.UnlockItemType.None;
        // From level 3, level 4 has no item, so the search moves on to level 5 and reports that
        // level.
        GlobalUnlocks.UnlockItem next = unlocks.GetNextUnlockItem(3, out nextLevel);
        Assert.Equal(5, nextLevel);
        Assert.Same(unlocks.GetUnlockItemForLevel(nextLevel), next);
        unlocks.GetUnlockItemForLevel(4).ItemType = GlobalUnlocks.UnlockItem.UnlockItemType.ScrapBoost;

        // as the end of the campaign adds it
        data.TotalXP = progression.GetTotalXPNeededForLevel(15);
        // The campaign's whole XP for level 15 is added to global XP, taking global level 1 to 6.
        IroncastPersistentData.Instance.TotalGlobalXP += data.TotalXP;

        int levelAfter = IroncastPersistentData.Instance.CurrentGlobalLevel;
        Assert.Equal(6, levelAfter);
        // the game-over screen shows the item of each level gained
        var gained = Enumerable.Range(levelBefore + 1, levelAfter - levelBefore).Select(level => unlocks.GetUnlockItemForLevel(level));
        Assert.Equal(new[] { "StartingHPBoost", "ShieldSubsystem", "ScrapBoost", "Ability", "XPBoost" }, gained.Select(x => x.ItemType.ToString()));
        // No unlock lies beyond level 6, so the next item is null.
        Assert.Null(unlocks.GetNextUnlockItem(levelAfter, out nextLevel));
        Assert.False(unlocks.IsShieldSubsystemLocked(Asset<ShieldSubsystemDefinition>("SHD_IronPlating"), levelAfter));
        Assert.False(unlocks.IsAbilityLocked(Asset<AbilityDefinition>("ABL_FullAmmo"), levelAfter));
        Assert.Equal(10, unlocks.GetTotalXPPercentageBoost(levelAfter));
        Assert.Equal(10, unlocks.GetTotalScrapPercentageBoost(levelAfter));

        // the next campaign starts with the HP boost, and its rewards carry the XP boost
        PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(data.PlayerCommander, data.PlayerMech);
        // Re-initialising reads the new global level: 310 is the tutorial mech's 300 plus the HP
        // boost.
        Assert.Equal(310, PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth);
        var details = new PlayerCampaignData.CurrentMissionDetails(Asset<MissionDefinition>("COL01_Convoy"), 0, 1);
        // The 10 percent XP boost scales the 150 to 250 range to 165 to 275.
        Assert.InRange(details.XPAssetGainOnWin, 165, 275);
    }
}
