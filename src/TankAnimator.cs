/*
 * Animator for tank rigs, where weapons mount on a front or top turret and wheel spin is driven by
 * root motion rather than by animation. OnAnimatorInit maps each weapon's attachment bone to a
 * turret and finds the wheel joints. It also subscribes to root motion and registers the same
 * walk, idle and death transition callbacks as the legged animator. Each root-motion report
 * advances two wrapped wheel angles, and LateUpdate writes them to the wheel joints and clears
 * MechHit. Firing calls for subsystems other than the two weapons throw.
 */
using UnityEngine;

[MechAnimatorInfo("Tank")]
public class TankAnimator : MechAnimatorBase
{
	public enum WeaponTurretLocation
	{
		FrontTurret,
		TopTurret,
		Other
	}

	WeaponTurretLocation weaponALocation;
	WeaponTurretLocation weaponBLocation;

	/// <summary>
	/// Degrees kept in [0, 360), advanced only by OnRootMotionRecieved.
	/// </summary>
	float LargeWheelRot = 0;
	float SmallWheelsRot = 0;

	Transform LargeWheelTransform;
	Transform SmallWheelATransform;
	Transform SmallWheelBTransform;
	Transform SmallWheelCTransform;

	public override void ResetAnimations()
	{
		Animator.SetTrigger( "Reset" );
	}

	public override void SetWeaponFiring( MechData.MechSubsystem weaponFiring, bool firing )
	{
		WeaponTurretLocation weaponLocation = WeaponTurretLocation.Other;
		if ( weaponFiring == MechData.MechSubsystem.WeaponA )
		{
			weaponLocation = weaponALocation;
		}
		else if ( weaponFiring == MechData.MechSubsystem.WeaponB )
		{
			weaponLocation = weaponBLocation;
		}
		else
		{
			// Here a non-weapon subsystem is rejected with an exception rather than ignored.
			throw new System.InvalidOperationException( "Invalid weapon subsystem" );
		}

		switch ( weaponLocation )
		{
		case WeaponTurretLocation.FrontTurret: { Animator.SetBool( "FrontWeaponFiring", firing ); } break;
		// The top turret drives the Animator's Back- parameters.
		case WeaponTurretLocation.TopTurret: { Animator.SetBool( "BackWeaponFiring", firing ); } break;
		}
	}

	public override void TriggerWeaponShotFired( MechData.MechSubsystem weaponFiring )
	{
		WeaponTurretLocation weaponLocation = WeaponTurretLocation.Other;
		if ( weaponFiring == MechData.MechSubsystem.WeaponA )
		{
			weaponLocation = weaponALocation;
		}
		else if ( weaponFiring == MechData.MechSubsystem.WeaponB )
		{
			weaponLocation = weaponBLocation;
		}
		else
		{
			throw new System.InvalidOperationException( "Invalid weapon subsystem" );
		}

		switch ( weaponLocation )
		{
		case WeaponTurretLocation.FrontTurret: { Animator.SetTrigger( "FrontWeaponShotFired" ); } break;
		case WeaponTurretLocation.TopTurret: { Animator.SetTrigger( "BackWeaponShotFired" ); } break;
		}
	}
	
	public override void TriggerMechHitAnimation( MechData.MechSubsystem subsystemHit )
	{
		// Which subsystem was hit is ignored; there is only the one flag, cleared again in
		// OnAnimatorLateUpdate.
		Animator.SetBool( "MechHit", true );
	}

	public override void SetMechWalkSpeed( float speed )
	{
		Animator.SetFloat( "MoveSpeed", speed );
	}

	public override void SetMechDead( bool mechDead )
	{
		Animator.SetBool( "MechDead", mechDead );
	}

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
		weaponALocation = WeaponTurretLocation.Other;
		weaponBLocation = WeaponTurretLocation.Other;

		string weaponAParentBone = chassisDataForRig.ChassisWeaponAAttachmentPoint.ParentBoneName;
		string weaponBParentBone = chassisDataForRig.ChassisWeaponBAttachmentPoint.ParentBoneName;

