/*
 * Animator for two-legged rigs that maps game actions onto named Animator parameters.
 * OnAnimatorInit decides from each weapon's attachment bone whether weapon A and weapon B sit on
 * the front or back arm. Later fire and shot calls use that to pick the Front- or Back-
 * parameters, and weapons on any other bone are not animated. Each Update sets FrontFootForward
 * from the feet's world positions and clears the one-frame MechHit flag. Walk/idle and
 * death-finish transitions are turned into StartedMoving, EndedMoving and DeathAnimFinished events
 * through the base class.
 */
using UnityEngine;

[MechAnimatorInfo("Standard")]
public class StandardMechAnimator : MechAnimatorBase
{
	public enum WeaponArmLocation
	{
		FrontArm,
		BackArm,
		Other
	}

	public enum WeaponHitAnimAreaID
	{
		FrontArm,
		BackArm,
		Torso,
		Legs
	}

	/// <summary>
	/// Fixed in OnAnimatorInit from the chassis data; Other means no firing parameter is touched.
	/// </summary>
	WeaponArmLocation weaponALocation;
	WeaponArmLocation weaponBLocation;
	Transform FrontFootTransform;
	Transform BackFootTransform;

	public override void ResetAnimations()
	{
		Animator.SetTrigger( "Reset" );
	}

	public override void SetWeaponFiring( MechData.MechSubsystem weaponFiring, bool firing )
	{
		// Subsystems other than WeaponA and WeaponB stay Other and fall through the switch, so the
		// call does nothing.
		WeaponArmLocation weaponLocation = WeaponArmLocation.Other;
		if ( weaponFiring == MechData.MechSubsystem.WeaponA )
		{
			weaponLocation = weaponALocation;
		}
		else if ( weaponFiring == MechData.MechSubsystem.WeaponB )
		{
			weaponLocation = weaponBLocation;
		}

		switch ( weaponLocation )
		{
		case WeaponArmLocation.FrontArm: { Animator.SetBool( "FrontWeaponFiring", firing ); } break;
		case WeaponArmLocation.BackArm: { Animator.SetBool( "BackWeaponFiring", firing ); } break;
		}
	}

	public override void TriggerWeaponShotFired( MechData.MechSubsystem weaponFiring )
	{
		WeaponArmLocation weaponLocation = WeaponArmLocation.Other;
		if ( weaponFiring == MechData.MechSubsystem.WeaponA )
		{
			weaponLocation = weaponALocation;
		}
		else if ( weaponFiring == MechData.MechSubsystem.WeaponB )
		{
			weaponLocation = weaponBLocation;
		}

		switch ( weaponLocation )
		{
		case WeaponArmLocation.FrontArm: { Animator.SetTrigger( "FrontWeaponShotFired" ); } break;
		case WeaponArmLocation.BackArm: { Animator.SetTrigger( "BackWeaponShotFired" ); } break;
		}
	}
	
	public override void TriggerMechHitAnimation( MechData.MechSubsystem subsystemHit )
	{
		
		// Torso is the fallback for any subsystem not listed below.
		WeaponHitAnimAreaID areaHit = WeaponHitAnimAreaID.Torso;
		switch ( subsystemHit )
		{
			case MechData.MechSubsystem.WeaponA: { areaHit = WeaponHitAnimAreaID.FrontArm; } break;
			case MechData.MechSubsystem.WeaponB: { areaHit = WeaponHitAnimAreaID.BackArm; } break;
			case MechData.MechSubsystem.Shield: { areaHit = WeaponHitAnimAreaID.Torso; } break;
			case MechData.MechSubsystem.Movement: { areaHit = WeaponHitAnimAreaID.Legs; } break;
		}
		
		// MechHit stays true only until the next OnAnimatorUpdate resets it. The area ID is passed
		// as a float taken from the enum's order (FrontArm 0, BackArm 1, Torso 2, Legs 3), so a
		// Movement hit sends 3.
		Animator.SetBool( "MechHit", true );
		Animator.SetFloat( "MechHitAreaID", (int)areaHit );
	}


	public override void SetMechWalkSpeed( float speed )
	{
		Animator.SetFloat( "MoveSpeed", speed );
	}

	public override void SetMechDead( bool mechDead )
	{
		Animator.SetBool( "MechDead", mechDead );
	}

