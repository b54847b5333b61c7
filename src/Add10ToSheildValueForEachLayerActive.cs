using UnityEngine;
using System;

[AbilityLogicEditorHelper("Active Abilities/Add 10 To Shield Value For Each Layer Active", "For Each Shield Layer Active, shield valye is boosed by 10 For Two Turns")]
public class Add10ToSheildValueForEachLayerActive : AbilityLogicBase, IAbilityEffectBase, IAbilityEffect_Mod_ShieldValue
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

        // The first owner turn start drops this to 1 and the second to 0, which ends the ability.
        turnCount = 2;

        SoundSettings.PlaySound("special_enhanced_shields");
    }

    protected override void OnAbilityDeactivated()
    {
        // The listener exists only while the ability runs, so turn starts are not counted after it
        // ends.
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return OwnerMechData.ShieldSubsystem_CurrentHealth > 0 && OwnerMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield;
    }

    protected override void OnAbilityUpdate()
    {

    }

    public void ApplyShieldValueModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, ref int currentShieldValue, bool isBeenCalculatedForUI)
    {
        /* This function will be executed twice. Once in the Additive stage and once in the Multiplicative pass
         */

        //Check the current mech ID matches the mech who owns the ability, ignore passes to the function otherwise (I'm assuming that the owner (mechID) changes when powerups are hijacked for example).
        if (owningMechID != OwnerMechData.MechUniqueID)
        {
            // Only the owning mech's shield value is changed.
            return;
        }

        //Apply any modifications that you want to the shield value... remember, you will be passed an abilityFunctionPass that sais you're in either your addtive or multiplicative pass. Pick what you need to do accordingly.
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // Applied in the additive pass only. It reads the current level on each call, so level
            // 3 adds 30 and level 0 adds nothing.
            currentShieldValue += 10 * OwnerMechData.Mech_CurrentShieldLevel;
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
