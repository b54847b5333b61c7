/*
 * Drives a destructible rubble object through the mech animator interface by watching its health
 * instead of Animator parameters. Dropping below half health and reaching zero each fire the death
 * particles and explosion sound once, and each moves rubbleDamageState forward. Every frame the
 * full, half-damage and shadow sprites fade toward the alpha that state calls for. Reaching zero
 * also starts a timed coroutine that raises DeathAnimFinished and keeps the rubble reported as
 * busy until it ends. The weapon, hit, walk and reset entry points do nothing here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RubbleAnimator : MechAnimatorBase
{
	bool halfWayTriggered = false;
	bool deathTriggered = false;
	bool DoingDeath = false;

	public enum RubbleDamageState
	{
		Full,
		Half,
		Dead
	}

	RubbleDamageState rubbleDamageState;

	List<SpriteRenderer> MainSpriteRenderer;
	List<SpriteRenderer> HalfDamageSpriteRenderer;
	SpriteRenderer ShadowSpriteRenderer;

	public override void ResetAnimations(){}
	public override void SetWeaponFiring( MechData.MechSubsystem weaponFiring, bool firing ){}
	public override void TriggerWeaponShotFired( MechData.MechSubsystem weaponFiring ){}
	public override void TriggerMechHitAnimation( MechData.MechSubsystem subsystemHit ){}
	public override void SetMechWalkSpeed( float speed ){}
	public override void SetMechDead( bool mechDead ){}
	/// <summary>
	/// True from the moment health reaches zero until DeathDelay finishes, about one second later.
	/// </summary>
	public override bool GetIfMechIsBusyWithAnimations() { return DoingDeath; }

	protected override void OnAnimatorInit( MechChassisDefinition chassisDataForRig )
	{
		deathTriggered = false;
		ParentWorldMechManager.OverrideMechSpriteFading = true;

		MainSpriteRenderer = new List<SpriteRenderer>();
		MainSpriteRenderer.Add( GameUtils.FindChildOfTransformRecursive( transform, "FullRubbleA" ).GetComponent<SpriteRenderer>() );
		MainSpriteRenderer.Add( GameUtils.FindChildOfTransformRecursive( transform, "FullRubbleB" ).GetComponent<SpriteRenderer>() );
		HalfDamageSpriteRenderer = new List<SpriteRenderer>();
		HalfDamageSpriteRenderer.Add( GameUtils.FindChildOfTransformRecursive( transform, "HalfRubbleA" ).GetComponent<SpriteRenderer>() );
		HalfDamageSpriteRenderer.Add( GameUtils.FindChildOfTransformRecursive( transform, "HalfRubbleB" ).GetComponent<SpriteRenderer>() );
		ShadowSpriteRenderer = GameUtils.FindChildOfTransformRecursive( transform, "Shadow" ).GetComponent<SpriteRenderer>();

		rubbleDamageState = RubbleDamageState.Full;
	}

	protected override void OnAnimatorUpdate()
	{			
		// Threshold example: with max health 100 the half stage starts once current health is
		// below 50, such as 49. If one hit takes health straight to zero, this block and the next
		// both run in the same frame, so particles and sound fire twice and the state ends at
		// Dead.
		if ( !halfWayTriggered && ( ParentWorldMechManager.WorldMechData.Mech_CurrentHealth < ( ParentWorldMechManager.WorldMechData.Mech_MaxHealth / 2 )  ) )
		{
			ParentWorldMechManager.MechDeathParticleController.FireDeathParticleSystem();
			ParentWorldMechManager.PlaySoundWithPanning( ParentWorldMechManager.WorldMechData.Mech_Chassis.ExplosionSoundName );
			halfWayTriggered = true;
			rubbleDamageState = RubbleDamageState.Half;
		}

		if ( ( !deathTriggered ) && ( ParentWorldMechManager.WorldMechData.Mech_CurrentHealth <= 0 ) )
		{
			ParentWorldMechManager.MechDeathParticleController.FireDeathParticleSystem();
			ParentWorldMechManager.PlaySoundWithPanning( ParentWorldMechManager.WorldMechData.Mech_Chassis.ExplosionSoundName );
			deathTriggered = true;
			rubbleDamageState = RubbleDamageState.Dead;
			DoingDeath = true;
			// The flags keep each stage from firing again, since this method runs every frame.
			StartCoroutine( DeathDelay() );
		}

		for ( int i = 0; i < MainSpriteRenderer.Count; i++ )
		{
			// Alpha moves by 4 × deltaTime per frame, so a full fade takes 0.25 s; at 60 fps each
			// step is about 0.067. Full sprites fade in only in the Full state and fade out
			// otherwise, and RGB is reset to white each time.
			MainSpriteRenderer[i].color = new Color( 1.0f, 1.0f, 1.0f, Mathf.Clamp01( MainSpriteRenderer[i].color.a + ( ( rubbleDamageState == RubbleDamageState.Full ) ? Time.deltaTime : -Time.deltaTime ) * 4 ) );

			// Renderers are switched off at alpha 0 and switched back on as soon as alpha rises
			// again.
			if ( ( MainSpriteRenderer[i].color.a <= 0.0f ) && MainSpriteRenderer[i].enabled )
			{
				MainSpriteRenderer[i].enabled = false;
			}
			else if ( ( MainSpriteRenderer[i].color.a > 0.0f ) && !MainSpriteRenderer[i].enabled )
			{
				MainSpriteRenderer[i].enabled = true;
			}
		}

		for ( int i = 0; i < HalfDamageSpriteRenderer.Count; i++ )
		{
			HalfDamageSpriteRenderer[i].color = new Color( 1.0f, 1.0f, 1.0f, Mathf.Clamp01( HalfDamageSpriteRenderer[i].color.a + ( ( rubbleDamageState == RubbleDamageState.Half ) ? Time.deltaTime : -Time.deltaTime ) * 4 ) );

			if ( ( HalfDamageSpriteRenderer[i].color.a <= 0.0f ) && HalfDamageSpriteRenderer[i].enabled )
			{
				HalfDamageSpriteRenderer[i].enabled = false;
			}
			else if ( ( HalfDamageSpriteRenderer[i].color.a > 0.0f ) && !HalfDamageSpriteRenderer[i].enabled )
			{
				HalfDamageSpriteRenderer[i].enabled = true;
			}
		}

		// The shadow stays visible in Full and Half and fades out only once Dead.
		ShadowSpriteRenderer.color = new Color( 1.0f, 1.0f, 1.0f, Mathf.Clamp01( ShadowSpriteRenderer.color.a + ( ( rubbleDamageState != RubbleDamageState.Dead ) ? Time.deltaTime : -Time.deltaTime ) * 4 ) );
		if ( ( ShadowSpriteRenderer.color.a <= 0.0f ) && ShadowSpriteRenderer.enabled )
		{
			ShadowSpriteRenderer.enabled = false;
		}
		else if ( ( ShadowSpriteRenderer.color.a > 0.0f ) && !ShadowSpriteRenderer.enabled )
		{
			ShadowSpriteRenderer.enabled = true;
		}
	}

	protected override void OnAnimatorLateUpdate()
	{
	}

	protected override void HandleSpecificAnimationEvent( string eventName )
	{
	}

	IEnumerator DeathDelay()
	{
		// The finished event is raised through the base class 0.8 s after death, and busy clears
		// 0.2 s after that.
		yield return new WaitForSeconds( 0.8f );
		OnAnimationEventTriggered( "DeathAnimFinished" );
		yield return new WaitForSeconds( 0.2f );
		DoingDeath = false;
	}
}
