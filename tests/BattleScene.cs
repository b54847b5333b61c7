/*
 * Builds the battle scene's object tree in code and returns a MissionFlowController wired to its
 * UI controllers. Build creates the "UI Root" hierarchy, the match grid with one shared node
 * object, and the summary and game-over screens, and calls BuildBattleUI for the in-battle panels.
 * It then makes the controller and fills its fields. Every object comes from Add, and Panel adds a
 * named tween group for each tween. Each component is added after its object is parented, and the
 * order of AddComponent calls decides which children already exist when a component is added.
 */
using System.Linq;
using UnityEngine;

/// The scene "Game_Battle": the objects that MissionFlowController and the UI controllers it sets up look up, as blank controls
/// named as their lookups name them, and the controller (with its world view) wired to them as its inspector fields are
static class BattleScene
{
    public static MissionFlowController Build()
    {
        Application.LoadLevel("Game_Battle");
        GameObject ui = new GameObject("UI Root");
        // The GUI manager sits on the root, and every UI object below is parented under it.
        ui.AddComponent<dfGUIManager>();
        Add<dfSprite>(ui, "DarkenBackground");
        // This dialog controller is a separate root object, not a child of "UI Root". The same
        // instance is handed to the game-over screen and to the flow controller.
        DialogUIController dialogs = new GameObject("DialogUIController").AddComponent<DialogUIController>();

        // Panel adds the controller right after the nine tweens. The title, portraits and text
        // boxes below are parented to the panel only after that.
        GameObject dialogue = Panel<DialogueUIController>(ui, "DialogueUI", "ShowDialogueUI_FadeInBack", "ShowDialogueUI_SingleImage", "ShowDialogueUI_BothImages",
            "HideDialogueUI_SinglePortrait", "HideDialogueUI_TwoPortraits", "SinglePortraitsToTwoPortraits", "TwoPortraitsToSingle", "ShowDialogueUI_TopOut", "HideDialogueUI_TopOut");
        Add<dfLabel>(dialogue, "SpeakerTitle");
        Add<dfTextureSprite>(dialogue, "PortraitImageLeft", "PortraitImageRight");
        Add<dfButton>(dialogue, "SkipDialogueButton");
        GameObject normal = Add<dfPanel>(dialogue, "NormalText");
        Add<dfLabel>(normal, "Text");
        Add<dfButton>(normal, "Button");
        // Each entry is "panel/options". For "TwoChoiceText/AB" this makes the panel
        // "TwoChoiceText" with "OptionAButton" and "OptionBButton", and each button holds a
        // "ButtonText" label.
        foreach (string box in new[] { "TwoChoiceText/AB", "ThreeChoiceText/ABC" })
        {
            GameObject choices = Add<dfPanel>(dialogue, box.Split('/')[0]);
            Add<dfLabel>(choices, "Text");
            foreach (char option in box.Split('/')[1])
            {
                // Add returns the button object, so the label becomes that button's child rather
                // than the panel's.
                Add<dfLabel>(Add<dfButton>(choices, "Option" + option + "Button"), "ButtonText");
            }
        }

        // The variable holds the inner "OverlayDialogueUI" panel. The controller sits on its
        // parent "TutorialDialogueUI", which is why the controller is reached through
        // transform.parent further down.
        GameObject tutorial = Add<dfPanel>(Panel<TutorialDialogueUIController>(ui, "TutorialDialogueUI", "DialogueIn", "DialogueOut"), "OverlayDialogueUI");
        Add<dfLabel>(tutorial, "SpeakerTitle", "TextWithButton", "TextNoButton");
        Add<dfTextureSprite>(tutorial, "PortraitImageLeft", "PortraitImageRight");
        Add<dfButton>(tutorial, "Button");

        GameObject battle = BuildBattleUI(ui);
        GameObject grid = Add<dfPanel>(ui, "MatchGrid");
        // The tag is set before the line and grid renderers are added, so
        // FindGameObjectWithTag("MatchGridRenderer") already returns this object while they are
        // being added.
        grid.tag = "MatchGridRenderer";
        grid.AddComponent<MatchGridLineRenderer>();
        MatchGridRenderer renderer = grid.AddComponent<MatchGridRenderer>();
        // one blank node (a sprite and its animator) for every node type; left in the scene, it stays idle (it has no grid)
        GameObject node = Add<dfSprite>(ui, "MatchGridNode");
        node.AddComponent<MatchGridNodeAnimator>();
        // All eight prefab fields point at the same object, so every node type is built from one
        // blank sprite with an animator.
        renderer.EnergyNodePrefab = renderer.AmmoNodePrefab = renderer.CoolantNodePrefab = renderer.RepairNodePrefab = renderer.OverdriveNodePrefab =
            renderer.LinkNodePrefab = renderer.ScrapNodePrefab = renderer.MissionResourcesNodePrefab = node;

        GameObject summary = Panel<SummaryUIController>(ui, "SummaryUI", "ResultScreenIn", "HideStatsBoxes", "ShowLootList", "PopupIn", "PopupOut");
        Add<dfPanel>(summary, "StatsResults", "LootResults", "LevelUpPopup");
        Add<dfLabel>(summary, "MissionRewardsValueLabel", "MatchingRewardValueLabel", "EnemyDestroyedRewardValueLabel", "TotalRewardValueLabel", "SummaryHeaderText",
            "ScrapMaterialsText", "WarAssetsText", "LevelLabel", "NumLevelsToClaim");
        Add<dfProgressBar>(summary, "XPBar");
        Add<dfButton>(summary, "LevelUpButton", "SummaryNextButton");
        Add<ParticleSystem>(summary, "LevelUpRewardParticleSystem", "LevelUpRewardParticleSystemBurst", "LevelupWhiteGlowParticle");
        // "LootItem" is a panel nested inside the "LootItemSelectionPanel" scroll panel.
        GameObject loot = Add<dfPanel>(Add<dfScrollPanel>(summary, "LootItemSelectionPanel"), "LootItem");
        Add<dfLabel>(loot, "NameText", "ManufacturerText", "WeaponTypeAndRarity", "AbilityType");
        // Each AddComponent(...).gameObject hop comes back to the same "SystemIcon" object, so
        // that object ends up with weapon, shield and movement tooltip data together.
        Add<dfTextureSprite>(loot, "SystemIcon").AddComponent<WeaponToolTipData>().gameObject.AddComponent<ShieldToolTipData>().gameObject.AddComponent<MovementToolTipData>();
        Add<dfTextureSprite>(loot, "ActiveAbility").AddComponent<ActiveAbilityToolTipData>();
        Add<dfTextureSprite>(loot, "PassiveAbility").AddComponent<PassiveAbilityToolTipData>();
        Add<UIParticleSystem>(loot, "RareSystemIconParticle");

        GameObject gameOver = Panel<GameOverUIController>(ui, "GameOverUI", "GameOverScreenIn");
        Add<dfLabel>(gameOver, "FinalBonusValueLabel", "GameSummaryValueLabel", "ScrapMaterialsText", "WarAssetsText", "LevelLabel", "GlobalXPLevelLabel",
            "TotalCampaignXPLabel", "CampaignCompleteHeaderText", "GameOverHeaderText");
        Add<dfProgressBar>(gameOver, "XPBar", "GlobalXPBar");
        Add<dfButton>(gameOver, "GameOverQuitButton");
        Add<dfTextureSprite>(gameOver, "CampaignWinImage", "GameOverImage");
        // The game-over controller gets its dialog field only after Panel has already added it.
        gameOver.GetComponent<GameOverUIController>().DialogUIController = dialogs;

        GameObject controllerObject = new GameObject("MissionFlowController");
        // WorldViewManager is added first, on the same object as the flow controller. The object
        // is an active root, so AddComponent activates each component at once, and the world view
        // is awake before the controller is added.
        controllerObject.AddComponent<WorldViewManager>();
        MissionFlowController controller = controllerObject.AddComponent<MissionFlowController>();
        // These fields are set after AddComponent has already activated the controller
        // (Awake/OnEnable). Only messages sent later see them.
        controller.DialogueUIController = dialogue.GetComponent<DialogueUIController>();
        controller.TutorialDialogueUIController = tutorial.transform.parent.GetComponent<TutorialDialogueUIController>();
        controller.BattleUIController = battle.GetComponent<BattleUIController>();
        controller.SummaryUIController = summary.GetComponent<SummaryUIController>();
        controller.GameOverUIController = gameOver.GetComponent<GameOverUIController>();
        controller.DialogUIController = dialogs;
        return controller;
    }