	/// <summary>
	/// Compares full-path state hashes on layer 0 (movement) and layer 1 (weapon fire). The
	/// controller therefore needs at least two layers with these state names, and any other state
	/// on either layer counts as busy.
	/// </summary>
	public override bool GetIfMechIsBusyWithAnimations() 
	{ 
		//We're busy if we aren't in moving idle
		if ( (Animator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash( "Movement Layer.Idle" ))
			&& (Animator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash( "Movement Layer.WalkBlendTree" ) ) )
		{
			return true;
		}

		//Or if we are firing
		if ( Animator.GetCurrentAnimatorStateInfo(1).nameHash != Animator.StringToHash( "Weapon Fire Layer.NotFiringState" ) )
		{
			return true;
		}

		return false; 
	}

	protected override void OnAnimatorInit( MechChassisDefinition chassisDataForRig )
	{
		FrontFootTransform = GameUtils.FindChildOfTransformRecursive( transform, "Joint_Front_Leg_Foot" );
		BackFootTransform = GameUtils.FindChildOfTransformRecursive( transform, "Joint_Back_Leg_Foot" );

		weaponALocation = WeaponArmLocation.Other;
		weaponBLocation = WeaponArmLocation.Other;


		string weaponAParentBone = chassisDataForRig.ChassisWeaponAAttachmentPoint.ParentBoneName;
		string weaponBParentBone = chassisDataForRig.ChassisWeaponBAttachmentPoint.ParentBoneName;

		// Shoulder and elbow joints both count as the arm. Weapon B is classified the same way on
		// its own, so both weapons can map to one arm.
		if ( ( weaponAParentBone == "Joint_Front_Arm_Shoulder" ) || ( weaponAParentBone == "Joint_Front_Arm_Elbow" ) )
		{
			weaponALocation = WeaponArmLocation.FrontArm;
		}
		else if ( ( weaponAParentBone == "Joint_Back_Arm_Shoulder" ) || ( weaponAParentBone == "Joint_Back_Arm_Elbow" ) )
		{
			weaponALocation = WeaponArmLocation.BackArm;
		}

		if ( ( weaponBParentBone == "Joint_Front_Arm_Shoulder" ) || ( weaponBParentBone == "Joint_Front_Arm_Elbow" ) )
		{
			weaponBLocation = WeaponArmLocation.FrontArm;
		}
		else if ( ( weaponBParentBone == "Joint_Back_Arm_Shoulder" ) || ( weaponBParentBone == "Joint_Back_Arm_Elbow" ) )
		{
			weaponBLocation = WeaponArmLocation.BackArm;
		}

		// These strings are hashed and compared with the transition hashes the base class polls,
		// so they must match the controller's transition names exactly.
		RegisterAnimTransitionChangeCallback( "Movement Layer.WalkBlendTree -> Movement Layer.Idle", OnChangeFromWalkToIdle );
		RegisterAnimTransitionChangeCallback( "Movement Layer.Idle -> Movement Layer.WalkBlendTree", OnChangeFromIdleToWalk );

		RegisterAnimTransitionChangeCallback( "Movement Layer.Death_Finish -> Movement Layer.DeathEnd", OnDeathAnimFinished );
	}

	protected override void OnAnimatorUpdate()
	{
		float frontFootPos = FrontFootTransform.position.x;
		float backFootPos = BackFootTransform.position.x;

		bool frontFootIsForward = false;
		// If the front foot is turned round (Y near 180°), forward means a larger world x;
		// otherwise it means a smaller one. Example: front x 2 and back x 1 gives true when turned
		// and false when not.
		if ( Mathf.Approximately( FrontFootTransform.rotation.eulerAngles.y, 180.0f ) )
		{
			frontFootIsForward = frontFootPos > backFootPos;
		}
		else
		{
			frontFootIsForward = frontFootPos < backFootPos;
		}

		Animator.SetBool( "FrontFootForward", frontFootIsForward);
		Animator.SetBool( "MechHit", false );

	}

	protected override void OnAnimatorLateUpdate()
	{
	}

	protected override void HandleSpecificAnimationEvent( string eventName )
	{
	}

	void OnChangeFromWalkToIdle( AnimTransitionChangeEvent stateChangeEvent )
	{
		// Only the end of the transition raises the event, once the blend to idle has finished.
		if ( stateChangeEvent == AnimTransitionChangeEvent.EndTransition )
		{
			OnAnimationEventTriggered( "EndedMoving" );
		}
	}

	void OnChangeFromIdleToWalk( AnimTransitionChangeEvent stateChangeEvent )
	{
		if ( stateChangeEvent == AnimTransitionChangeEvent.EndTransition )
		{
			OnAnimationEventTriggered( "StartedMoving" );
		}
	}

	void OnDeathAnimFinished( AnimTransitionChangeEvent stateChangeEvent )
	{
		if ( stateChangeEvent == AnimTransitionChangeEvent.EndTransition )
		{
			OnAnimationEventTriggered( "DeathAnimFinished" );
		}
	}
}
