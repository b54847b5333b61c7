/*
 * Shared base for per-rig animators. InitAnimator finds the child Animator and helper handlers,
 * allocates per-layer tracking, then hands off to the subclass's OnAnimatorInit, so it must run
 * before the first Update. Each Update runs the subclass hook, then scans every Animator layer and
 * turns changes of state or transition name hash into enter/exit and start/end callbacks
 * registered by name. Animation events from the child event handler, and events that subclasses
 * raise themselves, all pass through OnAnimationEventTriggered to the parent manager, the subclass
 * and external subscribers in that order. LateUpdate only forwards to the subclass hook.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class MechAnimatorBase : MonoBehaviour
{
	/// <summary>
	/// Receives EnterState or ExitState for the one state hash it was registered under; the
	/// delegate stored per hash may hold several combined handlers.
	/// </summary>
	public delegate void AnimStateChangeCallback( AnimStateChangeEvent stateChangeEvent );
	public delegate void AnimTransitionChangeCallback( AnimTransitionChangeEvent stateChangeEvent );

	public enum AnimStateChangeEvent
	{
		EnterState,
		ExitState
	}

	public enum AnimTransitionChangeEvent
	{
		StartTransition,
		EndTransition
	}

	protected Animator Animator = null;
	protected WorldMechManager ParentWorldMechManager = null;
	MechRootMotionHandler RootMotionHandler = null;
	MechAnimationEventHandler AnimationEventHandler = null;

	public abstract void ResetAnimations();
	public abstract void SetWeaponFiring( MechData.MechSubsystem weaponFiring, bool firing );
	public abstract void TriggerWeaponShotFired( MechData.MechSubsystem weaponFiring );
	public abstract void TriggerMechHitAnimation( MechData.MechSubsystem subsystemHit );
	public abstract void SetMechWalkSpeed( float speed );
	public abstract void SetMechDead( bool mechDead );
	public abstract bool GetIfMechIsBusyWithAnimations();

	/// <summary>
	/// One entry per Animator layer, sized in InitAnimator. They start as default structs with
	/// nameHash 0, so the first scan treats each layer's current state as newly entered.
	/// </summary>
	AnimatorStateInfo[] PreviousStates;
	AnimatorTransitionInfo[] PreviousTransitions;

//Callbacks
	Dictionary<int,AnimStateChangeCallback> AnimStateChangeCallbacks;
	Dictionary<int,AnimTransitionChangeCallback> AnimTransitionChangeCallbacks;
	MechAnimationEventHandler.OnAnimationEventFired OnAnimationEventFiredCallbacks;
//End

	public void SetRootMotionRecievedDelegate( MechRootMotionHandler.OnRootMotionRecieved onRootMotionRecievedDelegate )
	{
		// RootMotionHandler is set only by InitAnimator, so a call made before it, or on a rig
		// with no handler child, registers nothing.
		if ( RootMotionHandler )
		{
			RootMotionHandler.AddOnRootMotionDelegate( onRootMotionRecievedDelegate );
		}
	}

	public void RegisterAnimationEventCallback( MechAnimationEventHandler.OnAnimationEventFired onAnimationEventFiredCallback )
	{
		OnAnimationEventFiredCallbacks += onAnimationEventFiredCallback;
	}

	public void UnregisterAnimationEventCallback( MechAnimationEventHandler.OnAnimationEventFired onAnimationEventFiredCallback )
	{
		OnAnimationEventFiredCallbacks -= onAnimationEventFiredCallback;
	}

	public void InitAnimator( MechChassisDefinition chassisDataForRig, WorldMechManager parentWorldMechManager )
	{
		// Expects a child named Rig that carries the Animator; the per-layer arrays below are
		// sized from its layerCount.
		Animator = transform.FindChild( "Rig" ).GetComponent<Animator>();
		ParentWorldMechManager = parentWorldMechManager;
		RootMotionHandler = GetComponentInChildren<MechRootMotionHandler>();
		AnimationEventHandler = GetComponentInChildren<MechAnimationEventHandler>();

		if ( AnimationEventHandler )
		{
			// Events from the child handler are routed through OnAnimationEventTriggered, so they
			// reach the same listeners as events raised in code.
			AnimationEventHandler.AddOnAnimationEventFiredDelegate( OnAnimationEventTriggered );
		}

		AnimStateChangeCallbacks = new Dictionary<int, AnimStateChangeCallback>();
		AnimTransitionChangeCallbacks = new Dictionary<int, AnimTransitionChangeCallback>();
		PreviousStates = new AnimatorStateInfo[Animator.layerCount];
		PreviousTransitions = new AnimatorTransitionInfo[Animator.layerCount];

		// Runs last so subclasses can register callbacks against the dictionaries created above.
		OnAnimatorInit( chassisDataForRig );
	}

	protected abstract void OnAnimatorInit( MechChassisDefinition chassisDataForRig );
	protected abstract void OnAnimatorUpdate();
	protected abstract void OnAnimatorLateUpdate();
	protected abstract void HandleSpecificAnimationEvent( string eventName );


	/// <summary>
	/// Order is fixed: the parent manager's common handling, then the subclass's, then anything
	/// added via RegisterAnimationEventCallback. The null check skips that last step when no one
	/// has subscribed.
	/// </summary>
	protected void OnAnimationEventTriggered( string eventName )
	{
		ParentWorldMechManager.HandleCommonAnimationEvents( eventName );
		HandleSpecificAnimationEvent( eventName );

		if ( OnAnimationEventFiredCallbacks != null )
		{
			OnAnimationEventFiredCallbacks( eventName );
		}
	}
	
	void Update()
	{
		OnAnimatorUpdate();
		UpdateMecanimCallbacks();
	}

	/// <summary>
	/// Detects changes by polling once per frame. A state entered and left between two scans
	/// therefore produces no callbacks.
	/// </summary>
	void UpdateMecanimCallbacks()
	{
		for ( int i = 0; i < Animator.layerCount; i++ )
		{
			//State
			AnimatorStateInfo currentState = Animator.GetCurrentAnimatorStateInfo( i );
			int previousStateHash = PreviousStates[i].nameHash;

			// Exit for the old hash fires before Enter for the new one. The stored info is
			// replaced only when the hash changes.
			if ( currentState.nameHash != previousStateHash )
			{
				AnimStateChangeCallback changeCallback;

				//Exit callback
				if ( AnimStateChangeCallbacks.TryGetValue( previousStateHash, out changeCallback ) )
				{
					changeCallback( AnimStateChangeEvent.ExitState );
				}

				//Enter callback
				if ( AnimStateChangeCallbacks.TryGetValue( currentState.nameHash, out changeCallback ) )
				{
					changeCallback( AnimStateChangeEvent.EnterState );
				}

				PreviousStates[i] = currentState;
			}


			//Transition
			AnimatorTransitionInfo currentTransition = Animator.GetAnimatorTransitionInfo( i );
			int previousTransitionHash = PreviousTransitions[i].nameHash;

			// Same pattern for transitions: when a layer's transition hash changes from X to
			// anything else, X's handler gets EndTransition, and the new hash's handler gets
			// StartTransition.
			if ( currentTransition.nameHash != previousTransitionHash )
			{
				AnimTransitionChangeCallback changeCallback;

				//End callback
				if ( AnimTransitionChangeCallbacks.TryGetValue( previousTransitionHash, out changeCallback ) )
				{
					changeCallback( AnimTransitionChangeEvent.EndTransition );
				}

				//Start callback
				if ( AnimTransitionChangeCallbacks.TryGetValue( currentTransition.nameHash, out changeCallback ) )
				{
					changeCallback( AnimTransitionChangeEvent.StartTransition );
				}

				PreviousTransitions[i] = currentTransition;
			}
		}
	}

	void LateUpdate()
	{
		OnAnimatorLateUpdate();
	}

	/// <summary>
	/// Needs the dictionaries from InitAnimator, so call it from OnAnimatorInit or later. A second
	/// registration for the same name is combined into the existing delegate rather than replacing
	/// it.
	/// </summary>
	protected void RegisterAnimStateChangeCallback( string stateName, AnimStateChangeCallback callback )
	{
		int stateHash = Animator.StringToHash( stateName );
		if ( AnimStateChangeCallbacks.ContainsKey( stateHash ) )
		{
			AnimStateChangeCallbacks[stateHash] += callback;
		}
		else
		{
			AnimStateChangeCallbacks.Add( stateHash, callback );
		}
	}

	/// <summary>
	/// Names never registered are ignored. Removing a handler leaves its key in the dictionary.
	/// </summary>
	protected void UnregisterAnimStateChangeCallback( string stateName, AnimStateChangeCallback callback )
	{
		int stateHash = Animator.StringToHash( stateName );
		if ( AnimStateChangeCallbacks.ContainsKey( stateHash ) )
		{
			AnimStateChangeCallbacks[stateHash] -= callback;
		}
	}


	protected void RegisterAnimTransitionChangeCallback( string transitionName, AnimTransitionChangeCallback callback )
	{
		int transitionHash = Animator.StringToHash( transitionName );
		if ( AnimTransitionChangeCallbacks.ContainsKey( transitionHash ) )
		{
			AnimTransitionChangeCallbacks[transitionHash] += callback;
		}
		else
		{
			AnimTransitionChangeCallbacks.Add( transitionHash, callback );
		}
	}

	protected void UnregisterAnimTransitionChangeCallback( string transitionName, AnimTransitionChangeCallback callback )
	{
		int transitionHash = Animator.StringToHash( transitionName );
		if ( AnimTransitionChangeCallbacks.ContainsKey( transitionHash ) )
		{
			AnimTransitionChangeCallbacks[transitionHash] -= callback;
		}
	}
}
