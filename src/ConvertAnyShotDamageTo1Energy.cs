using UnityEngine;
using System;
using System.Linq;

[AbilityLogicEditorHelper("Active Abilities/Covert Any Shot Damage To Shields To 1 Energy", "Until the start of your next turn, For any damage absorbed by your shields from a single shot is converted into 1 energy")]
public class ConvertAnyShotDamageTo1Energy : AbilityLogicBase, IAbilityEffectBase, IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields
{
    private ParticleSystem ShieldEffectPS;

    protected override void OnAbilityInit()
    {
        // Requires OtherCustomParticleEffect to have at least one entry.
        ShieldEffectPS = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[0])).GetComponent<ParticleSystem>();

        ShieldEffectPS.Clear(true);
        ShieldEffectPS.Stop(true);

        //Parent particle effect to the rig bone...grab it
        Transform bone = GameUtils.FindChildOfTransformRecursive(OwnerWorldMech.transform, OwnerMechData.Mech_Chassis.ChassisMainParticleParentBone);
        ShieldEffectPS.transform.parent = bone;
        // Placed at the bone, 20 units lower on z, and it then moves with the bone.
        ShieldEffectPS.transform.position = new Vector3(bone.position.x, bone.position.y, bone.position.z - 20.0f);
    }

    protected override void OnAbilityShutdown()
    {

    }

    protected override void OnAbilityActivated()
    {
        // Lasts until the owner's next turn start.
        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);

        ShieldEffectPS.Play(true);

        SoundSettings.PlaySound("special_kinetic_conversion");
    }

    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);

        ShieldEffectPS.Stop(true);
    }

    protected override bool CheckAbilityActivationConditions()
    {
        // Shields must be up to activate. The energy gain checks this again on every shot.
        return OwnerMechData.Mech_HasShieldsUp;
    }

    protected override void OnAbilityUpdate()
    {

    }

    private void OnTurnStart(OnTurnStartEvent e)
    {
        // Only the owner's own turn start ends it; the enemy's turn does not.
        if (e.IdOfPlayerStartingTurn == OwnerMechData.MechUniqueID)
        {
            DeactivateAbility();
        }
    }

    public void OnWeaponCalculatingDamageAfterShields(Guid idOfMechFiring, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, int damageAbsorbedByShieldsForWeaponAArea, int damageAbsorbedByShieldsForWeaponBArea, int damageAbsorbedByShieldsForShieldArea, int damageAbsorbedByShieldsForMovementArea, ref int finalDamageToWeaponAArea, ref int finalDamageToWeaponBArea, ref int finalDamageToShieldArea, ref int finalDamageToMovementArea)
    {
        /* This function will be executed twice. Once in the Additive stage and once in the Multiplicative pass
         */

        //Check the current mech ID matches the mech who is firing at the owner mech
        if (idOfMechFiring != EnemyMechData.MechUniqueID)
        {
            return;
        }

        //Apply any modifications that you want to the damage done... remember, you will be passed an abilityFunctionPass that sais you're in either your addtive or multiplicative pass. Pick what you need to do accordingly.
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // Total damage absorbed across all four areas. Any positive total gives exactly 1
            // energy per call, so 3+0+2+0 = 5 still gives 1. Final damage is left unchanged.
            int totalDamageToShields = damageAbsorbedByShieldsForWeaponAArea + damageAbsorbedByShieldsForWeaponBArea + damageAbsorbedByShieldsForShieldArea + damageAbsorbedByShieldsForMovementArea;

            //Check the mech actually has shields on
            if (OwnerMechData.Mech_HasShieldsUp && totalDamageToShields > 0)
            {
                //Give extra energy
                OwnerMechData.Mech_CurrentEnergyAmount += 1;
            }
        }
    }
}
