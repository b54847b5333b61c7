/*
 * Turns game calls for a boss mech into Animator parameters: weapon firing and shots, hits, walk
 * speed, death and reset become bools, floats and triggers. OnAnimatorInit must run before the
 * weapon calls, because it maps each weapon's attachment bone onto the front or back arm, finds
 * the foot joints and registers transition callbacks. The weapon calls read that mapping.
 * OnAnimatorUpdate feeds the foot order back into the Animator, and OnAnimatorLateUpdate clears
 * the hit flag. The callbacks report finished walk, idle and death transitions as named events.
 */
using UnityEngine;
using System;

[MechAnimatorInfoAttribute("BossA")]
public class BossAMechAnimator : MechAnimatorBase
{
    public enum WeaponArmLocation
    {
        FrontArm,
        BackArm,
        Other,
    }
    /// <summary>
    /// Filled by OnAnimatorInit from each weapon's attachment bone; Other makes the weapon calls
    /// for that slot do nothing.
    /// </summary>
    private WeaponArmLocation weaponALocation;
    private WeaponArmLocation weaponBLocation;

    /// <summary>
    /// Values reach the Animator as a float, so FrontArm=0, BackArm=1, Torso=2 and Legs=3;
    /// reordering them changes what the hit animation sees.
    /// </summary>
    public enum WeaponHitAnimAreaID
    {
        FrontArm,
        BackArm,
        Torso,
        Legs,
    }

    private Transform FrontFootTransform;
    private Transform BackFootTransform;

    /// <summary>
    /// float.MaxValue marks that the death countdown has not started; SetMechDead swaps it for 0.8
    /// on its first true call.
    /// </summary>
    private float deathDelay = float.MaxValue;

    #region Public API
    public override void ResetAnimations()
    {
        Animator.SetTrigger("Reset");
    }

    /// <summary>
    /// Any subsystem other than WeaponA or WeaponB throws; a weapon whose bone mapped to Other is
    /// silently ignored.
    /// </summary>
    public override void SetWeaponFiring(MechData.MechSubsystem weaponFiring, bool firing)
    {
        WeaponArmLocation armLocation = WeaponArmLocation.Other;
        if (weaponFiring == MechData.MechSubsystem.WeaponA)
        {
            armLocation = weaponALocation;
        }
        else if(weaponFiring == MechData.MechSubsystem.WeaponB)
        {
            armLocation = weaponBLocation;
        }
        else
        {
            throw new InvalidOperationException("Invalid weapon subsystem");
        }
        switch (armLocation)
        {
            case WeaponArmLocation.FrontArm:
                Animator.SetBool("FrontWeaponFiring", firing);
                break;
            case WeaponArmLocation.BackArm:
                Animator.SetBool("BackWeaponFiring", firing);
                break;
            case WeaponArmLocation.Other:
                break;
        }
    }

    public override void TriggerWeaponShotFired(MechData.MechSubsystem weaponFiring)
    {
        WeaponArmLocation armLocation = WeaponArmLocation.Other;
        if (weaponFiring == MechData.MechSubsystem.WeaponA)
        {
            armLocation = weaponALocation;
        }
        else if (weaponFiring == MechData.MechSubsystem.WeaponB)
        {
            armLocation = weaponBLocation;
        }
        else
        {
            throw new InvalidOperationException("Invalid weapon subsystem");
        }

        // Same lookup as SetWeaponFiring, but fires a one-shot trigger per shot instead of holding
        // a bool.
        switch (armLocation)
        {
            case WeaponArmLocation.FrontArm:
                Animator.SetTrigger("FrontWeaponShotFired");
                break;
            case WeaponArmLocation.BackArm:
                Animator.SetTrigger("BackWeaponShotFired");
                break;
            case WeaponArmLocation.Other:
                break;
        }
    }

    public override void TriggerMechHitAnimation(MechData.MechSubsystem subsystemHit)
    {
        // The hit area follows the weapon slot, not weaponALocation: WeaponA always reads as
        // FrontArm. Subsystems without a case keep Torso.
        WeaponHitAnimAreaID AnimAreaID = WeaponHitAnimAreaID.Torso;
        switch (subsystemHit)
        {
            case MechData.MechSubsystem.WeaponA:
                AnimAreaID = WeaponHitAnimAreaID.FrontArm;
                break;
            case MechData.MechSubsystem.WeaponB:
                AnimAreaID = WeaponHitAnimAreaID.BackArm;
                break;
            case MechData.MechSubsystem.Shield:
                AnimAreaID = WeaponHitAnimAreaID.Torso;
                break;
            case MechData.MechSubsystem.Movement:
                AnimAreaID = WeaponHitAnimAreaID.Legs;
                break;
        }
        // OnAnimatorLateUpdate resets MechHit to false, so it stays true only until that next
        // call.
        Animator.SetBool("MechHit", true);
        Animator.SetFloat("MechHitAreaID", (float)AnimAreaID);
    }

    public override void SetMechWalkSpeed(float speed)
    {
        Animator.SetFloat("MoveSpeed", speed);
    }

    /// <summary>
    /// The countdown advances only by Time.deltaTime per call, so this must be called repeatedly.
    /// For example, at 0.02 s per call, MechDead turns true on about the 40th call. The false
    /// branch does not reset deathDelay, so once the countdown has expired, a later true sets
    /// MechDead at once.
    /// </summary>
    public override void SetMechDead(bool mechDead)
    {
        if (mechDead)
        {
            if (deathDelay == float.MaxValue)
            {
                deathDelay = 0.8f;
            }

            if (deathDelay > 0)
            {
                deathDelay -= Time.deltaTime;
            }

            if(deathDelay <= 0)
            {
                Animator.SetBool("MechDead", true);
            }
        }
        else
        {
            Animator.SetBool("MechDead", false);
        }
    }

