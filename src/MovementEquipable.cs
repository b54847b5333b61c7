/*
 * Six abilities here work only when equipped to a mech's Movement subsystem. Some change values
 * through modifier interfaces (evasion, overdrive chance, energy cost and coolant cost), and some
 * add resources when the owning mech's turn ends. Each one checks the subsystem in three places:
 * OnAbilityActivated throws if it is not Movement, CheckAbilityActivationConditions returns the
 * same test, and every modifier or event handler returns early unless the test holds. Modifiers
 * also compare the mech ID they are given with the owner's ID, since they can be called for any
 * mech, and they act only in the additive pass. The turn-end abilities subscribe to the turn-end
 * event on activation and unsubscribe on deactivation.
 */
using UnityEngine;
using System;


//evasion percentage based


[AbilityLogicEditorHelper("Evasion Equipable Abilities/Boost Evasion By 5%", "When Equipped to a Movement System, Boosts all Evasion by 5% when moving")]
public class BoostEvasionByFivePercent : AbilityLogicBase, IAbilityEffect_Mod_EvasionPercentage
{ 
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        // Equipping this ability to any other subsystem raises an exception here; it does not
        // quietly do nothing.
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            throw new InvalidOperationException("This ability must be equipped to a Movement System");

    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Movement;
    }

    protected override void OnAbilityUpdate()
    {
    }

  

    /// <summary>
    /// This is called for each mech's evasion calculation, so the ID check keeps the bonus on the
    /// owner's mech. isBeenCalculatedForUI is not read, so the value shown in the UI and the value
    /// used in play get the same bonus.
    /// </summary>
    public void ApplyEvasionPercentageModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, ref int currentEvasionPercentage, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (owningMechID != OwnerMechData.MechUniqueID)
            return;

        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            return;

        //are we the first pass
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            //is the mech moving
            if (OwnerMechData.Mech_IsMechMoving)
            {
                // This adds flat percentage points rather than scaling: 10% evasion becomes 15%. A
                // mech that is not moving gets nothing, even while the ability is active.
                currentEvasionPercentage += 5;
            }
        }
    }
}


//overdrive base


[AbilityLogicEditorHelper("Evasion Equipable Abilities/Boost Evasion Overdrive Chance by 5%", "Overdrive chance for equippmed movement is increased by 5%")]
public class BoostEvasionCritBy5Percent : AbilityLogicBase, IAbilityEffect_Mod_OverdriveChance
{
	protected override void OnAbilityInit ()
	{
	}

	protected override void OnAbilityShutdown ()
	{
	}

	protected override void OnAbilityActivated ()
	{
		if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
			throw new InvalidOperationException("This ability must be equipped to a Movement System");

	}

	protected override void OnAbilityDeactivated ()
	{
	}

	protected override bool CheckAbilityActivationConditions ()
	{
		return SubsystemAbilityOwner == MechData.MechSubsystem.Movement;
	}

	protected override void OnAbilityUpdate ()
	{
	}



    /// <summary>
    /// Three filters must all pass: the call must be for the owner's mech, the ability must sit on
    /// Movement, and the overdrive chance being computed must be Movement's own. Overdrive chances
    /// for other subsystems are left unchanged.
    /// </summary>
    public void ApplyOverdriveChanceModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystemCalculatingOverdriveChanceFor, ref float currentOverdriveChance)
    {
        //is this ability for this mech?
        if (owningMechID != OwnerMechData.MechUniqueID)
            return;

        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            return;

        if (subsystemCalculatingOverdriveChanceFor != MechData.MechSubsystem.Movement)
            return;

        //are we in the first pass?
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // This adds 0.05 to a float chance; for example, 0.10 becomes 0.15. Nothing in this
            // method caps the result.
            currentOverdriveChance += 0.05f;
        }
    }
}



//Gain Energy/Coolant


