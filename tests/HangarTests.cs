using System.Linq;
using UnityEngine;
using Xunit;

public class HangarTests
{
    static T Asset<T>(string name) where T : Object
    {
        return (T)CampaignData.CurrentCampaign.GetFileFromCampaign(name, typeof(T));
    }

    /// The shipped campaign, a new campaign begun with the tutorial's commander and mech
    static PlayerCampaignData NewCampaign()
    {
        GameData.LoadCampaign();
        IroncastPersistentData.Instance.TotalGlobalXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(1);
        CampaignPhases phases = CampaignData.CurrentCampaign.CampaignPhases;
        PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(phases.TutorialCommander, phases.TutorialMech);
        return PlayerCampaignData.Instance;
    }

    /// The hangar scene's controller after its Start (which picks the missions, then needs the scene's UI objects)
    static HangerUIController EnterHangar()
    {
        HangerUIController hangar = new GameObject("HangerUIController").AddComponent<HangerUIController>();
        EngineLoop.RunFrame();
        return hangar;
    }

    [Fact]
    public void TheHangarRepairsBuildsUpgradesEquipsAndSendsTheMechOnAMissionPickedOnTheMap()
    {
        PlayerCampaignData data = NewCampaign();
        MechData mech = data.PlayerMechData;
        GameSettings settings = CampaignData.CurrentCampaign.CampaignGameSettings;
        mech.Mech_CurrentHealth = 120;   // back from a battle, with its scrap
        data.CurrentScrap += 1000;
        HangerUIController hangar = EnterHangar();

        // repair: up to 100 health for as much scrap
        hangar.RepairPlayerMech();
        Assert.Equal(220, mech.Mech_CurrentHealth);
        Assert.Equal(1000, data.CurrentScrap);

        // workshop: build a system from its blueprint, then buy a hull upgrade (as its Buy button does)
        WeaponSubsystemDefinition rivetGun = data.CurentlyUnlockedWeaponBlueprintsToBuildList.Except(data.CurentlyOwnedWeaponSubsystemList).Single();
        data.AddNewWeaponSubsystemForPlayer(rivetGun);
        data.CurrentScrap -= rivetGun.ScrapCostToBuild;
        int upgradeCost = settings.MechMaxHealthUpgradeBaseScrapCost + settings.MechMaxHealthUpgradeCostIncreaseAfterEachPurchase * mech.Mech_NumMaxHealthUpgrades;
        mech.GiveMechUpgrade(MechData.MechUpgradeType.MechMaxHealthUpgrade);
        data.CurrentScrap -= upgradeCost;

        Assert.Equal("WPN_RivetGun", rivetGun.name);
        Assert.Contains(rivetGun, data.CurentlyOwnedWeaponSubsystemList);
        Assert.Contains(rivetGun, data.NewEquipment);
        Assert.Equal(300 + 50, mech.Mech_MaxHealth);
        Assert.Equal(1, mech.Mech_NumMaxHealthUpgrades);
        Assert.Equal(1000 - 400 - 500, data.CurrentScrap);

        // system select and skill dialogs: equip the new weapon and an ability won on a mission
        AbilityDefinition coolant = Asset<AbilityDefinition>("ABL_Coolant");
        data.AddNewAbilityToPlayer(coolant, false);
        mech.WeaponBSubsystem_Definition = rivetGun;
        mech.SetNewActiveAbility(coolant, 2);
        Assert.Same(rivetGun, mech.WeaponBSubsystem_Definition);
        Assert.Equal(rivetGun.MaxHealth, mech.WeaponBSubsystem_CurrentHealth);
        Assert.Same(coolant, mech.Mech_EquippedActiveAbilities[2]);
        Assert.Contains(coolant, data.NewActiveAbilities);

        // map: three of the phase's missions at three of its locations, the boss still ahead
        var offered = hangar.MissionsToChooseFrom;
        Assert.Equal(new[] { "COL01_Convoy", "KAE01_Raiders", "SAL01_Scrapyard" }, offered.Select(x => x.MissionDefinition.name).OrderBy(x => x));
        Assert.Equal(3, offered.Select(x => x.MissionLocationIndex).Distinct().Count());
        Assert.Equal("BOSS1_Juggernaut", hangar.BossMissionForPhase.MissionDefinition.name);
        Assert.False(hangar.IsFinalMissionForPhase);

        // accept (as the map's Accept button does)
        PlayerCampaignData.CurrentMissionDetails picked = offered[0];
        data.CurrentActiveMissionDetails = picked;
        data.MissionsPlayedThisCampaign.Add(picked.MissionDefinition);
        Assert.Equal(1, picked.MissionNumber);
        Assert.Contains(picked.MissionDefinition, data.MissionsPlayedThisCampaign);
    }

    [Fact]
    public void TheMapLeavesOutPlayedMissionsAndOffersOnlyTheBossOnThePhasesLastMission()
    {
        PlayerCampaignData data = NewCampaign();
        data.MissionsPlayedThisCampaign.Add(Asset<MissionDefinition>("KAE01_Raiders"));
        data.CurrentMissionNumber = 2;

        HangerUIController hangar = EnterHangar();
        Assert.Equal(new[] { "COL01_Convoy", "SAL01_Scrapyard" }, hangar.MissionsToChooseFrom.Where(x => x != null).Select(x => x.MissionDefinition.name).OrderBy(x => x));
        Assert.Null(hangar.MissionsToChooseFrom[2]);

        data.CurrentMissionNumber = 3;
        hangar = EnterHangar();
        Assert.True(hangar.IsFinalMissionForPhase);
        Assert.All(hangar.MissionsToChooseFrom, Assert.Null);
        Assert.True(hangar.BossMissionForPhase.IsBossMission);
        Assert.Equal(3, hangar.BossMissionForPhase.MissionNumber);
    }
}
