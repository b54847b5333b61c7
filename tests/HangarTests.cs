/*
 * Plays the hangar as a player would, calling the screens' handlers and clicking and dragging
 * their blank controls. NewCampaign starts from reset persistent data at global level 1 with the
 * tutorial commander and mech. It also readies the loading screen and level loader so that
 * accepting a mission can start a load. EnterHangar loads the hangar scene and builds the named
 * controls its controllers and dialogs look up. It then adds HangerUIController and runs one frame
 * so its Start runs. Find, The and DragOnto reach into that tree, and assertions read
 * PlayerCampaignData, MechData and a Steam stat back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static BattleScene;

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
        // Persistent data is reset before the global XP is set, so no earlier test's unlocks or
        // settings carry into this campaign.
        IroncastPersistentData.Instance.ResetPersistantData();
        IroncastPersistentData.Instance.TotalGlobalXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(1);
        CampaignPhases phases = CampaignData.CurrentCampaign.CampaignPhases;
        PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(phases.TutorialCommander, phases.TutorialMech);
        // The loading screen and level loader are readied so accepting a mission can begin a load,
        // as the first test asserts.
        Player.LoadLoadingScreen();
        LevelLoader.Instance.InitLevelLoader();
        return PlayerCampaignData.Instance;
    }

    [Fact]
    public void TheHangarRepairsBuildsUpgradesEquipsAndSendsTheMechOnAMissionPickedOnTheMap()
    {
        PlayerCampaignData data = NewCampaign();
        MechData mech = data.PlayerMechData;
        WeaponSubsystemDefinition rivetGun = Asset<WeaponSubsystemDefinition>("WPN_RivetGun");
        AbilityDefinition coolant = Asset<AbilityDefinition>("ABL_Coolant");
        mech.Mech_CurrentHealth = 120;   // back from a battle, with its scrap and an ability won
        data.CurrentScrap += 1500;
        data.AddNewAbilityToPlayer(coolant, false);
        int scrapSpentStat;
        // The stat is read before any spending so the later read is checked as a difference,
        // whatever earlier runs left in it.
        Steamworks.SteamUserStats.GetStat("STAT_SCRAP_SPENT", out scrapSpentStat);
        HangerUIController hangar = EnterHangar();
        var mechScreen = Object.FindObjectOfType<HangerUIMainScreen_MechScreen>();

        // repair: up to 100 health for as much scrap, as its button says
        Assert.Equal("[color #432f12]Repair[/color] [sprite ScrapIcon][color #432f12]100[/color]", Find<dfLabel>(mechScreen, "RepairButtonText").Text);
        mechScreen.OnRepairMechButtonClicked();
        // One repair takes health from 120 to 220 and scrap from 1600 to 1500.
        Assert.Equal(220, mech.Mech_CurrentHealth);
        Assert.Equal(1500, data.CurrentScrap);

        // workshop: build the system of the starting blueprint, then a hull upgrade, each for the price the Buy button shows
        mechScreen.OnOpenWorkshopButtonClicked();
        var workshop = Object.FindObjectOfType<DialogUI_WorkshopDialog>();
        dfButton buy = Find<dfButton>(workshop, "BuyButton");
        // Clicks the background button of the one row whose tooltip shows the rivet gun; the frame
        // after lets the Buy label update.
        Find<dfButton>(The<WeaponToolTipData>(workshop, x => x.WeaponSubsystemForTooltip == rivetGun).transform.parent, "BackgroundItemButton").DoClick();
        EngineLoop.RunFrame();
        Assert.Equal("Buy [sprite ScrapIcon]400", buy.Text);
        buy.DoClick();
        workshop.OnMechUpgradeTabButton();
        // The first row of the mech-upgrade tab, named after the row template with the suffix (0).
        Find<dfButton>(Find<dfPanel>(workshop, "InventoryWeapon(0)"), "BackgroundItemButton").DoClick();
        EngineLoop.RunFrame();
        Assert.Equal("Buy [sprite ScrapIcon]500", buy.Text);
        buy.DoClick();
        workshop.OnCloseDialogButton_SaveChangedClicked();

        Assert.Contains(rivetGun, data.CurentlyOwnedWeaponSubsystemList);
        // The hull upgrade raised maximum health by 50.
        Assert.Equal(300 + 50, mech.Mech_MaxHealth);
        // 1500 − 400 − 500 leaves 600 scrap.
        Assert.Equal(1500 - 400 - 500, data.CurrentScrap);
        // the scrap spent on the repair and the two buys is added to the Steam stat of scrap spent across all campaigns
        int scrapSpentStatNow;
        Steamworks.SteamUserStats.GetStat("STAT_SCRAP_SPENT", out scrapSpentStatNow);
        // The repair's 100, the system's 400 and the upgrade's 500 add 1000 to the stat.
        Assert.Equal(scrapSpentStat + 100 + 400 + 500, scrapSpentStatNow);

        // system select and skill dialogs: drag the new weapon and the new ability onto their slots, save
        mechScreen.OnWeaponASlotButtonClicked();
        var systems = Object.FindObjectOfType<DialogUI_SystemSelectDialog>();
        DragOnto(The<WeaponToolTipData>(systems, x => x.WeaponSubsystemForTooltip == rivetGun), Find<dfControl>(systems, "WeaponSystemA"));
        systems.OnCloseDialogButton_SaveChangedClicked();
        mechScreen.OnActiveAbilitySlotButtonClicked();
        var skills = Object.FindObjectOfType<DialogUI_ActiveSkillSelectDialog>();
        // Coolant is dropped on the dialog's B slot, and the assertions below find it at index 2
        // of the equipped active abilities.
        DragOnto(The<ActiveAbilityToolTipData>(skills, x => x.AbilityData == coolant), Find<dfControl>(skills, "ActiveBIcon"));
        skills.OnCloseDialogButton_SaveChangedClicked();

        Assert.Same(rivetGun, mech.WeaponASubsystem_Definition);
        // Equipping a weapon gives it full health, its definition's MaxHealth.
        Assert.Equal(rivetGun.MaxHealth, mech.WeaponASubsystem_CurrentHealth);
        Assert.Same(coolant, mech.Mech_EquippedActiveAbilities[2]);
        // After both dialogs are saved, no equipment or active ability is flagged as new.
        Assert.Empty(data.NewEquipment);
        Assert.Empty(data.NewActiveAbilities);

        // map: three of the phase's missions at three of its locations, the boss still ahead; pick the first, accept
        var offered = hangar.MissionsToChooseFrom;
        // Sorted by name because only which three missions are offered is asserted; each sits at a
        // different location index.
        Assert.Equal(new[] { "COL01_Convoy", "KAE01_Raiders", "SAL01_Scrapyard" }, offered.Select(x => x.MissionDefinition.name).OrderBy(x => x));
        Assert.Equal(3, offered.Select(x => x.MissionLocationIndex).Distinct().Count());
        Assert.Equal("BOSS1_Juggernaut", hangar.BossMissionForPhase.MissionDefinition.name);
        mechScreen.OnMapScreenButtonClicked();
        var map = Object.FindObjectOfType<HangerUIMainScreen_MapScreen>();
        // The requires exactly one visible difficulty button under the first marker; it fails if
        // none or several are visible.
        The<dfButton>(Find<dfPanel>(map, "MissionMarker(0)"), x => x.IsVisible).DoClick();
        EngineLoop.RunFrame();
        dfButton accept = Find<dfButton>(map, "AcceptButton");
        Assert.Equal("Accept Mission", accept.Text);
        accept.DoClick();

        // Accepting makes the first offered mission the active one as mission 1, records it as
        // played and starts a level load.
        Assert.Same(offered[0], data.CurrentActiveMissionDetails);
        Assert.Equal(1, offered[0].MissionNumber);
        Assert.Contains(offered[0].MissionDefinition, data.MissionsPlayedThisCampaign);
        Assert.True(LevelLoader.Instance.IsCurrentlyLoading);
    }

    [Fact]
    public void TheMapLeavesOutPlayedMissionsAndOffersOnlyTheBossOnThePhasesLastMission()
    {
        PlayerCampaignData data = NewCampaign();
        // Raiders is marked as played and the campaign moved to mission 2 before the hangar is
        // entered.
        data.MissionsPlayedThisCampaign.Add(Asset<MissionDefinition>("KAE01_Raiders"));
        data.CurrentMissionNumber = 2;

        HangerUIController hangar = EnterHangar();
        Assert.Equal(new[] { "COL01_Convoy", "SAL01_Scrapyard" }, hangar.MissionsToChooseFrom.Where(x => x != null).Select(x => x.MissionDefinition.name).OrderBy(x => x));
        // The played mission's place stays in the array as null rather than the array shrinking.
        Assert.Null(hangar.MissionsToChooseFrom[2]);

        data.CurrentMissionNumber = 3;
        // The hangar is entered again so a new controller builds its offer for mission 3.
        hangar = EnterHangar();
        Assert.True(hangar.IsFinalMissionForPhase);
        // At the phase's last mission every normal slot is null and only the boss, numbered 3, is
        // offered.
        Assert.All(hangar.MissionsToChooseFrom, Assert.Null);
        Assert.True(hangar.BossMissionForPhase.IsBossMission);
        Assert.Equal(3, hangar.BossMissionForPhase.MissionNumber);
    }

    /// The scene "Game_Hangar" with its controller after its Start: the objects that the controller, its two screens and
    /// the dialogs the test opens look up, as blank controls; the world mech's spawn point is the controller's inspector field
    static HangerUIController EnterHangar()
    {
        Application.LoadLevel("Game_Hangar");
        // A UI root with dfGUIManager and a DialogUIController stand in for the scene's UI; each
        // named control below is blank and exists to be found by name.
        GameObject ui = new GameObject("UI Root");
        ui.AddComponent<dfGUIManager>();
        new GameObject("DialogUIController").AddComponent<DialogUIController>();
        Add<dfSprite>(ui, "DarkenBackground");
        Add<dfPanel>(ui, "DragAttachPanel");

        GameObject topLeft = Add<dfPanel>(ui, "HangarTopLeftUI");
        Add<dfPanel>(topLeft, "SettingsStatsBackPanel");
        Add<ParticleSystem>(topLeft, "TutorialHighlightVFX_QuitButton");
        GameObject topBar = Add<dfPanel>(ui, "HangarTopBarUI");
        Add<dfLabel>(topBar, "ScrapMaterialsText", "WarAssetsText", "LevelLabel", "NumLevelsToClaim");
        Add<dfProgressBar>(topBar, "XPBar");
        Add<dfButton>(topBar, "LevelUpButton");
        Add<ParticleSystem>(topBar, "LevelUpRewardParticleSystem", "TutorialHighlightVFX_Scrap", "TutorialHighlightVFX_LevelXPBar", "TutorialHighlightVFX_LevelUpGem");
        // HangerUITopBar is added only after its labels, bar, button and particle systems exist
        // under it.
        topBar.AddComponent<HangerUITopBar>();
        GameObject tutorialDialogue = Add<dfPanel>(Panel<TutorialDialogueUIController>(ui, "TutorialDialogueUI", "DialogueIn", "DialogueOut"), "OverlayDialogueUI");
        Add<dfLabel>(tutorialDialogue, "SpeakerTitle", "TextWithButton", "TextNoButton");
        Add<dfTextureSprite>(tutorialDialogue, "PortraitImageLeft", "PortraitImageRight");
        Add<dfButton>(tutorialDialogue, "Button");

        GameObject mech = Panel<HangerUIMainScreen_MechScreen>(ui, "HangarMainUI", "ShowScreen", "HideScreen");
        Add<dfPanel>(mech, "EngineerPanel", "WorkshopPanel", "WeaponsAndSystemsPanel", "CommanderPanel", "IroncastPanel", "ToMapScreenPanel");
        // One tutorial highlight per mech-screen control, named TutorialHighlightVFX_ followed by
        // the control's name.
        Add<ParticleSystem>(mech, new[] { "RepairButton", "WorkshopButton", "WeaponA", "WeaponB", "Shield", "Drive", "WeaponAAbility", "WeaponBAbility", "ShieldAbility",
            "DriveAbility", "Booster1", "Booster2", "Booster3", "ActiveAbility1", "ActiveAbility2", "ActiveAbility3", "SelectMissionButton" }.Select(x => "TutorialHighlightVFX_" + x).ToArray());
        Add<dfProgressBar>(mech, "MechHealthBar");
        Add<dfLabel>(mech, "MechHealthText", "RepairButtonText", "CommanderName", "IroncastName");
        Add<dfButton>(mech, "RepairButton");
        Add<dfTextureSprite>(mech, "WeaponAIcon", "WeaponBIcon", "EvasionBIcon", "ShieldsIcon", "BoosterA", "BoosterB", "BoosterC", "BoosterD", "WeaponABoosterIcon",
            "WeaponBBoosterIcon", "ShieldBoosterIcon", "EvasionBoosterIcon", "ActiveAbilityA", "ActiveAbilityB", "ActiveAbilityC", "ActiveAbilityD", "CommanderPortrait", "IroncastPortrait");
        Add<WeaponToolTipData>(mech, "WeaponASystemButton", "WeaponBSystemButton");
        Add<MovementToolTipData>(mech, "EvasionSystemButton");
        Add<ShieldToolTipData>(mech, "ShieldSystemButton");
        Add<PassiveAbilityToolTipData>(mech, "BoosterAFrame", "BoosterBButton", "BoosterCButton", "BoosterDButton", "WeaponABoosterButton", "WeaponBBoosterButton", "ShieldBoosterButton", "EvasionBoosterButton");
        Add<ActiveAbilityToolTipData>(mech, "ActiveAbilityAFrame", "ActiveAbilityBButton", "ActiveAbilityCButton", "ActiveAbilityDButton");
        Add<dfSprite>(mech, "NewBlueprintsRosette", "NewEquipmentRosette", "NewActiveAbilityRosette", "NewPassiveAbilityRosette");
        Add<UIParticleSystem>(mech, "HangarLowHealthVFX", "MapButtonActiveParticleSystem");

        GameObject map = Panel<HangerUIMainScreen_MapScreen>(ui, "HangerMissionMapUI", "ShowScreen", "HideScreen", "ShowMissionDetails", "HideMissionDetails");
        Add<dfPanel>(map, "TimeLimitInfo", "MissionInformation");
        Add<dfLabel>(map, "CountdownText", "CampaignInfoText", "MissionInfoText", "MissionDescriptionTextBox", "MissionNameTitle");
        Add<dfTextureSprite>(map, "MissionIconLarge", "MapTexture");
        // Mission and boss markers are template panels holding their difficulty or size buttons.
        Add<dfButton>(Add<dfPanel>(map, "MissionMarker"), "EasyButton", "MediumButton", "HardButton");
        Add<dfButton>(Add<dfPanel>(map, "BossMarker"), "SmallBossButton", "LargeBossButton");
        Add<dfButton>(map, "BackButton");
        Add<UIParticleSystem>(Add<dfButton>(map, "AcceptButton"), "MapButtonActiveParticleSystem");
        Add<dfLineSprite>(map, "BossPathLine");

        GameObject workshop = Panel<DialogUI_WorkshopDialog>(ui, "Dialog_WorkshopScreenUI", "ShowDialog", "HideDialog");
        Tabs(workshop, "ProjectileWeaponsTabButton/NewProjectileWeaponRosette", "EnergyWeaponsTabButton/NewEnergyWeaponRosette", "ShieldsTabButton/NewShieldRosette",
            "EvasionSystemsTabButton/NewEvasionRosette", "MechUpgradesTabButton/");
        Add<dfButton>(workshop, "BuyButton");
        GameObject workshopItem = Add<dfPanel>(Add<dfScrollPanel>(workshop, "ItemSelectionPanel"), "InventoryWeapon");
        // The workshop row's ItemFrame carries weapon, shield and movement tooltip data, so one
        // template serves each tab's kind of system.
        Add<dfSprite>(workshopItem, "NewBlueprintItemRosette", "ItemFrame").AddComponent<WeaponToolTipData>().gameObject.AddComponent<ShieldToolTipData>().gameObject.AddComponent<MovementToolTipData>();
        Add<dfLabel>(workshopItem, "NameText", "NameTextWithNewRosette", "ManufacturerText", "WeaponTypeAndRarity", "KeyStatLabel", "KeyStat", "CostLabel", "CostAmount", "InInventoryLabel");
        Add<dfButton>(workshopItem, "BackgroundItemButton");
        Add<dfTextureSprite>(workshopItem, "SystemIcon", "MechUpgradeIcon");
        Add<UIParticleSystem>(workshopItem, "RareSystemIconParticle");

        GameObject systems = Panel<DialogUI_SystemSelectDialog>(ui, "Dialog_SystemSelectionScreenUI", "ShowDialog", "HideDialog");
        Tabs(systems, "ProjectileWeaponsTabButton/NewProjectileWeaponRosette", "EnergyWeaponsTabButton/NewEnergyRosette", "ShieldsTabButton/NewShieldsRosette", "EvasionSystemsTabButton/NewEvasionRosette");
        Slots<WeaponToolTipData>(systems, "DraggingIconSystemSlotVFX", "WeaponSystemA", "WeaponSystemB");
        Slots<ShieldToolTipData>(systems, "DraggingIconSystemSlotVFX", "ShieldSystem");
        Slots<MovementToolTipData>(systems, "DraggingIconSystemSlotVFX", "EvasionSystem");
        GameObject systemItem = Item<WeaponToolTipData>(systems, "InventoryWeapon", "SystemIcon", "NewSystemItemRosette", "ManufacturerText", "WeaponTypeAndRarity", "KeyStatLabel", "KeyStat");
        // The system row's button likewise carries all three tooltip types.
        Find<WeaponToolTipData>(systemItem.transform, "Button").gameObject.AddComponent<ShieldToolTipData>().gameObject.AddComponent<MovementToolTipData>();
        Add<UIParticleSystem>(systemItem, "RareSystemIconParticle");

        GameObject skills = Panel<DialogUI_ActiveSkillSelectDialog>(ui, "Dialog_ActiveAbilitySelectionUI", "ShowDialog", "HideDialog");
        foreach (string slot in new[] { "ActiveA", "ActiveB", "ActiveC" })
        {
            // Each skill slot sits in its own panel, so Slots puts its overlays and drag highlight
            // beside the icon in that panel.
            Slots<ActiveAbilityToolTipData>(Add<dfPanel>(skills, slot + "Slot"), "DraggingIconAbilitySlotVFX", slot + "Icon");
        }
        Item<ActiveAbilityToolTipData>(skills, "AbilityItem", "AbilityIcon", "NewActiveAbilityRosette", "AbilityType");
        foreach (GameObject dialog in new[] { workshop, systems, skills })
        {
            Add<dfTextureSprite>(dialog, "IroncastPortrait");
        }

        // The controller comes last, once every object it looks up exists; its spawn point is set
        // before the frame that runs its Start.
        HangerUIController hangar = new GameObject("HangerUIController").AddComponent<HangerUIController>();
        hangar.WorldMechSpawnPos = new GameObject("WorldMechSpawnPos");
        EngineLoop.RunFrame();
        return hangar;
    }

    /// Tab buttons, each "name/rosette" with its highlight and its new-item rosette (if named)
    static void Tabs(GameObject dialog, params string[] tabs)
    {
        // Splitting "MechUpgradesTabButton/" gives an empty rosette name, which is dropped, so
        // that tab gets only its highlight.
        foreach (string[] tab in tabs.Select(x => x.Split('/')))
        {
            GameObject button = Add<dfButton>(dialog, tab[0]);
            Add<dfSprite>(button, new[] { "ButtonHighlight", tab[1] }.Where(x => x != "").ToArray());
        }
    }

    /// Equip slots that items are dropped on, with their overlays and dragging highlight: on the slot if it sits on the dialog,
    /// else beside it in the slot's frame
    static void Slots<TToolTip>(GameObject parent, string dragHighlight, params string[] slots) where TToolTip : Component
    {
        foreach (string slot in slots)
        {
            GameObject icon = Add<dfTextureSprite>(parent, slot);
            icon.AddComponent<TToolTip>();
            // A DialogUIBase on the parent means the slot sits directly on the dialog, so overlays
            // go under the icon; a plain panel parent takes them instead.
            GameObject overlays = parent.GetComponent<DialogUIBase>() ? icon : parent;
            Add<dfSprite>(overlays, "SelectedOverlay", "NormalOverlay", "DisabledOverlay");
            Add<UIParticleSystem>(overlays, dragHighlight);
        }
    }

    /// The item row template of a skill or system list, in its scroll panel: the draggable button with the item's tooltip
    static GameObject Item<TToolTip>(GameObject dialog, string name, string icon, string rosette, params string[] labels) where TToolTip : Component
    {
        // A new ItemSelectionPanel scroll panel holds the row, and every row gets the two name
        // labels before the given ones.
        GameObject item = Add<dfPanel>(Add<dfScrollPanel>(dialog, "ItemSelectionPanel"), name);
        Add<dfButton>(item, "Button").AddComponent<TToolTip>();
        Add<dfLabel>(item, new[] { "NameText", "NameTextWithNewRosette" }.Concat(labels).ToArray());
        Add<dfTextureSprite>(item, icon);
        Add<dfSprite>(item, rosette);
        return item;
    }

    static T Find<T>(Component under, string name) where T : Component
    {
        // Searches the whole subtree by name and returns that object's T, or null if it has none.
        return GameUtils.FindChildOfTransformRecursive(under.transform, name).GetComponent<T>();
    }

    /// The one T under the object that matches (a list row's tooltip showing an item, the marker button shown)
    static T The<T>(Component under, Func<T, bool> matches) where T : Component
    {
        var found = new List<T>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(under.transform, found);
        // Single throws when no component or several match, so an ambiguous match fails the test.
        return found.Single(matches);
    }

    /// A drag of the row's button onto the slot, as the mouse does it
    static void DragOnto(Component rowButton, dfControl slot)
    {
        dfControl button = rowButton.GetComponent<dfControl>();
        // The arguments from the drag start are passed to the drop on the slot and then to the
        // drag end, in that order.
        dfDragEventArgs drag = button.DoDragStart();
        slot.DoDragDrop(drag);
        button.DoDragEnd(drag);
    }
}
