/*
 * Turns mech game events into floating text popups over parts of each registered mech. Start
 * builds a text pool and subscribes the event handlers, and OnDestroy undoes both.
 * CreatePopUpTargetsForMech maps a mech's ID to one buffer per PopUpStatusTargetID, each holding
 * that part's PopUpStatusTarget, the mech's camera and a queue of strings. Handlers resolve the
 * mech part, format the text and enqueue it, dropping it if the mech was never registered. Each
 * frame Update drains at most one message per part, then waits DelayBetweenPopups before the next,
 * placing each popup at the part's projected screen position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PopUpStatusManager : MonoBehaviour 
{	
	/// <summary>
	/// Per-part state: the queue of pending strings, the countdown gating the next spawn, the scene
	/// marker the popup appears over, and the camera used to project it.
	/// </summary>
	private class PopUpBufferData 
	{
		/// <summary>
		/// Counts down by clamped frame time and a message may spawn once it is at or below zero,
		/// so a new buffer shows its first message on the first frame.
		/// </summary>
		public float timeTillNextMessageSpawn;
		public PopUpStatusTarget target;
		public Queue<string> popUpMessageBuffer = new Queue<string>();
		public Camera worldCamera;
	}
	
	/// <summary>
	/// Panel every spawned popup is parented to; its GUI coordinates are the space RelativePosition
	/// is set in.
	/// </summary>
	dfControl PopUpParentControl;
	PopUpTextPool PopUpTextPool;
		
	/// <summary>
	/// Template popup given to the pool in Start, then deactivated so only pooled copies are shown.
	/// </summary>
	GameObject PopUpStatusOriginalBase;
	
	/// <summary>
	/// TotalMessageTypes is a count sentinel (9) and not a real message type.
	/// </summary>
	public enum PopUpMessageType
	{
		Damage,
		Repair,
		Miss,
		ShieldUp,
		ShieldDown,
		MovementUp,
		MovementDown,
		OverHeat,
		Overdrive,
		TotalMessageTypes
	}
	
	/// <summary>
	/// TotalPopUpStatusTargets (5) is the loop bound for every per-mech buffer, so any new part
	/// must go before it and have a matching PopUpStatusTarget on each mech.
	/// </summary>
	public enum PopUpStatusTargetID
	{
		Mech,
		WeaponA,
		WeaponB,
		Shield,
		Movement,
		TotalPopUpStatusTargets
	}
	
	/// <summary>
	/// Seconds between two popups on the same part; e.g. three messages queued on one part spawn at
	/// about 0, 0.15 and 0.3 seconds.
	/// </summary>
	float DelayBetweenPopups = 0.15f;
	L11nId PopUpTextMiss;
	L11nId PopUpTextShieldsUp;
	L11nId PopUpTextShieldDown;
	L11nId PopUpTextMovementUp;
	L11nId PopUpTextMovementDown;
	L11nId PopUpTextOverheat;
	L11nId PopUpTextOverdrive;
	
	/// <summary>
	/// Keyed by the mech's unique ID; each value is indexed by (int)PopUpStatusTargetID.
	/// </summary>
	Dictionary<Guid, PopUpBufferData[]> PopUpDataDictionary = new Dictionary<Guid, PopUpBufferData[]>();
	
	// Use this for initialization
	public void Start () 
	{
		PopUpTextMiss = new L11nId("PopUpTextMiss");
		PopUpTextShieldsUp = new L11nId("PopUpTextShieldsUp");
		PopUpTextShieldDown = new L11nId("PopUpTextShieldDown");
		PopUpTextMovementUp = new L11nId("PopUpTextMovementUp");
		PopUpTextMovementDown = new L11nId("PopUpTextMovementDown");
		PopUpTextOverheat = new L11nId("PopUpTextOverheat");
		PopUpTextOverdrive = new L11nId("PopUpTextOverdrive");
		
		// Both children must exist under this object or these lookups throw before any events are
		// registered.
		PopUpStatusOriginalBase = transform.FindChild("PopUpStatusContainer").gameObject;
		PopUpParentControl = GameUtils.FindChildOfTransformRecursive(transform, "PopUpParentPanel").GetComponent<dfControl>();
	
		PopUpTextPool = new PopUpTextPool();
		// Pool copies are created from the template while it is still active, and only then is the
		// template hidden.
		PopUpTextPool.InitPool(PopUpStatusOriginalBase, "PopUpTextPool", 20, 5);
		PopUpStatusOriginalBase.SetActive(false);
		// Subscribing last means no handler runs before the localised ids and pool exist.
		RegisterForEvents();
	}
	
	void RegisterForEvents()
	{
		EventManager.Instance.AddListener<OnAttackMissedMechEvent>(OnAttackMissedMech);
		EventManager.Instance.AddListener<OnMechShieldSubsystemActivatedEvent>(OnMechShieldSubsystemActivated);
		EventManager.Instance.AddListener<OnMechMovementSubsystemActivatedEvent>(OnMechMovementSubsystemActivated);
		EventManager.Instance.AddListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
		EventManager.Instance.AddListener<OnMechOverheatsEvent>(OnMechOverheats);
		EventManager.Instance.AddListener<OnMechDefensiveSubsystemLevelChangedEvent>(OnMechDefensiveSubsystemLevelChanged);
		EventManager.Instance.AddListener<OnMechHealthChangedEvent>(OnMechHealthChanged);
		EventManager.Instance.AddListener<OnMechSubsystemHealthChangedEvent>(OnMechSubsystemHealthChanged);	
		EventManager.Instance.AddListener<OnMechActivatesAbilityEvent>(OnMechActivatesAbility);	
		EventManager.Instance.AddListener<OnAttackHitsMechEvent>(OnAttackHitsMech);	
		EventManager.Instance.AddListener<OnMechOtherDamageDoneEvent>(OnMechOtherDamageDone);
	}
	
	/// <summary>
	/// Must remove exactly the listeners added in RegisterForEvents so no handler outlives this
	/// component.
	/// </summary>
	void UnregisterEvents()
	{
		EventManager.Instance.RemoveListener<OnAttackMissedMechEvent>(OnAttackMissedMech);
		EventManager.Instance.RemoveListener<OnMechShieldSubsystemActivatedEvent>(OnMechShieldSubsystemActivated);
		EventManager.Instance.RemoveListener<OnMechMovementSubsystemActivatedEvent>(OnMechMovementSubsystemActivated);
		EventManager.Instance.RemoveListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
		EventManager.Instance.RemoveListener<OnMechOverheatsEvent>(OnMechOverheats);
		EventManager.Instance.RemoveListener<OnMechDefensiveSubsystemLevelChangedEvent>(OnMechDefensiveSubsystemLevelChanged);
		EventManager.Instance.RemoveListener<OnMechHealthChangedEvent>(OnMechHealthChanged);
		EventManager.Instance.RemoveListener<OnMechSubsystemHealthChangedEvent>(OnMechSubsystemHealthChanged);	
		EventManager.Instance.RemoveListener<OnMechActivatesAbilityEvent>(OnMechActivatesAbility);	
		EventManager.Instance.RemoveListener<OnAttackHitsMechEvent>(OnAttackHitsMech);
		EventManager.Instance.RemoveListener<OnMechOtherDamageDoneEvent>(OnMechOtherDamageDone);
	}
	
	/// <summary>
	/// Does nothing if the mech is already registered; until this runs, every message for the mech
	/// is silently dropped by FirePopUpMessage.
	/// </summary>
	public void CreatePopUpTargetsForMech(WorldMechManager worldMech)
	{	
		if(PopUpDataDictionary.ContainsKey(worldMech.WorldMechData.MechUniqueID))
		{		
			return;
		}		
		
		PopUpBufferData[] PopTargets = new PopUpBufferData[(int)PopUpMessageType.TotalMessageTypes];		
		SetPopUpTargetInternal(worldMech, ref PopTargets);
		PopUpDataDictionary.Add(worldMech.WorldMechData.MechUniqueID, PopTargets);
	}
	
	/// <summary>
	/// Removing the entry discards any messages still queued for that mech.
	/// </summary>
	public void DestroyPopUpTargetsDataForMech(WorldMechManager worldMech)
	{
		if(!PopUpDataDictionary.ContainsKey(worldMech.WorldMechData.MechUniqueID))
		{		
			return;
		}	
	
		PopUpDataDictionary.Remove(worldMech.WorldMechData.MechUniqueID);
	}
	
	/// <summary>
	/// Every slot gets a fresh buffer with the mech's world camera, then the PopUpStatusTarget
	/// components found anywhere under the mech fill the target field by their TargetID. If two
	/// markers share an ID, the one found later in the list replaces the earlier one.
	/// </summary>
	void SetPopUpTargetInternal(WorldMechManager worldMech, ref PopUpBufferData[] popUpBufferData)
	{
		for(int i = 0; i < (int)PopUpStatusTargetID.TotalPopUpStatusTargets; ++ i)
		{
			popUpBufferData[i] = new PopUpBufferData();
			popUpBufferData[i].worldCamera = worldMech.GetWorldCameraForMech();
		}
		
		List<PopUpStatusTarget> PopTargetList = new List<PopUpStatusTarget>();		
		GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<PopUpStatusTarget>(worldMech.transform, PopTargetList);
		
		foreach(PopUpStatusTarget target in PopTargetList)
		{
			popUpBufferData[(int)target.TargetID].target = target;
		}
		
		// An ID with no marker only logs an error; the buffer stays in place with a null target.
		for(int i = 0; i < (int)PopUpStatusTargetID.TotalPopUpStatusTargets; ++ i)
		{
			if(popUpBufferData[i].target == null)
			{
				Debug.LogError("Missing Target for Popups for '" + (PopUpStatusManager.PopUpStatusTargetID)i);
			}	
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Create and Destroy must not run from inside this loop, since changing a Dictionary while
		// enumerating it throws.
		foreach (KeyValuePair<Guid, PopUpBufferData[]> PopTargets in PopUpDataDictionary) {
            TryProcessingMessages(PopTargets.Value);
        }
		
		// The pool gets its own per-frame update after new popups have been taken from it this
		// frame.
		if(PopUpTextPool != null)
		{
			PopUpTextPool.Update();
		}
	}
	
	void OnDestroy()
	{
		if(PopUpTextPool != null)
		{
			PopUpTextPool.DestroyPool();
		}
		
		PopUpTextPool = null;
		
		UnregisterEvents();
	}
	
	void TryProcessingMessages(PopUpBufferData[] popUpBufferData)
	{					
		for(int i = 0; i < (int)PopUpStatusTargetID.TotalPopUpStatusTargets; ++ i)
		{
			if(popUpBufferData[i] == null)
			{
				continue;
			}
			
			// The countdown is only lowered while positive, then tested in the same frame, so a
			// part whose delay ran out this frame can spawn at once.
			if(popUpBufferData[i].timeTillNextMessageSpawn > 0.0f)
			{
				popUpBufferData[i].timeTillNextMessageSpawn -= GlobalSystemsUpdater.ClampedDeltaTime;
			}
			
			if(popUpBufferData[i].timeTillNextMessageSpawn <= 0.0f && popUpBufferData[i].popUpMessageBuffer.Count > 0)
			{
				string message = popUpBufferData[i].popUpMessageBuffer.Dequeue();
				
				GameObject popUpText                     = PopUpTextPool.AllocateNewInstanceFromPool();
				
				dfControl control                        = popUpText.GetComponent<dfControl>();
				
				dfGUIManager manager = control.GetManager();
				// The camera shake offset is added to the target's x and y so the popup follows
				// the shaking view instead of the still world position.
				Vector2 cameraShakeOffset = popUpBufferData[i].worldCamera.GetComponent<ShakeCamera>().GetCurrentShakeOffset();
				Vector3 AdjustedPosition = new Vector3(popUpBufferData[i].target.transform.position.x + cameraShakeOffset.x, 
					popUpBufferData[i].target.transform.position.y + cameraShakeOffset.y, popUpBufferData[i].target.transform.position.z);
				
				var screenPos =  (Vector2)popUpBufferData[i].worldCamera.WorldToScreenPoint(AdjustedPosition);
				
				// WorldToScreenPoint gives pixel coordinates; ScreenToGui converts them into the
				// GUI manager's space used for positioning controls.
				screenPos = manager.ScreenToGui(screenPos);
				
				// Adds a random push of 0 to 25 GUI units in a random direction so repeated popups
				// on one part don't stack exactly.
				screenPos += UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(0f, 25f);					
				
				dfLabel label                            = control.gameObject.GetComponentInChildren<dfLabel>();
				label.Text                              = message;
				
				// The control is parented and sent to the back of its siblings before positioning,
				// so RelativePosition is measured against PopUpParentControl.
				PopUpParentControl.AddControl(control);
				control.SendToBack();
				// Subtracting half the size centres the popup on the point; e.g. a 100x40 control
				// at (300,200) gets its corner at (250,180).
				control.RelativePosition                = (Vector3)(screenPos - new Vector2(control.Width * 0.5f, control.Height * 0.5f));
							
				// Restarts the gate for this part only; other parts and mechs keep their own
				// timers.
				popUpBufferData[i].timeTillNextMessageSpawn =  DelayBetweenPopups;
				
				dfTweenGroup group = popUpText.GetComponent<dfTweenGroup>();
				// Reset before Play so a reused pooled popup restarts its tweens from the
				// beginning.
				group.Reset();
				group.Play();			
			}
		}
	}
		
	/// <summary>
	/// Types with no amount pass 0, which only matters for templates containing {Amount}.
	/// </summary>
	void FirePopUpMessage(Guid mechID, PopUpStatusTargetID targetID, PopUpMessageType messageType)
	{
		FirePopUpMessage(mechID, targetID, messageType, 0);
	}
	
	void FirePopUpMessage(Guid mechID, PopUpStatusTargetID targetID, PopUpMessageType messageType, int messageAmount)
	{
		// Every "{Amount}" in the template is replaced; templates without it are passed through
		// unchanged.
		string message = string.Copy(GetPopUpMesssageForMessageType(messageType));
		message = message.Replace("{Amount}",messageAmount.ToString());
		FirePopUpMessage(mechID, targetID, message);
	}
	
	void FirePopUpMessage(Guid mechID, PopUpStatusTargetID targetID, string message)
	{
		// Messages for unregistered mechs are dropped instead of throwing.
		if(PopUpDataDictionary.ContainsKey(mechID))
		{
			PopUpDataDictionary[mechID][(int)targetID].popUpMessageBuffer.Enqueue(message);
		}
	}
		
	/// <summary>
	/// Returns a markup template per type; Damage is the bare amount and Repair wraps "+amount"
	/// with a wrench sprite in green. The other types wrap localised text in a colour tag, except
	/// Miss, which has no tag. TotalMessageTypes yields an empty string.
	/// </summary>
	string GetPopUpMesssageForMessageType(PopUpMessageType messageType)
	{		    
		string message = string.Empty;
		switch(messageType)
		{
		case PopUpMessageType.Damage:
			message	= "{Amount}";
			break;
		case PopUpMessageType.Repair:
			message	= "[color #38d502]+{Amount}[sprite wrench][/color]";
			break;
		case PopUpMessageType.Miss:		
			message = PopUpTextMiss.GetLocalisedString();
			break;
		case PopUpMessageType.ShieldUp:
			message = String.Format("[color #4edae7]{0}[/color]", PopUpTextShieldsUp.GetLocalisedString());
			break;
		case PopUpMessageType.ShieldDown:		
			message = String.Format("[color #25acb8]{0}[/color]", PopUpTextShieldDown.GetLocalisedString());
			break;
		case PopUpMessageType.MovementUp:		
			message = String.Format("[color #36e9b4]{0}[/color]", PopUpTextMovementUp.GetLocalisedString());
			break;
		case PopUpMessageType.MovementDown:		
			message = String.Format("[color #18b385]{0}[/color]", PopUpTextMovementDown.GetLocalisedString());
			break;
		case PopUpMessageType.OverHeat:		
			message = String.Format("[color #febb39]{0}[/color]", PopUpTextOverheat.GetLocalisedString());
			break;
		case PopUpMessageType.Overdrive:		
			message = String.Format("[color #EA4646]{0}[/color]", PopUpTextOverdrive.GetLocalisedString());
			break;
		}
		return message;
	}
	
	void OnMechSubsystemHealthChanged(OnMechSubsystemHealthChangedEvent e)
	{
		// Only positive changes produce a popup, e.g. old 20 and new 30 give diff 10 and a "+10"
		// repair on that part; decreases produce nothing here.
		if(e.HealthChangeStatus != MechData.MechResourceChangeStatus.Unchanged)
		{
			PopUpStatusTargetID targetID = PopUpStatusTargetID.Mech;
			// Any subsystem not listed keeps the whole-mech target.
			switch(e.MechSubsystem)
			{
			case MechData.MechSubsystem.WeaponA:		
				targetID = PopUpStatusTargetID.WeaponA;
				break;
			case MechData.MechSubsystem.WeaponB:		
				targetID = PopUpStatusTargetID.WeaponB;
				break;
			case MechData.MechSubsystem.Shield:		
				targetID = PopUpStatusTargetID.Shield;
				break;
			case MechData.MechSubsystem.Movement:		
				targetID = PopUpStatusTargetID.Movement;
				break;
			}
		
			int diff = e.NewHealth - e.OldHealth;
		
			if(diff > 0)
			{
				FirePopUpMessage(e.MechID, targetID, PopUpMessageType.Repair, Mathf.Abs(diff));
			}
		}
	}
	
	void OnAttackHitsMech(OnAttackHitsMechEvent e)
	{
		// Attacks flagged as non-damage show no popup, not even a 0.
		if(e.IsNonDamageAttack)
		{
			return;
		}
		
		PopUpStatusTargetID targetID = PopUpStatusTargetID.Mech;
		switch(e.SubsystemHit)
		{
		case MechData.MechSubsystem.WeaponA:		
			targetID = PopUpStatusTargetID.WeaponA;
			break;
		case MechData.MechSubsystem.WeaponB:		
			targetID = PopUpStatusTargetID.WeaponB;
			break;
		case MechData.MechSubsystem.Shield:		
			targetID = PopUpStatusTargetID.Shield;
			break;
		case MechData.MechSubsystem.Movement:		
			targetID = PopUpStatusTargetID.Movement;
			break;
		}
		FirePopUpMessage(e.IdOfMechHit, targetID, PopUpMessageType.Damage, e.DamageDoneToSubsystem);
	}
	
	void OnMechHealthChanged(OnMechHealthChangedEvent e)
	{
		// Only increases are shown; the absolute difference, e.g. 50 down from 80 reversed to 80
		// from 50, gives 30.
		if(e.HealthChangeStatus == MechData.MechResourceChangeStatus.Increased)
		{
			int diff = Mathf.Abs(e.OldHealth - e.NewHealth);
			FirePopUpMessage(e.MechID, PopUpStatusTargetID.Mech, PopUpMessageType.Repair, diff);
		}	
	}	
	
	void OnAttackMissedMech(OnAttackMissedMechEvent e)
	{
		PopUpStatusTargetID targetID = PopUpStatusTargetID.Mech;
		switch(e.SubsystemMissed)
		{
		case MechData.MechSubsystem.WeaponA:		
			targetID = PopUpStatusTargetID.WeaponA;
			break;
		case MechData.MechSubsystem.WeaponB:		
			targetID = PopUpStatusTargetID.WeaponB;
			break;
		case MechData.MechSubsystem.Shield:		
			targetID = PopUpStatusTargetID.Shield;
			break;
		case MechData.MechSubsystem.Movement:		
			targetID = PopUpStatusTargetID.Movement;
			break;
		}
		FirePopUpMessage(e.IdOfMechMissed, targetID, PopUpMessageType.Miss);
	}
	
	void OnMechOtherDamageDone(OnMechOtherDamageDoneEvent e)
	{
		// Same subsystem-to-part mapping as hits, so damage from other sources lands on the same
		// markers.
		PopUpStatusTargetID targetID = PopUpStatusTargetID.Mech;
		switch(e.SubsystemBeenDamaged)
		{
		case MechData.MechSubsystem.WeaponA:		
			targetID = PopUpStatusTargetID.WeaponA;
			break;
		case MechData.MechSubsystem.WeaponB:		
			targetID = PopUpStatusTargetID.WeaponB;
			break;
		case MechData.MechSubsystem.Shield:		
			targetID = PopUpStatusTargetID.Shield;
			break;
		case MechData.MechSubsystem.Movement:		
			targetID = PopUpStatusTargetID.Movement;
			break;
		}
		FirePopUpMessage(e.IdOfMechGettingDamaged, targetID, PopUpMessageType.Damage, e.DamageDoneToSubsystem);
	}
	
	void OnMechShieldSubsystemActivated(OnMechShieldSubsystemActivatedEvent e)
	{
		if(e.ActivatedWithOverdrive)
		{
			FirePopUpMessage(e.IdOfMechActivatingShields, PopUpStatusTargetID.Shield, PopUpMessageType.Overdrive);
		}	
	}
	
	void OnMechMovementSubsystemActivated(OnMechMovementSubsystemActivatedEvent e)
	{
		if(e.ActivatedWithOverdrive)
		{
			FirePopUpMessage(e.IdOfMechActivatingMovement, PopUpStatusTargetID.Movement, PopUpMessageType.Overdrive);
		}	
	}
	
	void OnMechWeaponSubsystemActivated(OnMechWeaponSubsystemActivatedEvent e)
	{
		if(e.ActivatedWithOverdrive)
		{
			PopUpStatusTargetID targetID = PopUpStatusTargetID.Mech;
			// Only the two weapon subsystems map to parts; anything else shows on the whole mech.
			switch(e.IdOfSubsystemThatFired)
			{
			case MechData.MechSubsystem.WeaponA:		
				targetID = PopUpStatusTargetID.WeaponA;
				break;
			case MechData.MechSubsystem.WeaponB:		
				targetID = PopUpStatusTargetID.WeaponB;
				break;
			}				
			FirePopUpMessage(e.IdOfMechBeginingToFired, targetID, PopUpMessageType.Overdrive);
		}		
	}
	
	void OnMechOverheats(OnMechOverheatsEvent e)
	{
		FirePopUpMessage(e.IdOfMechOverheating, PopUpStatusTargetID.Mech, PopUpMessageType.OverHeat);
	}
	
	/// <summary>
	/// Only Shield and Movement level changes show, and only on an increase or decrease; any other
	/// status shows nothing.
	/// </summary>
	void OnMechDefensiveSubsystemLevelChanged(OnMechDefensiveSubsystemLevelChangedEvent e)
	{
		if(e.DefensiveSystemChanged == MechData.MechSubsystem.Shield)
		{
			if(e.LevelChangeStatus == MechData.MechResourceChangeStatus.Increased)
			{
				FirePopUpMessage(e.MechID, PopUpStatusTargetID.Shield, PopUpMessageType.ShieldUp);
			}	
			else if(e.LevelChangeStatus == MechData.MechResourceChangeStatus.Decreased)
			{
				FirePopUpMessage(e.MechID, PopUpStatusTargetID.Shield, PopUpMessageType.ShieldDown);
			}
		}
		else if(e.DefensiveSystemChanged == MechData.MechSubsystem.Movement)
		{
			if(e.LevelChangeStatus == MechData.MechResourceChangeStatus.Increased)
			{
				FirePopUpMessage(e.MechID, PopUpStatusTargetID.Movement, PopUpMessageType.MovementUp);
			}	
			else if(e.LevelChangeStatus == MechData.MechResourceChangeStatus.Decreased)
			{
				FirePopUpMessage(e.MechID, PopUpStatusTargetID.Movement, PopUpMessageType.MovementDown);
			}
		}
	}
	
	void OnMechActivatesAbility(OnMechActivatesAbilityEvent e)
	{
		// The ability name is queued as is, with no template, localisation or colour applied here.
		FirePopUpMessage(e.IdOfMechActivatingAbility, PopUpStatusTargetID.Mech, e.AbilityBeenActivated.AbilityName);		
	}
}
