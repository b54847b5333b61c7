using UnityEngine;

public class HangerUIMainScreen_MechScreen : HangerUIMainScreenBase {

	//texture for the Unequpped Passive Ability
	public Texture2D UnequppedPassiveAbilityIcon;

	//texture for the Unequpped Active Ability
	public Texture2D UnequppedActiveAbilityIcon;

	//The Progress Bar for showing the current health
	private dfProgressBar MechHealthBar;

	//The Label that lists the numeric value of "current health / max health"
	private dfLabel MechHealthLabel;

	//The Button to perform a "Full Repair"
	private dfButton RepairButton;

	//The Label that lists the amount of health to repair with the "Full Repair"
	//also has thet out-of-scrap text
	//also has the full-health text
	private dfLabel RepairButtonText;

	//Icons for showing which weapons we have currently equiped 
	private dfTextureSprite EquipedWeaponAIcon;
	private dfTextureSprite EquipedWeaponBIcon;
	private dfTextureSprite EquipedEvasionIcon;
	private dfTextureSprite EquipedShieldsIcon;

	//Icons for showing which Passive Abilities we have currently equiped
	private dfTextureSprite EquipedPassiveAbilityAIcon;
	private dfTextureSprite EquipedPassiveAbilityBIcon;
	private dfTextureSprite EquipedPassiveAbilityCIcon;
	private dfTextureSprite EquipedPassiveAbilityDIcon;
	
	//Icons for showing which Weapon/Shield/Move/Passive Abilities we have currently equiped
	private dfTextureSprite EquipedWeaponAPassiveAbilityIcon;
	private dfTextureSprite EquipedWeaponBPassiveAbilityIcon;
	private dfTextureSprite EquipedShieldPassiveAbilityIcon;
	private dfTextureSprite EquipedMovementPassiveAbilityIcon;
	
	//Icons for showing which Active Abilities we have currently equiped
	private dfTextureSprite EquipedActiveAbilityAIcon;
	private dfTextureSprite EquipedActiveAbilityBIcon;
	private dfTextureSprite EquipedActiveAbilityCIcon;
	private dfTextureSprite EquipedActiveAbilityDIcon;


	//The tooltip data for what's equiped on weapon A
	private WeaponToolTipData WeaponAIconTooltipData;

	//The tooltip data for what's equiped on weapon B
	private WeaponToolTipData WeaponBIconTooltipData;
	
	//The tooltip data for what's equiped on the Evasion
	private MovementToolTipData EvasionIconTooltipData;

	//The tooltip data for what's equiped on the Shield
	private ShieldToolTipData ShieldsIconTooltipData;
	
	//The tooltip data for what's equiped on a Boost Slot
	private PassiveAbilityToolTipData PassiveAbilityATooltipData;
	
	//The tooltip data for what's equiped on a Boost Slot
	private PassiveAbilityToolTipData PassiveAbilityBTooltipData;
	
	//The tooltip data for what's equiped on a Boost Slot
	private PassiveAbilityToolTipData PassiveAbilityCTooltipData;
	
	//The tooltip data for what's equiped on a Boost Slot
	private PassiveAbilityToolTipData PassiveAbilityDTooltipData;
	
	//The tooltip data for what's equiped on a Boost Slot
	private PassiveAbilityToolTipData WeaponAPassiveAbilityTooltipData;
	
	//The tooltip data for what's equiped on a Boost Slot
	private PassiveAbilityToolTipData WeaponBPassiveAbilityTooltipData;
	
	//The tooltip data for what's equiped on a Boost Slot
	private PassiveAbilityToolTipData ShieldPassiveAbilityTooltipData;
	
	//The tooltip data for what's equiped on a Boost Slot
	private PassiveAbilityToolTipData MovementPassiveAbilityTooltipData;
	
	//The tooltip data for what's equiped on an Active Ability Slot
	private ActiveAbilityToolTipData ActiveAbilityATooltipData;
	
	//The tooltip data for what's equiped on an Active Ability Slot
	private ActiveAbilityToolTipData ActiveAbilityBTooltipData;
	
	//The tooltip data for what's equiped on an Active Ability Slot
	private ActiveAbilityToolTipData ActiveAbilityCTooltipData;
	