		if ( weaponAParentBone == "Joint_Front_Gun" )
		{
			weaponALocation = WeaponTurretLocation.FrontTurret;
		}
		else if ( weaponAParentBone == "Joint_Top_Gun" )
		{
			weaponALocation = WeaponTurretLocation.TopTurret;
		}

		if ( weaponBParentBone == "Joint_Front_Gun" )
		{
			weaponBLocation = WeaponTurretLocation.FrontTurret;
		}
		else if ( weaponBParentBone == "Joint_Top_Gun" )
		{
			weaponBLocation = WeaponTurretLocation.TopTurret;
		}

		LargeWheelTransform = GameUtils.FindChildOfTransformRecursive( transform, "Joint_Big_Wheel" );
		SmallWheelATransform = GameUtils.FindChildOfTransformRecursive( transform, "Joint_Small_Wheel1" );
		SmallWheelBTransform = GameUtils.FindChildOfTransformRecursive( transform, "Joint_Small_Wheel2" );
		SmallWheelCTransform = GameUtils.FindChildOfTransformRecursive( transform, "Joint_Small_Wheel3" );

		// If the rig has no MechRootMotionHandler child, this subscribes nothing and the wheels
		// stay at angle 0.
		SetRootMotionRecievedDelegate( OnRootMotionRecieved );
		RegisterAnimTransitionChangeCallback( "Movement Layer.WalkBlendTree -> Movement Layer.Idle", OnChangeFromWalkToIdle );
		RegisterAnimTransitionChangeCallback( "Movement Layer.Idle -> Movement Layer.WalkBlendTree", OnChangeFromIdleToWalk );
		RegisterAnimTransitionChangeCallback( "Movement Layer.Death_Finish -> Movement Layer.DeathEnd", OnDeathAnimFinished );
	}

	protected override void OnAnimatorUpdate()
	{
	}

	protected override void OnAnimatorLateUpdate()
	{
		// Clears the hit flag each frame, after all Update calls have run.
		Animator.SetBool( "MechHit", false );

		// Written in LateUpdate, after the Animator has posed the rig, so these angles override
		// any animated rotation. A flipped mech negates the angle: 340° becomes -340°, the same as
		// 20°, so the wheels turn the other way.
		float mechFlippedRotationMultiplier = ParentWorldMechManager.IsMechFlipped ? -1.0f : 1.0f;
		LargeWheelTransform.localRotation = Quaternion.Euler( LargeWheelRot * mechFlippedRotationMultiplier, -90.0f, 0.0f );
		SmallWheelATransform.localRotation = Quaternion.Euler( SmallWheelsRot * mechFlippedRotationMultiplier, -90.0f, 0.0f );
		SmallWheelBTransform.localRotation = Quaternion.Euler( SmallWheelsRot * mechFlippedRotationMultiplier, -90.0f, 0.0f );
		SmallWheelCTransform.localRotation = Quaternion.Euler( SmallWheelsRot * mechFlippedRotationMultiplier, -90.0f, 0.0f );
	}

	protected override void HandleSpecificAnimationEvent( string eventName )
	{
	}

	void OnRootMotionRecieved( Vector2 rootMotion )
	{
		// Each unit of horizontal root motion turns the big wheel 40° and the small wheels 40 ×
		// 1.507 ≈ 60.3°. The minus sign makes positive x motion lower the angle.
		LargeWheelRot -= rootMotion.x * 40;
		SmallWheelsRot -= rootMotion.x * 40 * 1.507f;

		// C# % keeps the dividend's sign, so negative results are shifted up by 360. For example,
		// starting from 0 with rootMotion.x = 0.5, the big wheel goes to -20, then to 340.
		LargeWheelRot = LargeWheelRot % 360;
		SmallWheelsRot = SmallWheelsRot % 360;

		if ( LargeWheelRot < 0.0f )
		{
			LargeWheelRot += 360.0f;
		}
		if ( SmallWheelsRot < 0.0f )
		{
			SmallWheelsRot += 360.0f;
		}
	}

	void OnChangeFromWalkToIdle( AnimTransitionChangeEvent stateChangeEvent )
	{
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
