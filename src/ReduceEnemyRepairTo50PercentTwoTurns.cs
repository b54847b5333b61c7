/*
 * Halves the percentage of maximum health the enemy restores when repairing, until two of the
 * owner's turns have started. Activation sets the counter to 2 and registers a turn start
 * listener. The repair modifier halves the enemy's percentage in the multiplicative pass, and the
 * countdown handler deactivates the ability.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Reduce Enemy Repair To 50% for Two Turns", "Enemy repair systems are disabled for 2 of there turns")]
public class ReduceEnemyRepairTo50PercentTwoTurns : AbilityLogicBase, IAbilityEffect_Mod_HealthGainedOnRepair
{
    /// <summary>
    /// Owner turn starts left before the effect ends; reset to 2 on each activation.
    /// </summary>
    private int turnCount;

    public ReduceEnemyRepairTo50PercentTwoTurns()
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
        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);
        turnCount = 2;
        SoundSettings.PlaySound("special_scramble_enemy_repair");
    }

  

    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
        
    }


    protected override bool CheckAbilityActivationConditions()
    {
        return true;
    }

    protected override void OnAbilityUpdate()
    {
        
    }

    public void ApplyHealthPercentageGainedOnRepairModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystemToRepair, ref int percentOfMaxHealthToHeal)
    {
        if(owningMechID != EnemyMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // Rounded down: a 25% repair becomes 12%, and 1% becomes 0.
            percentOfMaxHealthToHeal = Mathf.FloorToInt(percentOfMaxHealthToHeal * 0.5f);
        }
        
    }

    private void OnTurnStart(OnTurnStartEvent e)
    {
        if (e.IdOfPlayerStartingTurn == OwnerMechData.MechUniqueID)
        {
            // Enemy turn starts do not count; the effect ends on the second owner turn start.
            turnCount -= 1;
            if (turnCount <= 0)
            {
                DeactivateAbility();
            }
        }
    }
}