	//The tooltip data for what's equiped on an Active Ability Slot
	private ActiveAbilityToolTipData ActiveAbilityDTooltipData;

	//The rosette shown on tab 0 that we've got some new blueprints to look at.
	private dfSprite NewBlueprintsRosette;
	
	//The rosette shown on tab 1 that we've got some new equipment to look at.
	private dfSprite NewEquipmentRosette;
	
	//The rosette shown on tab 2 that we've got some new active abilities to look at.
	private dfSprite NewActiveAbilityRosette;
	
	//The rosette shown on tab 3 that we've got some new passive abilities to look at.
	private dfSprite NewPassiveAbilityRosette;

	//Portraits and Names for when we're on the mech view
	private dfTextureSprite CommanderPortrait;
	private dfLabel CommanderName;
	private dfTextureSprite IroncastPortrait;
	private dfLabel IroncastName;

	//Localization Strings for the Repair Button 
	private L11nId MechRepairButtonRepairAmount;
	private L11nId MechRepairButtonOutOfScrap;
	private L11nId MechRepairButtonHealthFull;

	//The Particle system on the left of the screen, reminding us we're low on health
	private UIParticleSystem HangarLowHealthPS;

	//The particle system on the button to go to the map screen
	//this gets turned off when we're hiding the screen
	private UIParticleSystem GoToMapScrenButtonPS;

	/// <summary>
	/// Set by OnBeforeHideScreen and cleared by OnBeforeShowScreen and InitScreenSpecific. While it
	/// is set, UpdateScreen hides the new-content rosettes and turns off the map button particles.
	/// </summary>
	private bool hidingScreen;

