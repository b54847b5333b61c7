/*
 * Carries the weapon a tooltip describes and, when that weapon is equipped, the mech that owns it.
 * WeaponToolTip reads WeaponOwnerMechData to decide whether ability modifiers apply.
 * CanActivateToolTip stays false until one of the two weapon setters supplies a weapon.
 */
using UnityEngine;

public class WeaponToolTipData : ToolTipDataBase
{
	public WeaponSubsystemDefinition WeaponSubsystemForTooltip { get; private set; }
	public MechData WeaponOwnerMechData { get; private set; }
	public WeaponSubsystemDefinition EquippedWeaponASubsystemForTooltip { get; private set; }
	public WeaponSubsystemDefinition EquippedWeaponBSubsystemForTooltip { get; private set; }

	public bool ShowComparasonToCurrentlyEquippedWep;

	/// <summary>
	/// Only WeaponA and WeaponB are accepted. Any other slot throws, after the owner has already
	/// been stored.
	/// </summary>
	public void SetTooltipDataAsEquippedWeapon(MechData weaponOwnerMechData, MechData.MechSubsystem weaponSubsystemID) 
	{
		WeaponOwnerMechData = weaponOwnerMechData;
		switch (weaponSubsystemID)
		{
			case MechData.MechSubsystem.WeaponA:
			{
				WeaponSubsystemForTooltip = weaponOwnerMechData.WeaponASubsystem_Definition;
				break;
			}
			case MechData.MechSubsystem.WeaponB:
			{
				WeaponSubsystemForTooltip = weaponOwnerMechData.WeaponBSubsystem_Definition;
				break;
			}
			default:
			{
				throw new System.InvalidOperationException("Invalid weapon ID");
			}
		}// end switch
	}

	/// <summary>
	/// Clearing the owner makes WeaponToolTip show base values with no ability modifiers.
	/// </summary>
	public void SetTooltipDataAsUnequippedWeapon(WeaponSubsystemDefinition weaponData) 
	{
		WeaponSubsystemForTooltip = weaponData;
		WeaponOwnerMechData = null;
	}

	public void SetEquippedWeaponAData(WeaponSubsystemDefinition weaponData) 
	{
		EquippedWeaponASubsystemForTooltip = weaponData;
	}

	public void SetEquippedWeaponBData(WeaponSubsystemDefinition weaponData) 
	{
		EquippedWeaponBSubsystemForTooltip = weaponData;
	}

	protected override void OnStartImpl() 
	{
		WeaponSubsystemForTooltip = null;
	}

	public override bool CanActivateToolTip()
	{
		return WeaponSubsystemForTooltip != null;
	}
}