    /// "BattleUI" with its pop-up texts, panels, buttons, highlights and grid pop-up (see BattleUIController.InitBattleUIController)
    static GameObject BuildBattleUI(GameObject ui)
    {
        GameObject battle = Add<dfPanel>(ui, "BattleUI");
        // Each of the four tween groups gets a TweenName equal to its object's name.
        foreach (string tween in new[] { "ShowBattleUI", "HideBattleUI", "PopupIn", "PopupOut" })
        {
            Add<dfTweenGroup>(battle, tween).GetComponent<dfTweenGroup>().TweenName = tween;
        }
        GameObject popUp = Add<dfPanel>(battle, "PopUpStatusContainer");
        // The container's own tween group is added with no TweenName.
        popUp.AddComponent<dfTweenGroup>();
        Add<dfLabel>(popUp, "PopUpText");
        Add<dfPanel>(battle, "PopUpParentPanel");
        // The status manager is added after its container, its text and "PopUpParentPanel" exist
        // under BattleUI.
        battle.AddComponent<PopUpStatusManager>();

        Add<dfLabel>(Add<dfPanel>(battle, "MissionInfoPanel"), "ObjectiveTitle", "ObjectiveTracker", "ObjectiveBulletPoints");
        Add<dfButton>(battle, "EndTurnButton").AddComponent<EndTurnButton>();
        // Select runs lazily, so each light object is created just as the loop reaches it and gets
        // its OverdriveLights component there.
        foreach (GameObject light in new[] { "OverdriveLight1", "OverdriveLight2", "OverdriveLight3" }.Select(x => Add<dfSprite>(battle, x)))
        {
            light.AddComponent<OverdriveLights>();
        }
        Add<dfLabel>(battle, "MatchesRemainingNumber", "PlayerCommanderName");
        Add<dfTextureSprite>(battle, "PlayerCommanderPortrait", "EnemyMechPortrait");
        Add<dfPanel>(battle, "GridPopupPanel", "MatchGridFrontPanel", "MatchesRemainingPanel", "OverdrivePanel");
        // This makes 24 particle objects, each named with the prefix, for example
        // "TutorialHighlightVFX_EndTurn". This name is distinct from the plain "OverdrivePanel"
        // panel made just above.
        Add<ParticleSystem>(battle, new[] { "FirstMatch", "PlayerBuffPanel", "TargetPanel", "PlayerInfoPanel", "EnemyInfoPanel", "CoolantBar", "AmmoBar", "EnergyBar",
            "RepairBar", "WeaponAPanel", "WeaponAFireButton", "WeaponBPanel", "WeaponBFireButton", "DefensePanel", "ShieldButton", "ShieldRepairButton", "DrivePanel",
            "DriveRepairButton", "DriveActivateButton", "MatchNumber", "EndTurn", "PlayerShieldValue", "PlayerEvasionValue", "OverdrivePanel" }.Select(x => "TutorialHighlightVFX_" + x).ToArray());
        // The 36 indices map to a 6 by 6 set of names through row i / 6 and column i % 6. For
        // example, i = 13 gives "NodeTutorialHighlightVFX2_1", and the names run from "…0_0" to
        // "…5_5".
        Add<ParticleSystem>(battle, Enumerable.Range(0, 36).Select(i => string.Format("NodeTutorialHighlightVFX{0}_{1}", i / 6, i % 6)).ToArray());
        GameObject gridPopup = Add<dfPanel>(battle, "GridPopup");
        Add<dfLabel>(gridPopup, "GridPopupTextYourTurn", "GridPopupTextEnemyTurn", "GridPopupTextResuffle");
        Add<ParticleSystem>(gridPopup, "GridPopupWhiteGlowParticle", "GridPopupRedGlowParticle");

        GameObject target = Panel<EnemySubsystemTargetPanel>(battle, "EnemyLocationTargetPanel", "EnemySubsystemTargetShow", "EnemySubsystemTargetHide");
        // The tooltip data is added before the target button, and the subsystem id is assigned
        // only after AddComponent has returned. The same pattern repeats for the other three
        // buttons.
        Add<dfButton>(target, "WepATargetButton").AddComponent<WeaponToolTipData>().gameObject.AddComponent<SubsystemTargetButton>().ButtonSubsystemID = MechData.MechSubsystem.WeaponA;
        Add<dfButton>(target, "WepBTargetButton").AddComponent<WeaponToolTipData>().gameObject.AddComponent<SubsystemTargetButton>().ButtonSubsystemID = MechData.MechSubsystem.WeaponB;
        Add<dfButton>(target, "ShieldTargetButton").AddComponent<ShieldToolTipData>().gameObject.AddComponent<SubsystemTargetButton>().ButtonSubsystemID = MechData.MechSubsystem.Shield;
        Add<dfButton>(target, "EvasionTargetButton").AddComponent<MovementToolTipData>().gameObject.AddComponent<SubsystemTargetButton>().ButtonSubsystemID = MechData.MechSubsystem.Movement;
        Add<dfTextureSprite>(target, "EnemyWeaponAIcon", "EnemyWeaponBIcon", "EnemyShieldIcon", "EnemyEvasionIcon");
        // Each prefix gets a plain bar and a yellow bar, for example "WepAHealthBar" and
        // "WepAHealthBarYellowBar". Only the yellow bar holds a "HealthText" label.
        foreach (string bar in new[] { "WepA", "WepB", "Evasion", "Shield" })
        {
            Add<dfProgressBar>(target, bar + "HealthBar");
            Add<dfLabel>(Add<dfProgressBar>(target, bar + "HealthBarYellowBar"), "HealthText");
        }
        GameObject coolant = Add<dfProgressBar>(target, "EnemyCoolantBar");
        Add<dfLabel>(coolant, "CoolantNumber");
        Add<UIParticleSystem>(coolant, "BarOverheatedParticles");
        Add<dfButton>(target, "EnemySubsystemTargetSelectionButton");
        Add<dfPanel>(target, "EnemyLocationTargetPanelBG");

        // The player and enemy panels get identical children, and CommanderInfoPanel is added to
        // each only after all of them exist.
        foreach (string side in new[] { "InfoPanelPlayer", "InfoPanelEnemy" })
        {
            GameObject info = Add<dfPanel>(battle, side);
            Add<dfProgressBar>(info, "HealthBar", "HealthBarYellowBacking");
            Add<dfLabel>(info, "HealthText", "MechShieldDisplay", "MechEvasionDisplay");
            Add<dfButton>(info, "ShieldPip1", "ShieldPip2", "ShieldPip3", "MovementPip1", "MovementPip2", "MovementPip3");
            info.AddComponent<CommanderInfoPanel>();
        }

        GameObject buffs = Panel<PlayerPassiveAbilityPanel>(battle, "PlayerBuffPanel", "PlayerPassiveBuffShow", "PlayerPassiveBuffHide");
        foreach (string icon in new[] { "PlayerGeneralPassiveA", "PlayerGeneralPassiveB", "PlayerGeneralPassiveC", "PlayerGeneralPassiveD",
            "PlayerAugmentationsWeaponA", "PlayerAugmentationsWeaponB", "PlayerAugmentationsShield", "PlayerAugmentationsDrives" })
        {
            Add<dfTextureSprite>(buffs, icon).AddComponent<PassiveAbilityToolTipData>();
        }
        Add<dfButton>(buffs, "BuffPanelButton");

        GameObject abilities = Add<dfPanel>(battle, "ActiveAbilities");
        // For slot A this makes "ActiveAbilityA", holding two particle systems, plus the label
        // "AbilityACooldown" and the tooltip button "ActiveAbilityAButton". The same set is built
        // for B, C and D.
        foreach (char slot in "ABCD")
        {
            Add<UIParticleSystem>(Add<dfTextureSprite>(abilities, "ActiveAbility" + slot), "ButtonReadyAbilityParticleSystem", "ButtonActivatedAbilityParticleSystem");
            Add<dfLabel>(abilities, "Ability" + slot + "Cooldown");
            Add<dfButton>(abilities, "ActiveAbility" + slot + "Button").AddComponent<ActiveAbilityToolTipData>();
        }
        // The panel component is added after all four slots are built.
        abilities.AddComponent<ActiveAbilitiesPanel>();

        // the player's resources and systems: each system's panel (a UI area) holds its health bar, fire and repair buttons and labels
        // (made inactive meanwhile: an activate button reads its subsystem, an inspector field, in its Awake)
        GameObject systems = Add<dfPanel>(battle, "CenterResourcesAndSystems");
        systems.SetActive(false);
        // Each entry splits into five fields: panel name, name prefix, fire button name, name
        // label, and the MechSubsystem member name. For example,
        // "SystemEvasionPanel/Evasion/EvasionActivateButton/EvasionName/Movement" gives the prefix
        // "Evasion" and the subsystem Movement.
        foreach (string[] system in new[] { "SystemWeaponApanel/WepA/WepAFireButton/WepAName/WeaponA", "SystemWeaponBpanel/WepB/WepBFireButton/WepBName/WeaponB",
            "SystemShieldsPanel/Shield/ShieldActivateButton/ShieldName/Shield", "SystemEvasionPanel/Evasion/EvasionActivateButton/EvasionName/Movement" }.Select(x => x.Split('/')))
        {
            // Enum.Parse throws if the fifth field names no MechData.MechSubsystem member.
            var subsystem = (MechData.MechSubsystem)System.Enum.Parse(typeof(MechData.MechSubsystem), system[4]);
            GameObject panel = Add<dfPanel>(systems, system[0]);
            Add<dfProgressBar>(panel, system[1] + "HealthBar", system[1] + "HealthBarYellowBar");
            Add<dfLabel>(panel, system[1] + "HealthText", "WarmUpTex", "DisabledText", "NotApplicableText");
            GameObject name = Add<dfLabel>(panel, system[3]);
            GameObject repair = Add<dfButton>(panel, system[1] + "RepairButton");
            // The repair button's subsystem and particle effect are filled in right after it is
            // added, while the systems panel is still inactive.
            SubsystemRepairButton repairButton = repair.AddComponent<SubsystemRepairButton>();
            repairButton.ButtonSubsystemID = subsystem;
            repairButton.ButtonPressedParticleEffect = Add<ParticleSystem>(repair, "PressedParticles").GetComponent<ParticleSystem>();
            GameObject fire = Add<dfButton>(panel, system[2]);
            Add<dfLabel>(fire, "ButtonText");
            // Entries with the "Wep" prefix get weapon tooltips, and their fire button also gets a
            // basic text tooltip. "Shield" gets shield tooltips, and the remaining entry, Evasion,
            // gets movement tooltips.
            if (system[1].StartsWith("Wep"))
            {
                name.AddComponent<WeaponToolTipData>();
                fire.AddComponent<BasicTextToolTipData>();
                fire.AddComponent<WeaponToolTipData>();
            }
            else if (system[1] == "Shield")
            {
                name.AddComponent<ShieldToolTipData>();
                fire.AddComponent<ShieldToolTipData>();
            }
            else
            {
                name.AddComponent<MovementToolTipData>();
                fire.AddComponent<MovementToolTipData>();
            }
            SubsystemActivateButton activate = fire.AddComponent<SubsystemActivateButton>();
            activate.ButtonSubsystemID = subsystem;
            activate.ButtonPressedParticleEffect = Add<ParticleSystem>(fire, "PressedParticles").GetComponent<ParticleSystem>();
        }
        // Each resource gets a bar with a number label under it, for example "AmmoBar" holding
        // "AmmoNumber".
        foreach (string resource in new[] { "Ammo", "Energy", "Coolant", "Repair" })
        {
            Add<dfLabel>(Add<dfProgressBar>(systems, resource + "Bar"), resource + "Number");
        }
        Add<UIParticleSystem>(systems, "BarLowCoolantParticle", "BarOverheatedParticles");
        systems.AddComponent<ResourcesAndSystemPanel>();
        // Reactivation comes only after every repair and activate button has its ButtonSubsystemID
        // and particle effect assigned.
        systems.SetActive(true);

        // The battle controller is added last, once every object under BattleUI exists.
        battle.AddComponent<BattleUIController>();
        return battle;
    }