	/// <summary>
	/// Every child looked up here must exist by exactly this name somewhere under this screen's
	/// transform. Renaming an object in the scene breaks the lookup. Some names differ from the
	/// field names: the evasion icon is "EvasionBIcon", and slot A tooltips are read from the
	/// "...AFrame" objects, while slots B to D use "...Button" objects.
	/// </summary>
	protected override void InitScreenSpecific ()
	{
		//Grab our localization ID's
		MechRepairButtonRepairAmount = new L11nId ("HanagerMechRepairButtonRepairAmount");
		// These keys must match entries in the localization tables exactly, including the
		// "Hanager" spelling.
		MechRepairButtonOutOfScrap = new L11nId ("HanagerMechRepairButtonOutOfScrap");
		MechRepairButtonHealthFull = new L11nId ("HanagerMechRepairButtonHealthFull");

		MechHealthBar = GameUtils.FindChildOfTransformRecursive (this.transform, "MechHealthBar").GetComponent<dfProgressBar>();
		MechHealthLabel = GameUtils.FindChildOfTransformRecursive (this.transform, "MechHealthText").GetComponent<dfLabel>();

		RepairButton = GameUtils.FindChildOfTransformRecursive (this.transform, "RepairButton").GetComponent<dfButton>();
		RepairButtonText = GameUtils.FindChildOfTransformRecursive (this.transform, "RepairButtonText").GetComponent<dfLabel>();

		EquipedWeaponAIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "WeaponAIcon").GetComponent<dfTextureSprite>();
		EquipedWeaponBIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "WeaponBIcon").GetComponent<dfTextureSprite>();
		EquipedEvasionIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "EvasionBIcon").GetComponent<dfTextureSprite>();
		EquipedShieldsIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "ShieldsIcon").GetComponent<dfTextureSprite>();

		EquipedPassiveAbilityAIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "BoosterA").GetComponent<dfTextureSprite>();
		EquipedPassiveAbilityBIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "BoosterB").GetComponent<dfTextureSprite>();
		EquipedPassiveAbilityCIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "BoosterC").GetComponent<dfTextureSprite>();
		EquipedPassiveAbilityDIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "BoosterD").GetComponent<dfTextureSprite>();
		EquipedWeaponAPassiveAbilityIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "WeaponABoosterIcon").GetComponent<dfTextureSprite>();
		EquipedWeaponBPassiveAbilityIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "WeaponBBoosterIcon").GetComponent<dfTextureSprite>();
		EquipedShieldPassiveAbilityIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "ShieldBoosterIcon").GetComponent<dfTextureSprite>();
		EquipedMovementPassiveAbilityIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "EvasionBoosterIcon").GetComponent<dfTextureSprite>();

		EquipedActiveAbilityAIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "ActiveAbilityA").GetComponent<dfTextureSprite>();
		EquipedActiveAbilityBIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "ActiveAbilityB").GetComponent<dfTextureSprite>();
		EquipedActiveAbilityCIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "ActiveAbilityC").GetComponent<dfTextureSprite>();
		EquipedActiveAbilityDIcon = GameUtils.FindChildOfTransformRecursive (this.transform, "ActiveAbilityD").GetComponent<dfTextureSprite>();

		WeaponAIconTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "WeaponASystemButton").GetComponent<WeaponToolTipData>();
		WeaponBIconTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "WeaponBSystemButton").GetComponent<WeaponToolTipData>();
		EvasionIconTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "EvasionSystemButton").GetComponent<MovementToolTipData>();
		ShieldsIconTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "ShieldSystemButton").GetComponent<ShieldToolTipData>();
		
		PassiveAbilityATooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "BoosterAFrame").GetComponent<PassiveAbilityToolTipData>();
		PassiveAbilityBTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "BoosterBButton").GetComponent<PassiveAbilityToolTipData>();
		PassiveAbilityCTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "BoosterCButton").GetComponent<PassiveAbilityToolTipData>();
		PassiveAbilityDTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "BoosterDButton").GetComponent<PassiveAbilityToolTipData>();
		WeaponAPassiveAbilityTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "WeaponABoosterButton").GetComponent<PassiveAbilityToolTipData>();
		WeaponBPassiveAbilityTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "WeaponBBoosterButton").GetComponent<PassiveAbilityToolTipData>();
		ShieldPassiveAbilityTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "ShieldBoosterButton").GetComponent<PassiveAbilityToolTipData>();
		MovementPassiveAbilityTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "EvasionBoosterButton").GetComponent<PassiveAbilityToolTipData>();

		ActiveAbilityATooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "ActiveAbilityAFrame").GetComponent<ActiveAbilityToolTipData>();
		ActiveAbilityBTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "ActiveAbilityBButton").GetComponent<ActiveAbilityToolTipData>();
		ActiveAbilityCTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "ActiveAbilityCButton").GetComponent<ActiveAbilityToolTipData>();
		ActiveAbilityDTooltipData = GameUtils.FindChildOfTransformRecursive (this.transform, "ActiveAbilityDButton").GetComponent<ActiveAbilityToolTipData>();

		NewBlueprintsRosette = GameUtils.FindChildOfTransformRecursive (this.transform, "NewBlueprintsRosette").GetComponent<dfSprite>();
		NewEquipmentRosette = GameUtils.FindChildOfTransformRecursive (this.transform, "NewEquipmentRosette").GetComponent<dfSprite>();
		NewActiveAbilityRosette = GameUtils.FindChildOfTransformRecursive (this.transform, "NewActiveAbilityRosette").GetComponent<dfSprite>();
		NewPassiveAbilityRosette = GameUtils.FindChildOfTransformRecursive (this.transform, "NewPassiveAbilityRosette").GetComponent<dfSprite>();

		CommanderPortrait = GameUtils.FindChildOfTransformRecursive (this.transform, "CommanderPortrait").GetComponent<dfTextureSprite>();
		CommanderName = GameUtils.FindChildOfTransformRecursive (this.transform, "CommanderName").GetComponent<dfLabel>();
		
		IroncastPortrait = GameUtils.FindChildOfTransformRecursive (this.transform, "IroncastPortrait").GetComponent<dfTextureSprite>();
		IroncastName = GameUtils.FindChildOfTransformRecursive (this.transform, "IroncastName").GetComponent<dfLabel>();

		// InitScreenSpecific snaps this effect's opacity straight to 0 or 1 from the current
		// health, so the per-frame fade in UpdateScreen does not visibly run when the screen first
		// appears.
		HangarLowHealthPS = GameUtils.FindChildOfTransformRecursive (this.transform, "HangarLowHealthVFX").GetComponent<UIParticleSystem>();
		GoToMapScrenButtonPS = GameUtils.FindChildOfTransformRecursive (this.transform, "MapButtonActiveParticleSystem").GetComponent<UIParticleSystem>();

		//Set the particle to be either 1 or 0 depending on your current health. This is just short-cutting
		//so we don't have to do a fade in/out
		HangarLowHealthPS.ParticleOpacity = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth < PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth ? 1.0f : 0.0f;

		//reset our hiding flag
		hidingScreen = false;
	}

	/// <summary>
	/// Runs every update and rebuilds all health, repair, equipment, portrait and rosette state
	/// from PlayerCampaignData. Anything written to these widgets elsewhere is overwritten on the
	/// next call.
	/// </summary>
	protected override void UpdateScreen ()
	{
		//if our health is quartered or less, turn the health text red

		bool isLowHealth = (PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth / PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth) >= 4;

		//Activate "Mech Screen" Objects
		MechHealthLabel.Text = string.Format("[color {2}]{0} / {1}[/color]",
		                                     PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth,
		                                     PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth,
			                                 isLowHealth ? "#920000" : "#ffe3a8");

		// The bar range is set on every update, so it follows changes to max health.
		MechHealthBar.MinValue = 0;
		MechHealthBar.Value = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth;
		MechHealthBar.MaxValue = PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth;

		//figure out what the health increase after a repair would be:
		int healthIncriment = ParentController.CalculateHealthToRepairOnClickRepair();

		// The button is enabled only when a repair would add health. When it is disabled, the
		// label below shows one of two status texts instead of the repair amount.
		RepairButton.IsEnabled = healthIncriment > 0;

		if (RepairButton.IsEnabled) {
			RepairButtonText.Text = string.Format("[color #432f12]{0}[/color] [sprite ScrapIcon][color #432f12]{1}[/color]", 
			                                      MechRepairButtonRepairAmount.GetLocalisedString (),
			                                      healthIncriment);
		} else {
			// Zero scrap is tested before anything else, so a mech at full health with no scrap
			// also shows the out-of-scrap text. The health-full text appears only when the button
			// is disabled and some scrap is left.
			if (PlayerCampaignData.Instance.CurrentScrap == 0) {
				RepairButtonText.Text = string.Format("[color #a6752d]{0}[/color]",
				                                      MechRepairButtonOutOfScrap.GetLocalisedString());
			}
			else {
				RepairButtonText.Text = string.Format("[color #a6752d]{0}[/color]",
				                                      MechRepairButtonHealthFull.GetLocalisedString());
			}
		}

		//if our Mech Health is lower than the full possible health, fade in our low health PS
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth < PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth) {
			// The fade rate is 2 per second, so going from 0 to 1 takes about 0.5 seconds (for
			// example, 30 frames at 60 fps). Clamp01 keeps the opacity in 0..1. Any damage at all,
			// not only the red-text low-health case, fades the effect in.
			HangarLowHealthPS.ParticleOpacity = Mathf.Clamp01(HangarLowHealthPS.ParticleOpacity + (Time.deltaTime * 2.0f));
		}
		else {
			HangarLowHealthPS.ParticleOpacity = Mathf.Clamp01(HangarLowHealthPS.ParticleOpacity - (Time.deltaTime * 2.0f));
		}

		//set the icons up for the equipment
		EquipedWeaponAIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition.WeaponIcon;
		// The subsystem definitions are read with no null check. Each weapon, movement and shield
		// slot is expected to always hold a definition here.
		EquipedWeaponBIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition.WeaponIcon;
		EquipedEvasionIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_Definition.MovementIcon;
		EquipedShieldsIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_Definition.ShieldIcon;

		// Tooltip data for the four subsystem buttons is refreshed from the current definitions on
		// every update.
		WeaponAIconTooltipData.SetTooltipDataAsUnequippedWeapon (PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition);
		WeaponBIconTooltipData.SetTooltipDataAsUnequippedWeapon (PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition);
		ShieldsIconTooltipData.SetTooltipDataAsUnequippedShield (PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_Definition);
		EvasionIconTooltipData.SetTooltipDataAsUnequippedMovement (PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_Definition);

		//Set Commander Portrait and Name
		CommanderPortrait.Texture = PlayerCampaignData.Instance.PlayerCommander.CommanderSmallCharSelectPortrait;
		// The commander and mech names and portraits are also reassigned on every update.
		CommanderName.Text = PlayerCampaignData.Instance.PlayerCommander.GetCommanderFullName();

		//Set Mech Portrait and Name
		IroncastPortrait.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_Chassis.MechIcon;
		IroncastName.Text = PlayerCampaignData.Instance.PlayerMech.MechName;

		//iterate over the passive ability abilties slots and figure out if there's someting inside them or not.
		//Use that to set the icons and the tooltip data.
		SetPassiveAbilityIcons();
		// Subsystem boosters are kept apart from the four general passive slots, and each one is
		// refreshed on its own.
		SetSubsystemPassiveAbilityIcons();

		//iterate over the active ability abilties slots and figure out if there's someting inside them or not.
		//Use that to set the icons and the tooltip data.
		SetActiveAbilityIcons();

		//Set the new content roesttes
		if (!hidingScreen)
		{
			// Each rosette is shown only while its matching list of new content is non-empty.
			NewBlueprintsRosette.IsVisible = PlayerCampaignData.Instance.NewBlueprints.Count > 0;
			// The equipment tab rosette covers both new equipment and new equipment abilities.
			NewEquipmentRosette.IsVisible = (PlayerCampaignData.Instance.NewEquipment.Count > 0 || PlayerCampaignData.Instance.NewEquipmentAbilities.Count > 0);
			NewActiveAbilityRosette.IsVisible = PlayerCampaignData.Instance.NewActiveAbilities.Count > 0;
			NewPassiveAbilityRosette.IsVisible = PlayerCampaignData.Instance.NewPassiveAbilities.Count > 0;
			
			// This is assigned on every update, so the map button particles come back as soon as
			// the screen stops hiding.
			GoToMapScrenButtonPS.ParticleOpacity = 1.0f;
		}
		else
		{
			// While hiding, the rosettes stay off no matter how many new items there are, and they
			// come back only after OnBeforeShowScreen clears the flag.
			NewBlueprintsRosette.IsVisible = false;
			NewEquipmentRosette.IsVisible = false;
			NewActiveAbilityRosette.IsVisible = false;
			NewPassiveAbilityRosette.IsVisible = false;

			GoToMapScrenButtonPS.ParticleOpacity = 0.0f;
		}

	}

	/// <summary>
	/// Clears the hiding flag so the next UpdateScreen shows the rosettes and map button particles
	/// again.
	/// </summary>
	protected override void OnBeforeShowScreen ()
	{
		//reset our hiding flag
		hidingScreen = false;
	}
	
	/// <summary>
	/// From here until the next show, UpdateScreen keeps the rosettes and map button particles off
	/// while the screen hides.
	/// </summary>
	protected override void OnBeforeHideScreen ()
	{
		//make note of the fact we're hiding the screen
		hidingScreen = true;
	}

	/* SetPassiveAbilityIcons takes PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities and sets the icons
	 * and tooltip data in the dialog UI based on that data.
	*/
	private void SetPassiveAbilityIcons()
	{
		//grab the first slot
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0])
		{
			//we have something, set the icon and the tooltip data.
			EquipedPassiveAbilityAIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0].AbilityIcon;
			// This method reads indices 0 to 3, so the general passive ability list must always
			// hold at least four entries, with empty slots left as null or false.
			PassiveAbilityATooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0];
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedPassiveAbilityAIcon.Texture = UnequppedPassiveAbilityIcon;
			// The slots are refreshed on every update, so clearing the tooltip here stops an
			// unequipped ability from staying on the tooltip.
			PassiveAbilityATooltipData.AbilityData = null;
		}

		//grab the second slot
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[1])
		{
			//we have something, set the icon and the tooltip data.
			EquipedPassiveAbilityBIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[1].AbilityIcon;
			PassiveAbilityBTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[1];
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedPassiveAbilityBIcon.Texture = UnequppedPassiveAbilityIcon;
			PassiveAbilityBTooltipData.AbilityData = null;
		}

		//grab the third slot
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[2])
		{
			//we have something, set the icon and the tooltip data.
			EquipedPassiveAbilityCIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[2].AbilityIcon;
			PassiveAbilityCTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[2];
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedPassiveAbilityCIcon.Texture = UnequppedPassiveAbilityIcon;
			PassiveAbilityCTooltipData.AbilityData = null;
		}

		//grab the fourth slot
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[3])
		{
			//we have something, set the icon and the tooltip data.
			EquipedPassiveAbilityDIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[3].AbilityIcon;
			PassiveAbilityDTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[3];
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedPassiveAbilityDIcon.Texture = UnequppedPassiveAbilityIcon;
			PassiveAbilityDTooltipData.AbilityData = null;
		}
	}

	/* SetSubsystemPassiveAbilityIcons takes PlayerCampaignData.Instance.PlayerMechData.Sub****_EquippedPassiveAbility and sets the icons
	 * and tooltip data in the dialog UI based on that data.
	*/
	private void SetSubsystemPassiveAbilityIcons()
	{
		//grab the weapon A passive ability
		if (PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility)
		{
			//we have something, set the icon and the tooltip data.
			EquipedWeaponAPassiveAbilityIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility.AbilityIcon;
			WeaponAPassiveAbilityTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility;
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedWeaponAPassiveAbilityIcon.Texture = UnequppedPassiveAbilityIcon;
			// Subsystem boosters use the same unequipped icon as the general passive slots.
			WeaponAPassiveAbilityTooltipData.AbilityData = null;
		}

		//grab the weapon B passive ability
		if (PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility)
		{
			//we have something, set the icon and the tooltip data.
			EquipedWeaponBPassiveAbilityIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility.AbilityIcon;
			WeaponBPassiveAbilityTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility;
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedWeaponBPassiveAbilityIcon.Texture = UnequppedPassiveAbilityIcon;
			WeaponBPassiveAbilityTooltipData.AbilityData = null;
		}

		//grab the Shield Passive Ability
		if (PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility)
		{
			//we have something, set the icon and the tooltip data.
			EquipedShieldPassiveAbilityIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility.AbilityIcon;
			ShieldPassiveAbilityTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility;
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedShieldPassiveAbilityIcon.Texture = UnequppedPassiveAbilityIcon;
			ShieldPassiveAbilityTooltipData.AbilityData = null;
		}

		//grab the movement passive ability
		if (PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility)
		{
			//we have something, set the icon and the tooltip data.
			EquipedMovementPassiveAbilityIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility.AbilityIcon;
			MovementPassiveAbilityTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility;
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedMovementPassiveAbilityIcon.Texture = UnequppedPassiveAbilityIcon;
			MovementPassiveAbilityTooltipData.AbilityData = null;
		}
	}
	
	/* SetActiveAbilityIcons takes PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities and sets the icons
	 * and tooltip data in the dialog UI based on that data.
	*/
	private void SetActiveAbilityIcons()
	{
		//grab the first slot
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[0])
		{
			//we have something, set the icon and the tooltip data.
			EquipedActiveAbilityAIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[0].AbilityIcon;
			// This method reads indices 0 to 3, so the active ability list must always hold at
			// least four entries. Empty slots fall back to UnequppedActiveAbilityIcon.
			ActiveAbilityATooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[0];
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedActiveAbilityAIcon.Texture = UnequppedActiveAbilityIcon;
			ActiveAbilityATooltipData.AbilityData = null;
		}
		
		//grab the second slot
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[1])
		{
			//we have something, set the icon and the tooltip data.
			EquipedActiveAbilityBIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[1].AbilityIcon;
			ActiveAbilityBTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[1];
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedActiveAbilityBIcon.Texture = UnequppedActiveAbilityIcon;
			ActiveAbilityBTooltipData.AbilityData = null;
		}

		//grab the third slot
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[2])
		{
			//we have something, set the icon and the tooltip data.
			EquipedActiveAbilityCIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[2].AbilityIcon;
			ActiveAbilityCTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[2];
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedActiveAbilityCIcon.Texture = UnequppedActiveAbilityIcon;
			ActiveAbilityCTooltipData.AbilityData = null;
		}

		//grab the fourth slot
		if (PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[3])
		{
			//we have something, set the icon and the tooltip data.
			EquipedActiveAbilityDIcon.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[3].AbilityIcon;
			ActiveAbilityDTooltipData.AbilityData = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[3];
		}
		else
		{
			//we do not have something, set the icon to the unequpped icon and make
			//sure the tooltip data is null
			EquipedActiveAbilityDIcon.Texture = UnequppedActiveAbilityIcon;
			ActiveAbilityDTooltipData.AbilityData = null;
		}
	}

	/*Event Handlers from Scene*/
	public void OnOpenWorkshopButtonClicked ()
	{
		//open the dialog to the Projectile Weapons Tab
		ParentController.DialogUIController.ShowWorkshopScreenDialog (DialogUI_WorkshopDialog.EquipmentTabID.ProjectileWeapon);
	}

	/// <summary>
	/// The button is enabled only when CalculateHealthToRepairOnClickRepair reports more than 0, so
	/// a click normally happens only when there is health to restore.
	/// </summary>
	public void OnRepairMechButtonClicked ()
	{
		//repair the mech to full
		ParentController.RepairPlayerMech ();
	}

	public void OnPassiveAbilitySlotButtonClicked ()
	{
		// One handler serves all four general passive slots, so the dialog opens without knowing
		// which slot was clicked.
		ParentController.DialogUIController.ShowPassiveBoosterSelectionDialog ();
	}

	public void OnActiveAbilitySlotButtonClicked ()
	{
		// One handler serves all four active ability slots, so the dialog opens without knowing
		// which slot was clicked.
		ParentController.DialogUIController.ShowActiveAbilitySelectionDialog ();
	}

	public void OnWeaponASlotButtonClicked ()
	{
		// Only Projectile and Energy weapons open a selection tab. Any other weapon type makes
		// this click do nothing.
		switch (PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition.WeaponType)
		{
			case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
				ParentController.DialogUIController.ShowSystemSelectionScreenDialog (DialogUI_SystemSelectDialog.EquipmentTabID.ProjectileWeapon);
				break;
			case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
				ParentController.DialogUIController.ShowSystemSelectionScreenDialog (DialogUI_SystemSelectDialog.EquipmentTabID.EnergyWeapon);
				break;
			default:
				break;
		}
	}

	public void OnWeaponBSlotButtonClicked ()
	{
		// This mirrors weapon A and opens the same tabs, chosen by weapon B's own type.
		switch (PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition.WeaponType)
		{
			case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
				ParentController.DialogUIController.ShowSystemSelectionScreenDialog (DialogUI_SystemSelectDialog.EquipmentTabID.ProjectileWeapon);
				break;
			case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
				ParentController.DialogUIController.ShowSystemSelectionScreenDialog (DialogUI_SystemSelectDialog.EquipmentTabID.EnergyWeapon);
				break;
			default:
				break;
		}
	}

	public void OnEvasionSlotButtonClicked ()
	{
		// Unlike the weapon slots, evasion always opens the same tab whatever its definition.
		ParentController.DialogUIController.ShowSystemSelectionScreenDialog (DialogUI_SystemSelectDialog.EquipmentTabID.Evasion);
	}

	public void OnShieldsSlotButtonClicked ()
	{
		ParentController.DialogUIController.ShowSystemSelectionScreenDialog (DialogUI_SystemSelectDialog.EquipmentTabID.Shield);
	}




	public void OnWeaponAAbilitySlotButtonClicked ()
	{
		// Both weapon slots open the same WeaponAbilites tab. Which weapon the chosen ability goes
		// to is not set from here.
		ParentController.DialogUIController.ShowWeaponSkillSelectionScreenDialog (DialogUI_WeaponSkillSelectDialog.AbilityTabID.WeaponAbilites);
	}
	
	public void OnWeaponBAbilitySlotButtonClicked ()
	{
		// This opens the same tab as weapon A's ability slot.
		ParentController.DialogUIController.ShowWeaponSkillSelectionScreenDialog (DialogUI_WeaponSkillSelectDialog.AbilityTabID.WeaponAbilites);
	}

	public void OnEvasionAbilitySlotButtonClicked ()
	{
		ParentController.DialogUIController.ShowWeaponSkillSelectionScreenDialog (DialogUI_WeaponSkillSelectDialog.AbilityTabID.EvasionAbilites);
	}
	
	public void OnShieldsAbilitySlotButtonClicked ()
	{
		ParentController.DialogUIController.ShowWeaponSkillSelectionScreenDialog (DialogUI_WeaponSkillSelectDialog.AbilityTabID.ShieldAbilites);
	}

	/// <summary>
	/// The hide flag is set through OnBeforeHideScreen, not in this handler.
	/// </summary>
	public void OnMapScreenButtonClicked ()
	{
		ParentController.SwitchMainScreens ();
	}



}
