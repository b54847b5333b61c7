/*
 * Shows the player mech's equipped passive abilities as eight icons in a panel that slides in and
 * out. InitPanel has to run before anything else: it finds the show and hide tween groups, the
 * eight sprites, their tooltip components and the toggle button by child name, and it hooks the
 * tween-finished and click events. SetPlayerData supplies the mech, and Update then copies the
 * four general passive slots and the four subsystem passives into icon textures and tooltip data
 * every frame. The doingTween flag is set by a click and cleared by either tween-completion
 * handler, so clicks are dropped while a slide runs; panelOpen records the direction of the last
 * slide.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlayerPassiveAbilityPanel : MonoBehaviour
{
	private dfTextureSprite GeneralPassiveAIcon = null;
	private dfTextureSprite GeneralPassiveBIcon = null;
	private dfTextureSprite GeneralPassiveCIcon = null;
	private dfTextureSprite GeneralPassiveDIcon = null;
	private dfTextureSprite GeneralWeaponAIcon = null;
	private dfTextureSprite GeneralWeaponBIcon = null;
	private dfTextureSprite GeneralShieldIcon = null;
	private dfTextureSprite GeneralDrivesIcon = null;

	private PassiveAbilityToolTipData GeneralPassiveATooltipData = null;
	private PassiveAbilityToolTipData GeneralPassiveBTooltipData = null;
	private PassiveAbilityToolTipData GeneralPassiveCTooltipData = null;
	private PassiveAbilityToolTipData GeneralPassiveDTooltipData = null;
	private PassiveAbilityToolTipData GeneralWeaponATooltipData = null;
	private PassiveAbilityToolTipData GeneralWeaponBTooltipData = null;
	private PassiveAbilityToolTipData GeneralShieldTooltipData = null;
	private PassiveAbilityToolTipData GeneralDrivesTooltipData = null;

	private dfButton ShowHideButton = null;
	private dfTweenGroup PanelShowTween = null;
	private dfTweenGroup PanelHideTween = null;

	/// <summary>
	/// True from a button click until a tween reports completion; the click handler ignores input
	/// while it is set.
	/// </summary>
	private bool doingTween = false;
	private bool panelOpen = false;

	/// <summary>
	/// Null until SetPlayerData is called; while it is null, Update leaves the icons and tooltips
	/// as they were.
	/// </summary>
	private MechData targetMechData = null;

	/// <summary>
	/// Only stores the reference, with no refresh here; passing null stops Update from touching the
	/// panel.
	/// </summary>
	public void SetPlayerData(MechData playerMechData)
	{
		targetMechData = playerMechData;
	}

	public void InitPanel()
	{
		List<dfTweenGroup> allTweenList = new List<dfTweenGroup>();
		// Collects every tween group in the panel's hierarchy so the two slides can be picked out
		// by name.
		GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(transform,allTweenList);
		// Single throws if no tween or more than one tween carries this name, so each tween name
		// must be unique under this panel.
		PanelShowTween = allTweenList.Where(x => x.TweenName == "PlayerPassiveBuffShow").Single();
		PanelHideTween = allTweenList.Where(x => x.TweenName == "PlayerPassiveBuffHide").Single();
		// These handlers clear doingTween; without them, every click after the first would be
		// ignored.
		PanelShowTween.TweenCompleted += new TweenNotification(PanelShowTweenComplete);
		PanelHideTween.TweenCompleted += new TweenNotification(PanelHideTweenComplete);


		// The child names are the only link between the scene layout and the eight slots, so
		// renaming an object in the scene breaks the lookup here.
		GeneralPassiveAIcon = GameUtils.FindChildOfTransformRecursive(transform,"PlayerGeneralPassiveA").GetComponent<dfTextureSprite>();
		GeneralPassiveBIcon = GameUtils.FindChildOfTransformRecursive(transform,"PlayerGeneralPassiveB").GetComponent<dfTextureSprite>();
		GeneralPassiveCIcon = GameUtils.FindChildOfTransformRecursive(transform,"PlayerGeneralPassiveC").GetComponent<dfTextureSprite>();
		GeneralPassiveDIcon = GameUtils.FindChildOfTransformRecursive(transform,"PlayerGeneralPassiveD").GetComponent<dfTextureSprite>();
		GeneralWeaponAIcon = GameUtils.FindChildOfTransformRecursive(transform,"PlayerAugmentationsWeaponA").GetComponent<dfTextureSprite>();
		GeneralWeaponBIcon = GameUtils.FindChildOfTransformRecursive(transform,"PlayerAugmentationsWeaponB").GetComponent<dfTextureSprite>();
		GeneralShieldIcon = GameUtils.FindChildOfTransformRecursive(transform,"PlayerAugmentationsShield").GetComponent<dfTextureSprite>();
		GeneralDrivesIcon = GameUtils.FindChildOfTransformRecursive(transform,"PlayerAugmentationsDrives").GetComponent<dfTextureSprite>();

		// Each icon object must also carry a tooltip component, because Update writes to all eight
		// every frame.
		GeneralPassiveATooltipData = GeneralPassiveAIcon.GetComponent<PassiveAbilityToolTipData>();
		GeneralPassiveBTooltipData = GeneralPassiveBIcon.GetComponent<PassiveAbilityToolTipData>();
		GeneralPassiveCTooltipData = GeneralPassiveCIcon.GetComponent<PassiveAbilityToolTipData>();
		GeneralPassiveDTooltipData = GeneralPassiveDIcon.GetComponent<PassiveAbilityToolTipData>();
		GeneralWeaponATooltipData = GeneralWeaponAIcon.GetComponent<PassiveAbilityToolTipData>();
		GeneralWeaponBTooltipData = GeneralWeaponBIcon.GetComponent<PassiveAbilityToolTipData>();
		GeneralShieldTooltipData = GeneralShieldIcon.GetComponent<PassiveAbilityToolTipData>();
		GeneralDrivesTooltipData = GeneralDrivesIcon.GetComponent<PassiveAbilityToolTipData>();

		ShowHideButton = GameUtils.FindChildOfTransformRecursive(transform,"BuffPanelButton").GetComponent<dfButton>();
		// A click is the only way the panel toggles itself; HidePanelIfVisible is the only other
		// path, and it can only close.
		ShowHideButton.Click += new MouseEventHandler(ShowHideButton_Click);
	}

	/// <summary>
	/// Closes the panel without checking doingTween, so it can cut off a show slide; it leaves
	/// doingTween as it is, and a click during this hide slide is accepted.
	/// </summary>
	public void HidePanelIfVisible()
	{
		if(panelOpen)
		{
			// The opposite tween is stopped and this one reset before playing, so the slide starts
			// from its beginning and does not fight the other tween.
			PanelShowTween.Stop();
			PanelHideTween.Reset();
			PanelHideTween.Play();
			panelOpen = false;
			SoundSettings.PlaySound(SoundSettings.GameSFX.BattleUI_CloseAbilitiesMenu);
		}
	}

	/// <summary>
	/// Example: with the panel closed, a click plays the show tween and sets panelOpen and
	/// doingTween to true. A second click before the show tween completes is ignored.
	/// </summary>
	void ShowHideButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(!doingTween)
		{
			if(panelOpen)
			{
					PanelShowTween.Stop();
					PanelHideTween.Reset();
					PanelHideTween.Play();
					SoundSettings.PlaySound(SoundSettings.GameSFX.BattleUI_CloseAbilitiesMenu);
			}
			else
			{
				PanelHideTween.Stop();
				PanelShowTween.Reset();
				PanelShowTween.Play();
				SoundSettings.PlaySound(SoundSettings.GameSFX.BattleUI_OpenAbilitiesMenu);
			}
			panelOpen = !panelOpen;
			doingTween = true;
		}
	}

	/// <summary>
	/// Re-enables clicks and marks all eight sprites for redraw once the panel has finished sliding
	/// in; the hide handler does not redraw.
	/// </summary>
	void PanelShowTweenComplete( dfTweenPlayableBase sender)
	{
		doingTween = false;
		GeneralPassiveAIcon.Invalidate();
		GeneralPassiveBIcon.Invalidate();
		GeneralPassiveCIcon.Invalidate();
		GeneralPassiveDIcon.Invalidate();
		GeneralWeaponAIcon.Invalidate();
		GeneralWeaponBIcon.Invalidate();
		GeneralShieldIcon.Invalidate();
		GeneralDrivesIcon.Invalidate();		
	}

	void PanelHideTweenComplete( dfTweenPlayableBase sender)
	{
		doingTween = false;
	}

	/// <summary>
	/// Runs every frame with no change check, so a change to the mech's equipment appears on the
	/// next frame.
	/// </summary>
	void Update()
	{
		if(targetMechData == null)
			return;

		// Indices 0 to 3 of the general passive list map to icons A to D, so the list needs at
		// least four entries. An empty slot (null) gives the sprite a null texture.
		GeneralPassiveAIcon.Texture = (targetMechData.Mech_EquippedGeneralPassiveAbilities[0] != null ? targetMechData.Mech_EquippedGeneralPassiveAbilities[0].AbilityIcon : null);
		GeneralPassiveBIcon.Texture = (targetMechData.Mech_EquippedGeneralPassiveAbilities[1] != null ? targetMechData.Mech_EquippedGeneralPassiveAbilities[1].AbilityIcon : null);
		GeneralPassiveCIcon.Texture = (targetMechData.Mech_EquippedGeneralPassiveAbilities[2] != null ? targetMechData.Mech_EquippedGeneralPassiveAbilities[2].AbilityIcon : null);
		GeneralPassiveDIcon.Texture = (targetMechData.Mech_EquippedGeneralPassiveAbilities[3] != null ? targetMechData.Mech_EquippedGeneralPassiveAbilities[3].AbilityIcon : null);
		GeneralWeaponAIcon.Texture = (targetMechData.WeaponASubsystem_EquippedPassiveAbility != null ? targetMechData.WeaponASubsystem_EquippedPassiveAbility.AbilityIcon : null);
		GeneralWeaponBIcon.Texture = (targetMechData.WeaponBSubsystem_EquippedPassiveAbility != null ? targetMechData.WeaponBSubsystem_EquippedPassiveAbility.AbilityIcon : null);
		GeneralShieldIcon.Texture = (targetMechData.ShieldSubsystem_EquippedPassiveAbility != null ? targetMechData.ShieldSubsystem_EquippedPassiveAbility.AbilityIcon : null);
		GeneralDrivesIcon.Texture = (targetMechData.MovementSubsystem_EquippedPassiveAbility != null ? targetMechData.MovementSubsystem_EquippedPassiveAbility.AbilityIcon : null);
		
		// The tooltip gets the same ability object as its icon, or null for an empty slot.
		GeneralPassiveATooltipData.AbilityData = targetMechData.Mech_EquippedGeneralPassiveAbilities[0];
		GeneralPassiveBTooltipData.AbilityData = targetMechData.Mech_EquippedGeneralPassiveAbilities[1];
		GeneralPassiveCTooltipData.AbilityData = targetMechData.Mech_EquippedGeneralPassiveAbilities[2];
		GeneralPassiveDTooltipData.AbilityData = targetMechData.Mech_EquippedGeneralPassiveAbilities[3];
		GeneralWeaponATooltipData.AbilityData = targetMechData.WeaponASubsystem_EquippedPassiveAbility;
		GeneralWeaponBTooltipData.AbilityData = targetMechData.WeaponBSubsystem_EquippedPassiveAbility;
		GeneralShieldTooltipData.AbilityData = targetMechData.ShieldSubsystem_EquippedPassiveAbility;
		GeneralDrivesTooltipData.AbilityData = targetMechData.MovementSubsystem_EquippedPassiveAbility;
	}

}
