/*
 * Displays an enemy mech's four subsystems (two weapons, shields, movement) and its coolant as
 * bars, labels, icons and tooltips inside a panel that slides open and shut. InitPanel must run
 * first: it finds the child controls by name, picks the show and hide tweens, and hooks up the
 * button and tween-completion handlers. SetDataForPanel then links the target buttons to this
 * panel and the player's controller and stores the enemy data, which Update redraws from every
 * frame. The doingTween flag lets only one click-started tween run at a time and is cleared by
 * either completion handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EnemySubsystemTargetPanel : MonoBehaviour 
{
	/// <summary>
	/// Toggles the panel; its clicks are ignored while a tween started by a click is still running.
	/// </summary>
	private dfButton ShowHideButton;

    /// <summary>
    /// Flips as soon as a show or hide tween starts, not when it finishes.
    /// </summary>
    public bool PanelOpen { get; private set; }
    
    private dfTweenGroup PanelShowTween ;
    private dfTweenGroup PanelHideTween ;

    /// <summary>
    /// Set by ShowHideButton_Click and cleared only by the two completion handlers;
    /// HidePanelIfVisible leaves it untouched.
    /// </summary>
    private bool doingTween;

    private MechData targetMechData;


	#region Subsystem Target Buttons/Sprites

	private SubsystemTargetButton EnemyWeaponATargetButton {get; set;}
	private SubsystemTargetButton EnemyWeaponBTargetButton {get; set;}
	private SubsystemTargetButton EnemyEvasionTargetButton {get; set;}
	private SubsystemTargetButton EnemyShieldsTargetButton {get; set;}

	/// <summary>
	/// The main bars jump straight to current health each frame.
	/// </summary>
	private dfProgressBar EnemyWeaponAHealthBar {get; set;}
	private dfProgressBar EnemyWeaponBHealthBar {get; set;}
	private dfProgressBar EnemyEvasionHealthBar {get; set;}
	private dfProgressBar EnemyShieldsHealthBar {get; set;}

	/// <summary>
	/// These trailing bars sit at or above current health and drain toward it, so recent damage
	/// shows as a shrinking strip.
	/// </summary>
	private dfProgressBar EnemyWeaponAHealthBarYellowBar {get; set;}
	private dfProgressBar EnemyWeaponBHealthBarYellowBar {get; set;}
	private dfProgressBar EnemyEvasionHealthBarYellowBar {get; set;}
	private dfProgressBar EnemyShieldsHealthBarYellowBar {get; set;}

	/// <summary>
	/// Found under each trailing bar, because every bar's label has the same child name.
	/// </summary>
	private dfLabel EnemyWeaponAHealthText {get; set;}
	private dfLabel EnemyWeaponBHealthText {get; set;}
	private dfLabel EnemyEvasionHealthText {get; set;}
	private dfLabel EnemyShieldsHealthText {get; set;}

	private dfTextureSprite WeaponAIcon {get; set;}
	private dfTextureSprite WeaponBIcon {get; set;}
	private dfTextureSprite ShieldIcon {get; set;}
	private dfTextureSprite MovementIcon {get; set;}

	/// <summary>
	/// Taken from the same game objects as the matching target buttons.
	/// </summary>
	private WeaponToolTipData WeaponATooltipData {get;set;}
	private WeaponToolTipData WeaponBTooltipData {get;set;}
	private ShieldToolTipData ShieldTooltipData {get;set;}
	private MovementToolTipData MovementTooltipData {get;set;}

	/// <summary>
	/// Made visible when the panel starts opening and hidden only after the hide tween ends.
	/// </summary>
	private dfControl EnemyLocationTargetPanelBG {get;set;}

	private dfProgressBar EnemyCoolantBar {get; set;}
	private dfLabel EnemyCoolantText {get; set;}


	#endregion


	/// <summary>
	/// Needs InitPanel to have run, since it calls methods on the target buttons that InitPanel
	/// assigns.
	/// </summary>
	public void SetDataForPanel(MechController playerMechController,
	                            MechData enemyMechData) 
	{
		EnemyWeaponATargetButton.SetParentSubsystemTargetPanel(this);
		EnemyWeaponBTargetButton.SetParentSubsystemTargetPanel(this);
		EnemyEvasionTargetButton.SetParentSubsystemTargetPanel(this);
		EnemyShieldsTargetButton.SetParentSubsystemTargetPanel(this);
		
		EnemyWeaponATargetButton.SetPlayerMechControllerSource(playerMechController);
		EnemyWeaponBTargetButton.SetPlayerMechControllerSource(playerMechController);
		EnemyEvasionTargetButton.SetPlayerMechControllerSource(playerMechController);
		EnemyShieldsTargetButton.SetPlayerMechControllerSource(playerMechController);

		// Bars are preset only for a new, non-null mech, so the trailing bars start at that mech's
		// current health instead of draining down from the previous mech's values.
		if(enemyMechData != null && this.EnemyMechData != enemyMechData)
		{
			EnemyWeaponAHealthBar.MinValue = 0; 			EnemyWeaponAHealthBar.MaxValue = enemyMechData.WeaponASubsystem_MaxHealth;			EnemyWeaponAHealthBar.Value = enemyMechData.WeaponASubsystem_CurrentHealth;
			EnemyWeaponBHealthBar.MinValue = 0; 			EnemyWeaponBHealthBar.MaxValue = enemyMechData.WeaponBSubsystem_MaxHealth;			EnemyWeaponBHealthBar.Value = enemyMechData.WeaponBSubsystem_CurrentHealth;
			EnemyShieldsHealthBar.MinValue = 0; 			EnemyShieldsHealthBar.MaxValue = enemyMechData.ShieldSubsystem_MaxHealth;							EnemyShieldsHealthBar.Value = enemyMechData.ShieldSubsystem_CurrentHealth;
			EnemyEvasionHealthBar.MinValue = 0; 			EnemyEvasionHealthBar.MaxValue = enemyMechData.MovementSubsystem_MaxHealth;							EnemyEvasionHealthBar.Value = enemyMechData.MovementSubsystem_CurrentHealth;
	                            			
			EnemyWeaponAHealthBarYellowBar.MinValue = 0; 	EnemyWeaponAHealthBarYellowBar.MaxValue = enemyMechData.WeaponASubsystem_MaxHealth;	EnemyWeaponAHealthBarYellowBar.Value = enemyMechData.WeaponASubsystem_CurrentHealth;
			EnemyWeaponBHealthBarYellowBar.MinValue = 0; 	EnemyWeaponBHealthBarYellowBar.MaxValue = enemyMechData.WeaponBSubsystem_MaxHealth;	EnemyWeaponBHealthBarYellowBar.Value = enemyMechData.WeaponBSubsystem_CurrentHealth;
			EnemyShieldsHealthBarYellowBar.MinValue = 0; 	EnemyShieldsHealthBarYellowBar.MaxValue = enemyMechData.ShieldSubsystem_MaxHealth;		EnemyShieldsHealthBarYellowBar.Value = enemyMechData.ShieldSubsystem_CurrentHealth;
			EnemyEvasionHealthBarYellowBar.MinValue = 0; 	EnemyEvasionHealthBarYellowBar.MaxValue = enemyMechData.MovementSubsystem_MaxHealth;	EnemyEvasionHealthBarYellowBar.Value = enemyMechData.MovementSubsystem_CurrentHealth;
		}

		// Stored even when null, and a null value makes UpdateUIElements skip all drawing.
		EnemyMechData = enemyMechData;
	}

    public void OnEnemyMechOverheats()
    {

    }

    /// <summary>
    /// The mech whose values are drawn; null means nothing is drawn.
    /// </summary>
    private MechData EnemyMechData {get;set;}

	// Use this for initialization
	public void InitPanel() 
	{	
		List<dfTweenGroup> tweenGroups = new List<dfTweenGroup>();
		
		// Collects every tween group under this panel so the two named ones can be picked out.
		GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<dfTweenGroup>(this.transform, tweenGroups);

		// Single throws unless exactly one group carries each name.
		this.PanelShowTween = tweenGroups.Where(x=>x.TweenName == "EnemySubsystemTargetShow").Single();
		this.PanelHideTween = tweenGroups.Where(x=>x.TweenName == "EnemySubsystemTargetHide").Single();

		// Each call to InitPanel adds another subscription, so it is meant to run once.
		PanelShowTween.TweenCompleted += PanelShowTweenComplete;
		PanelHideTween.TweenCompleted += PanelHideTweenComplete;

		#region Assign Subsystem Target Buttons

		EnemyWeaponATargetButton  	= GameUtils.FindChildOfTransformRecursive(this.transform, "WepATargetButton").GetComponent<SubsystemTargetButton>();
		EnemyWeaponBTargetButton 	= GameUtils.FindChildOfTransformRecursive(this.transform, "WepBTargetButton").GetComponent<SubsystemTargetButton>();
		EnemyShieldsTargetButton 	= GameUtils.FindChildOfTransformRecursive(this.transform, "ShieldTargetButton").GetComponent<SubsystemTargetButton>();
		EnemyEvasionTargetButton 	= GameUtils.FindChildOfTransformRecursive(this.transform, "EvasionTargetButton").GetComponent<SubsystemTargetButton>();

		WeaponATooltipData = EnemyWeaponATargetButton.GetComponent<WeaponToolTipData>();
		WeaponBTooltipData = EnemyWeaponBTargetButton.GetComponent<WeaponToolTipData>();
		ShieldTooltipData = EnemyShieldsTargetButton.GetComponent<ShieldToolTipData>();
		MovementTooltipData = EnemyEvasionTargetButton.GetComponent<MovementToolTipData>();

		WeaponAIcon					= GameUtils.FindChildOfTransformRecursive(this.transform, "EnemyWeaponAIcon").GetComponent<dfTextureSprite>();
		WeaponBIcon 				= GameUtils.FindChildOfTransformRecursive(this.transform, "EnemyWeaponBIcon").GetComponent<dfTextureSprite>();
		ShieldIcon 					= GameUtils.FindChildOfTransformRecursive(this.transform, "EnemyShieldIcon").GetComponent<dfTextureSprite>();
		MovementIcon 				= GameUtils.FindChildOfTransformRecursive(this.transform, "EnemyEvasionIcon").GetComponent<dfTextureSprite>();
		
		EnemyWeaponAHealthBar 		= GameUtils.FindChildOfTransformRecursive(this.transform, "WepAHealthBar").GetComponent<dfProgressBar>();
		EnemyWeaponBHealthBar 		= GameUtils.FindChildOfTransformRecursive(this.transform, "WepBHealthBar").GetComponent<dfProgressBar>();
		EnemyEvasionHealthBar 		= GameUtils.FindChildOfTransformRecursive(this.transform, "EvasionHealthBar").GetComponent<dfProgressBar>();
		EnemyShieldsHealthBar 		= GameUtils.FindChildOfTransformRecursive(this.transform, "ShieldHealthBar").GetComponent<dfProgressBar>();

		EnemyWeaponAHealthBarYellowBar = GameUtils.FindChildOfTransformRecursive(this.transform, "WepAHealthBarYellowBar").GetComponent<dfProgressBar>();
		EnemyWeaponBHealthBarYellowBar = GameUtils.FindChildOfTransformRecursive(this.transform, "WepBHealthBarYellowBar").GetComponent<dfProgressBar>();
		EnemyEvasionHealthBarYellowBar = GameUtils.FindChildOfTransformRecursive(this.transform, "EvasionHealthBarYellowBar").GetComponent<dfProgressBar>();
		EnemyShieldsHealthBarYellowBar = GameUtils.FindChildOfTransformRecursive(this.transform, "ShieldHealthBarYellowBar").GetComponent<dfProgressBar>();

		// The search is scoped to each trailing bar because all four labels share the name
		// HealthText.
		EnemyWeaponAHealthText 		= GameUtils.FindChildOfTransformRecursive(this.EnemyWeaponAHealthBarYellowBar.transform, "HealthText").GetComponent<dfLabel>();
		EnemyWeaponBHealthText 		= GameUtils.FindChildOfTransformRecursive(this.EnemyWeaponBHealthBarYellowBar.transform, "HealthText").GetComponent<dfLabel>();
		EnemyEvasionHealthText 		= GameUtils.FindChildOfTransformRecursive(this.EnemyEvasionHealthBarYellowBar.transform, "HealthText").GetComponent<dfLabel>();
		EnemyShieldsHealthText 		= GameUtils.FindChildOfTransformRecursive(this.EnemyShieldsHealthBarYellowBar.transform, "HealthText").GetComponent<dfLabel>();

		#endregion


		EnemyCoolantBar				= GameUtils.FindChildOfTransformRecursive(this.transform, "EnemyCoolantBar").GetComponent<dfProgressBar>();
		EnemyCoolantText 		= GameUtils.FindChildOfTransformRecursive(this.EnemyCoolantBar.transform, "CoolantNumber").GetComponent<dfLabel>();



		ShowHideButton = GameUtils.FindChildOfTransformRecursive(this.transform, "EnemySubsystemTargetSelectionButton").GetComponent<dfButton>();
		
		ShowHideButton.Click+= ShowHideButton_Click;

		// The overheat particles are looked up under the coolant bar.
		BarOverheatedParticles = GameUtils.FindChildOfTransformRecursive(this.EnemyCoolantBar.transform, "BarOverheatedParticles").GetComponent<UIParticleSystem>();
		                             
		EnemyLocationTargetPanelBG = GameUtils.FindChildOfTransformRecursive(this.transform, "EnemyLocationTargetPanelBG").GetComponent<dfControl>();
		// Starts hidden to match the closed state set below.
		EnemyLocationTargetPanelBG.IsVisible = false;

		PanelOpen = false;
	}

	/// <summary>
	/// Closes the panel for outside callers without the click lock check; the show tween is stopped
	/// first so it cannot keep moving the panel while the hide tween plays.
	/// </summary>
	public void HidePanelIfVisible()
	{
		if(this.PanelOpen == true)
		{
			PanelShowTween.Stop();
			PanelHideTween.Reset();
			PanelHideTween.Play();
			this.PanelOpen = false;
			SoundSettings.PlaySound(SoundSettings.GameSFX.BattleUI_ClostAimingMenu);

		}
	}
	
	private void ShowHideButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Clicks during a running tween are dropped rather than queued.
		if(doingTween == false)
		{
			if(PanelOpen == true)
			{
				// Stopping the opposite tween and resetting the new one keeps the two from
				// fighting and makes the new one start from its beginning.
				this.PanelShowTween.Stop();
				PanelHideTween.Reset();
				PanelHideTween.Play();
				SoundSettings.PlaySound(SoundSettings.GameSFX.BattleUI_ClostAimingMenu);
			}
			else
			{
				PanelHideTween.Stop();
				PanelShowTween.Reset();
				PanelShowTween.Play();
				
				// The background must be visible before the panel slides in.
				this.EnemyLocationTargetPanelBG.IsVisible = true;
				SoundSettings.PlaySound(SoundSettings.GameSFX.BattleUI_OpenAimingMenu);
			}
			
			// Flipped and locked only after a tween has been started.
			PanelOpen = !PanelOpen;
			this.doingTween = true;
		}
	}

	/// <summary>
	/// Releases the click lock and marks the four icon sprites for redraw now that the panel has
	/// finished opening.
	/// </summary>
	private void PanelShowTweenComplete(dfTweenPlayableBase sender)
	{
		this.doingTween = false;

		WeaponAIcon.Invalidate();
		WeaponBIcon.Invalidate();
		ShieldIcon.Invalidate();
		MovementIcon.Invalidate();
	}

	private void PanelHideTweenComplete(dfTweenPlayableBase sender)
	{
		this.doingTween = false;
		// Hiding the background only here keeps it in place until the panel has fully slid away.
		this.EnemyLocationTargetPanelBG.IsVisible = false;
	}


	// Update is called once per frame
	void Update () 
	{
		UpdateUIElements();
	}

	/// <summary>
	/// Returns at once while no enemy data is set; otherwise rewrites every control from the data
	/// each frame, so equipment or health changes show without further calls.
	/// </summary>
	private void UpdateUIElements()
	{
		if(this.EnemyMechData == null)
		{
			return;
		}
		
		// Tooltips are refreshed every frame so they follow the enemy's current equipment.
		WeaponATooltipData.SetTooltipDataAsEquippedWeapon(EnemyMechData, MechData.MechSubsystem.WeaponA);
		WeaponBTooltipData.SetTooltipDataAsEquippedWeapon(EnemyMechData, MechData.MechSubsystem.WeaponB);
		ShieldTooltipData.SetTooltipDataAsEquippedShield(EnemyMechData);
		MovementTooltipData.SetTooltipDataAsEquippedMovement(EnemyMechData);
		
		WeaponAIcon.Texture = EnemyMechData.WeaponASubsystem_Definition.WeaponIcon;
		WeaponBIcon.Texture = EnemyMechData.WeaponBSubsystem_Definition.WeaponIcon;
		ShieldIcon.Texture = EnemyMechData.ShieldSubsystem_Definition.ShieldIcon;
		MovementIcon.Texture = EnemyMechData.MovementSubsystem_Definition.MovementIcon;
		
		// Limits are reapplied each frame so a change in maximum health or coolant is reflected.
		EnemyWeaponAHealthBar.MinValue = 0;
		EnemyWeaponBHealthBar.MinValue = 0;
		EnemyEvasionHealthBar.MinValue = 0;
		EnemyShieldsHealthBar.MinValue = 0;
		
		EnemyWeaponAHealthBar.MaxValue = EnemyMechData.WeaponASubsystem_MaxHealth;
		EnemyWeaponBHealthBar.MaxValue = EnemyMechData.WeaponBSubsystem_MaxHealth;
		EnemyEvasionHealthBar.MaxValue = EnemyMechData.MovementSubsystem_MaxHealth;
		EnemyShieldsHealthBar.MaxValue = EnemyMechData.ShieldSubsystem_MaxHealth;
		
		EnemyWeaponAHealthBar.Value = EnemyMechData.WeaponASubsystem_CurrentHealth;
		EnemyWeaponBHealthBar.Value = EnemyMechData.WeaponBSubsystem_CurrentHealth;
		EnemyEvasionHealthBar.Value = EnemyMechData.MovementSubsystem_CurrentHealth;
		EnemyShieldsHealthBar.Value = EnemyMechData.ShieldSubsystem_CurrentHealth;
		
		EnemyWeaponAHealthBarYellowBar.MinValue = 0;
		EnemyWeaponBHealthBarYellowBar.MinValue = 0;
		EnemyEvasionHealthBarYellowBar.MinValue = 0;
		EnemyShieldsHealthBarYellowBar.MinValue = 0;
		
		EnemyWeaponAHealthBarYellowBar.MaxValue = EnemyMechData.WeaponASubsystem_MaxHealth;
		EnemyWeaponBHealthBarYellowBar.MaxValue = EnemyMechData.WeaponBSubsystem_MaxHealth;
		EnemyEvasionHealthBarYellowBar.MaxValue = EnemyMechData.MovementSubsystem_MaxHealth;
		EnemyShieldsHealthBarYellowBar.MaxValue = EnemyMechData.ShieldSubsystem_MaxHealth;
		
		// The trailing bar falls by a quarter of max health per second but never below current
		// health, and snaps up if health rises; with max 200 and a 0.02 s frame it drops 1 per
		// frame, so a full drain takes 4 seconds.
		EnemyWeaponAHealthBarYellowBar.Value = Mathf.Max(EnemyMechData.WeaponASubsystem_CurrentHealth, EnemyWeaponAHealthBarYellowBar.Value - EnemyMechData.WeaponASubsystem_MaxHealth*0.25f*Time.deltaTime);
		EnemyWeaponBHealthBarYellowBar.Value = Mathf.Max(EnemyMechData.WeaponBSubsystem_CurrentHealth, EnemyWeaponBHealthBarYellowBar.Value - EnemyMechData.WeaponBSubsystem_MaxHealth*0.25f*Time.deltaTime);
		EnemyEvasionHealthBarYellowBar.Value = Mathf.Max(EnemyMechData.MovementSubsystem_CurrentHealth, EnemyEvasionHealthBarYellowBar.Value - EnemyMechData.MovementSubsystem_MaxHealth*0.25f*Time.deltaTime);
		EnemyShieldsHealthBarYellowBar.Value = Mathf.Max(EnemyMechData.ShieldSubsystem_CurrentHealth, EnemyShieldsHealthBarYellowBar.Value - EnemyMechData.ShieldSubsystem_MaxHealth*0.25f*Time.deltaTime);
		
		// The value is wrapped in color markup: red when current health is at or below a quarter
		// of max, white otherwise; with max 200 the cut-off is 50, so 50 shows red and 51 white.
		EnemyWeaponAHealthText.Text = string.Format("[color {0}]{1}[/color]", (EnemyMechData.WeaponASubsystem_CurrentHealth <= (EnemyMechData.WeaponASubsystem_MaxHealth)/4) ? "#ab0808" : "#FFFFFF", EnemyMechData.WeaponASubsystem_CurrentHealth);
		EnemyWeaponBHealthText.Text = string.Format("[color {0}]{1}[/color]", (EnemyMechData.WeaponBSubsystem_CurrentHealth <= (EnemyMechData.WeaponBSubsystem_MaxHealth)/4) ? "#ab0808" : "#FFFFFF", EnemyMechData.WeaponBSubsystem_CurrentHealth);
		EnemyEvasionHealthText.Text = string.Format("[color {0}]{1}[/color]", (EnemyMechData.MovementSubsystem_CurrentHealth <= (EnemyMechData.MovementSubsystem_MaxHealth)/4) ? "#ab0808" : "#FFFFFF", EnemyMechData.MovementSubsystem_CurrentHealth);
		EnemyShieldsHealthText.Text = string.Format("[color {0}]{1}[/color]", (EnemyMechData.ShieldSubsystem_CurrentHealth <= (EnemyMechData.ShieldSubsystem_MaxHealth)/4) ? "#ab0808" : "#FFFFFF", EnemyMechData.ShieldSubsystem_CurrentHealth);


		//Enemy Coolant
		
		EnemyCoolantBar.MinValue = 0;
		// The coolant bar runs from zero to the mech's coolant storage.
		EnemyCoolantBar.MaxValue = EnemyMechData.Mech_MaxCoolantStorage;
		
		EnemyCoolantBar.Value = EnemyMechData.Mech_CurrentCoolantAmount;
		
		// Same quarter rule as the health labels: with storage 100, 25 or less shows red.
		EnemyCoolantText.Text =  string.Format("[color {0}]{1}[/color]", 
		                                         (EnemyMechData.Mech_CurrentCoolantAmount <= (EnemyMechData.Mech_MaxCoolantStorage)/4) ? "#ab0808" : "#FFFFFF", EnemyMechData.Mech_CurrentCoolantAmount);
		

        // At zero or less coolant the overheat particles fade in at 2 opacity per second, so they
        // reach full in half a second, and fade out at the same rate otherwise; Clamp01 keeps
        // opacity between 0 and 1.
        if (this.EnemyMechData.Mech_CurrentCoolantAmount <= 0)
        {
            this.BarOverheatedParticles.ParticleOpacity = Mathf.Clamp01(BarOverheatedParticles.ParticleOpacity + (Time.deltaTime * 2.0f));
        }
        else
        {
            this.BarOverheatedParticles.ParticleOpacity = Mathf.Clamp01(BarOverheatedParticles.ParticleOpacity - (Time.deltaTime * 2.0f));
        }

    }

    /// <summary>
    /// Assigned in InitPanel from a child of the coolant bar.
    /// </summary>
    private UIParticleSystem BarOverheatedParticles { get; set; }
}
