/*
 * Halves the enemy's shield value and armour percentage until the owner's turn ends. Activation
 * registers a turn end listener. Both modifiers act in the multiplicative pass, and only on values
 * belonging to the enemy. The owner's turn end deactivates the ability, which removes the
 * listener.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Reduce Armour or Shield by 50%", "For the rest of the turn, enemy armour or shield is reduced by 50%")]
public class ReduceOpponentsShieldsOrArmourStrengthBy50Percent : AbilityLogicBase, IAbilityEffect_Mod_ShieldValue, IAbilityEffect_Mod_ArmourPercentage
{
    

    public ReduceOpponentsShieldsOrArmourStrengthBy50Percent()
    {

    }

    protected override void OnAbilityInit()
    {
       
    }

    protected override void OnAbilityShutdown()
    {
       
    }

    protected override void OnAbilityActivated()
    {
        EventManager.Instance.AddListener<OnTurnEndEvent>(OnTurnEnd);

        SoundSettings.PlaySound("special_shield_dampener");
    }


    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnTurnEndEvent>(OnTurnEnd);
    }


    protected override bool CheckAbilityActivationConditions()
    {

        return true;
    }

    protected override void OnAbilityUpdate()
    {
        
    }

    public void ApplyShieldValueModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, ref int currentShieldValue, bool isBeenCalculatedForUI)
    {
        if(owningMechID != EnemyMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // Rounded down: a shield value of 45 becomes 22. The UI flag is not checked, so
            // displayed values are halved too.
            currentShieldValue = Mathf.FloorToInt(currentShieldValue * 0.5f);
        }

    }

    public void ApplyArmourPercentageModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, ref int currentArmourPercentage, bool isBeenCalculatedForUI)
    {
        if(owningMechID != EnemyMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // Also rounded down: an armour percentage of 35 becomes 17.
            currentArmourPercentage = Mathf.FloorToInt(currentArmourPercentage * 0.5f);
        }

    }

    private void OnTurnEnd(OnTurnEndEvent e)
    {
        // The enemy's turn end is ignored.
        if(e.IdOfMechEndingTurn == OwnerMechData.MechUniqueID)
        {
            DeactivateAbility();
        }
    }

}
