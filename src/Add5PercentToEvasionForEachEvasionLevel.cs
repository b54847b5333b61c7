using UnityEngine;
using System;

[AbilityLogicEditorHelper("Active Abilities/Add 5% To Evasion For Each Drive Layer Active", "For Each Drive Level Active, Evasion 5% For Two Turns")]
public class Add5PercentToEvasionForEachEvasionLevel : AbilityLogicBase, IAbilityEffectBase, IAbilityEffect_Mod_EvasionPercentage
{
    /// <summary>
    /// Number of owner turn starts remaining before the ability ends.
    /// </summary>
    int turnCount;

    protected override void OnAbilityInit()
    {

    }

    protected override void OnAbilityShutdown()
    {

    }

    protected override void OnAbilityActivated()
    {
        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);

        // Ends on the second owner turn start, counting 2 → 1 → 0.
        turnCount = 2;

        SoundSettings.PlaySound("special_enhanced_evasion");
    }

    protected override void OnAbilityDeactivated()
    {
        // The listener exists only while the ability runs, so turn starts are not counted after it
        // ends.
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
    }

    protected override bool CheckAbilityActivationConditions()
    {
        // Needs the movement subsystem to still have health.
        return OwnerMechData.MovementSubsystem_CurrentHealth > 0;
    }

    protected override void OnAbilityUpdate()
    {

    }

    public void ApplyShieldValueModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, ref int currentShieldValue, bool isBeenCalculatedForUI)
    {

    }

    public void ApplyEvasionPercentageModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, ref int currentEvasionPercentage, bool isBeenCalculatedForUI)
    {
        /* This function will be executed twice. Once in the Additive stage and once in the Multiplicative pass
         */

        //Check the current mech ID matches the mech who owns the ability, ignore passes to the function otherwise (I'm assuming that the owner (mechID) changes when powerups are hijacked for example).
        if (owningMechID != OwnerMechData.MechUniqueID)
        {
            // Only the owning mech's evasion is changed.
            return;
        }

        //Apply any modifications that you want to the evasion percentage... remember, you will be passed an abilityFunctionPass that sais you're in either your addtive or multiplicative pass. Pick what you need to do accordingly.
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // Applied in the additive pass only. Movement level 4 adds 20 percentage points; level
            // 0 adds nothing.
            currentEvasionPercentage += 5 * OwnerMechData.Mech_CurrentMovementLevel;
        }
    }

    private void OnTurnStart(OnTurnStartEvent e)
    {
        //Test to see if we're running to a duration, e.g. for a given length of time
        if (e.IdOfPlayerStartingTurn == OwnerMechData.MechUniqueID)
        {
            turnCount--;

            if (turnCount <= 0)
            {
                DeactivateAbility();
            }
        }
    }
}