[AbilityLogicEditorHelper("Evasion Equipable Abilities/If Mech Moving, Gain 1 Energy at end of turn", "When Equipped to a Movement System, gives the player 1 bonus energy if moving at the end of turn")]
public class GenerateOneEnergyPerTurnWhileMechMoving : AbilityLogicBase
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            throw new InvalidOperationException("This ability must be equipped to a Movement System");

        // This subscription pairs with the removal in OnAbilityDeactivated. Without that removal,
        // the handler would keep running after the ability is turned off.
        EventManager.Instance.AddListener<OnTurnEndEvent>(OnTurnEnd);
    }

    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnTurnEndEvent>(OnTurnEnd);
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Movement;
    }

    protected override void OnAbilityUpdate()
    {
    }



    /// <summary>
    /// This receives turn-end events for every mech, so it first matches IdOfMechEndingTurn against
    /// the owner. Movement is read at turn end, so only a mech that is still moving at that point
    /// gets the energy.
    /// </summary>
    void OnTurnEnd(OnTurnEndEvent e)
    {
        //is this for my mech?
        if (OwnerMechData.MechUniqueID != e.IdOfMechEndingTurn)
            return;

        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            return;

        //if we are moving
        if(OwnerMechData.Mech_IsMechMoving)
        {
            // This adds one energy directly to the owner's data for each qualifying turn end. No
            // maximum is checked here.
            OwnerMechData.Mech_CurrentEnergyAmount += 1;
        }
    }
}

[AbilityLogicEditorHelper("Evasion Equipable Abilities/If Mech Moving, Gain 2 Coolant at end of turn", "When Equipped to a Movement System, gives the player 2 bonus coolant if moving at the end of turn")]
public class GenerateTwoCoolantPerTurnWhileMechMoving : AbilityLogicBase
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            throw new InvalidOperationException("This ability must be equipped to a Movement System");

        EventManager.Instance.AddListener<OnTurnEndEvent>(OnTurnEnd);
    }

    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnTurnEndEvent>(OnTurnEnd);
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Movement;
    }

    protected override void OnAbilityUpdate()
    {
    }


    /// <summary>
    /// This follows the same turn-end flow as the energy ability, but grants coolant instead.
    /// </summary>
    void OnTurnEnd(OnTurnEndEvent e)
    {
        //is this for my mech?
        if (OwnerMechData.MechUniqueID != e.IdOfMechEndingTurn)
            return;

        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            return;

        //if we are moving
        if (OwnerMechData.Mech_IsMechMoving)
        {
            // For example, coolant 5 becomes 7 at the end of a turn in which the mech is moving.
            OwnerMechData.Mech_CurrentCoolantAmount += 2;
        }
    }
}

[AbilityLogicEditorHelper("Evasion Equipable Abilities/Activate movement system -1 Energy, +1 coolant", "When Equipped to a Movement System, whenever you activate the system it will cost one less energy at the cost of 1 additional coolant")]
public class ReduceMovementEnergyCostByOneIncreaseHeatByOne : AbilityLogicBase, IAbilityEffect_Mod_CoolantUsage, IAbilityEffect_Mod_EnergyUsage
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            throw new InvalidOperationException("This ability must be equipped to a Movement System");
    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Movement;
    }

    protected override void OnAbilityUpdate()
    {
    }

    /// <summary>
    /// The coolant and energy interfaces are called separately, so the +1 coolant and the −1 energy
    /// are applied independently. Each requires the owner's mech, an ability equipped to Movement,
    /// and a cost being computed for Movement.
    /// </summary>
    public void ApplyCoolantUsageModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentCoolantUsage, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (owningMechID != OwnerMechData.MechUniqueID)
            return;

        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            return;

        //is this effecting the movement system?
        if (subsystem != MechData.MechSubsystem.Movement)
            return;

        //are we the first pass
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            currentCoolantUsage += 1;
        }

    }

    public void ApplyEnergyUsageModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentEnergyUsage, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (owningMechID != OwnerMechData.MechUniqueID)
            return;

        if (SubsystemAbilityOwner != MechData.MechSubsystem.Movement)
            return;

        //is this effecting the movement system?
        if (subsystem != MechData.MechSubsystem.Movement)
            return;

        //are we the first pass
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // An energy cost of 3 becomes 2. A cost of 0 becomes -1, because nothing in this
            // method clamps it.
            currentEnergyUsage -= 1;
        }

    }

}