    /// A screen, panel or dialog: a panel with its tweens and its controller
    internal static GameObject Panel<T>(GameObject parent, string name, params string[] tweens) where T : Component
    {
        GameObject panel = Add<dfPanel>(parent, name);
        foreach (string tween in tweens)
        {
            // Each tween group's TweenName equals its object's name, which is the tween string
            // itself.
            Add<dfTweenGroup>(panel, tween).GetComponent<dfTweenGroup>().TweenName = tween;
        }
        // The controller is added after the tweens but before any children the caller adds to the
        // returned panel.
        panel.AddComponent<T>();
        return panel;
    }

    /// Children of the given names, each with a T (a UI particle system goes on a particle system with its renderer); returns the last
    internal static GameObject Add<T>(GameObject parent, params string[] names) where T : Component
    {
        // The result stays null when no names are given, and only the last child created is
        // returned.
        GameObject child = null;
        foreach (string name in names)
        {
            child = new GameObject(name);
            // The child is parented before its component is added, so the component is added to an
            // object already placed in the tree.
            child.transform.parent = parent.transform;
            // A UIParticleSystem gets a ParticleSystem and a Renderer on its object first; every
            // other T is added on its own.
            if (typeof(T) == typeof(UIParticleSystem))
            {
                child.AddComponent<ParticleSystem>();
                child.AddComponent<Renderer>();
            }
            child.AddComponent<T>();
        }
        return child;
    }
}