    public override bool GetIfMechIsBusyWithAnimations()
    {
        // Reports not busy only when layer 0 is idle or walking, layer 1 is not firing and layer 2
        // is in its normal state. The strings are hashed full layer.state paths and must match the
        // controller's names exactly, or this always reports busy.
        if ((Animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Movement Layer.Idle") ||
            Animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Movement Layer.WalkBlendTree")) &&

            Animator.GetCurrentAnimatorStateInfo(1).nameHash == Animator.StringToHash("Weapon Fire Layer.NotFiringState") &&
            Animator.GetCurrentAnimatorStateInfo(2).nameHash == Animator.StringToHash("HitAdditonLayer.Normal"))
        {
            return false;
        }
        return true;
    }
    #endregion

    #region Animator overrides
    protected override void OnAnimatorInit(MechChassisDefinition chassisDataForRig)
    {
        // Both feet are looked up by joint name under this object; OnAnimatorUpdate reads them.
        FrontFootTransform = GameUtils.FindChildOfTransformRecursive(this.transform, "Joint_Front_Leg_Foot_Near");
        BackFootTransform = GameUtils.FindChildOfTransformRecursive(this.transform, "Joint_Front_Leg_Foot_Far");

        weaponALocation = WeaponArmLocation.Other;
        weaponBLocation = WeaponArmLocation.Other;

        string chassisAAttachBone = chassisDataForRig.ChassisWeaponAAttachmentPoint.ParentBoneName;
        string chassisBAttachBone = chassisDataForRig.ChassisWeaponBAttachmentPoint.ParentBoneName;

        // A shoulder or elbow bone on either arm picks that arm; any other bone leaves the weapon
        // as Other.
        if(chassisAAttachBone == "Joint_Front_Arm_Shoulder" ||
           chassisAAttachBone == "Joint_Front_Arm_Elbow")
        {
            weaponALocation = WeaponArmLocation.FrontArm;
        }
        else if(chassisAAttachBone == "Joint_Back_Arm_Shoulder" ||
                chassisAAttachBone == "Joint_Back_Arm_Elbow")
        {
            weaponALocation = WeaponArmLocation.BackArm;
        }

        if (chassisBAttachBone == "Joint_Front_Arm_Shoulder" ||
           chassisBAttachBone == "Joint_Front_Arm_Elbow")
        {
            weaponBLocation = WeaponArmLocation.FrontArm;
        }
        else if (chassisBAttachBone == "Joint_Back_Arm_Shoulder" ||
                chassisBAttachBone == "Joint_Back_Arm_Elbow")
        {
            weaponBLocation = WeaponArmLocation.BackArm;
        }

        // Transition keys use the 'Source -> Destination' form with full layer paths; each
        // callback turns the end of its transition into a named animation event.
        RegisterAnimTransitionChangeCallback("Movement Layer.WalkBlendTree -> Movement Layer.Idle", OnChangeFromWalkToIdle);
        RegisterAnimTransitionChangeCallback("Movement Layer.Idle -> Movement Layer.WalkBlendTree", OnChangeFromIdleToWalk);
        RegisterAnimTransitionChangeCallback("Movement Layer.Death -> Movement Layer.DeathEnd", OnDeathAnimFinished);
    }

    protected override void OnAnimatorUpdate()
    {
        // Compares the world x of the two feet. When the front foot's y rotation is about 180
        // degrees, a smaller x counts as forward: front x 2 and back x 1 gives true at 0 degrees
        // and false at 180.
        float frontFootPos = FrontFootTransform.transform.position.x;
        float backFootPos = BackFootTransform.transform.position.x;
        bool frontFootForward;
        if(Mathf.Approximately(FrontFootTransform.rotation.eulerAngles.y, 180f))
        {
            frontFootForward = frontFootPos < backFootPos;
        }
        else
        {
            frontFootForward = frontFootPos > backFootPos;
        }
        Animator.SetBool("FrontFootForward", frontFootForward);
    }

    protected override void OnAnimatorLateUpdate()
    {
        Animator.SetBool("MechHit", false);
    }

    protected override void HandleSpecificAnimationEvent(string eventName)
    {
        //Only use this is something cant be hooked up to a state change or timing thats required cant be done in script
    }
    #endregion

    #region Animation state change callbacks
    private void OnChangeFromWalkToIdle(AnimTransitionChangeEvent stateChangeEvent)
    {
        // Only EndTransition is forwarded, so EndedMoving fires once the blend into Idle is
        // complete; other transition phases are ignored.
        if (stateChangeEvent == AnimTransitionChangeEvent.EndTransition)
        {
            OnAnimationEventTriggered("EndedMoving");
        }
    }

    private void OnChangeFromIdleToWalk(AnimTransitionChangeEvent stateChangeEvent)
    {
        if (stateChangeEvent == AnimTransitionChangeEvent.EndTransition)
        {
            OnAnimationEventTriggered("StartedMoving");
        }
    }

    private void OnDeathAnimFinished(AnimTransitionChangeEvent stateChangeEvent)
    {
        if (stateChangeEvent == AnimTransitionChangeEvent.EndTransition)
        {
            OnAnimationEventTriggered("DeathAnimFinished");
        }
    }
    #endregion
}
