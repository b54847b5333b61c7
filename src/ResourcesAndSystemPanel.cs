/*
 * Drives the player's battle HUD for four subsystems (weapon A, weapon B, shield, movement) and
 * four resources (ammo, energy, coolant, repair). InitResourceAndSystemPanel finds every bar,
 * label, button, tooltip and particle effect by child name and must run first. SetPlayerData then
 * passes the mech controllers to the eight buttons and, when the mech changes, snaps all health
 * bars to the current values. Each frame, Update refreshes everything from the stored MechData.
 * The main health bars follow health directly, while the yellow bars trail behind and fall at a
 * fixed rate toward current health, so recent damage stays visible for a moment. Labels turn red
 * at low values, and two particle effects fade with the coolant level.
 */
using UnityEngine;
using System.Linq;

public class ResourcesAndSystemPanel : MonoBehaviour
{
    /// <summary>
    /// Null until SetPlayerData is given a mech; Update skips all work while it is null.
    /// </summary>
    MechData PlayerMechData{get;set;}
    
    /// <summary>
    /// Each subsystem has two bars over the same range: the plain bar shows current health, and the
    /// yellow bar lags behind it after damage.
    /// </summary>
    dfProgressBar WeaponAHealthBar{get;set;}
    dfProgressBar WeaponAHealthBarYellowBar{get;set;}
    dfLabel WeaponAHealthText{get;set;}
    SubsystemRepairButton WeaponARepairButton{get;set;}
    SubsystemActivateButton WeaponAActivateButton{get;set;}
    dfProgressBar WeaponBHealthBar{get;set;}
    dfProgressBar WeaponBHealthBarYellowBar{get;set;}
    dfLabel WeaponBHealthText{get;set;}
    SubsystemRepairButton WeaponBRepairButton{get;set;}
    SubsystemActivateButton WeaponBActivateButton{get;set;}
    dfProgressBar ShieldsHealthBar{get;set;}
    dfProgressBar ShieldsHealthBarYellowBar{get;set;}
    dfLabel ShieldsHealthText{get;set;}
    SubsystemRepairButton ShieldsRepairButton{get;set;}
    SubsystemActivateButton ShieldsActivateButton{get;set;}
    dfProgressBar MovementHealthBar{get;set;}
    dfProgressBar MovementHealthBarYellowBar{get;set;}
    dfLabel MovementHealthText{get;set;}
    SubsystemRepairButton MovementRepairButton{get;set;}
    SubsystemActivateButton MovementActivateButton{get;set;}
    /// <summary>
    /// The resource bars are refreshed only in Update; SetPlayerData does not touch them.
    /// </summary>
    dfProgressBar AmmoBar{get;set;}
    dfProgressBar EnergyBar{get;set;}
    dfProgressBar CoolantBar{get;set;}
    dfProgressBar RepairBar{get;set;}
    dfLabel AmmoText{get;set;}
    dfLabel EnergyText{get;set;}
    dfLabel CoolantText{get;set;}
    dfLabel RepairText{get;set;}

    WeaponToolTipData WeaponANameToolTipData{get;set;}
    WeaponToolTipData WeaponBNameToolTipData{get;set;}
    ShieldToolTipData ShieldNameToolTipData{get;set;}
    MovementToolTipData MovementNameToolTipData{get;set;}

    /// <summary>
    /// Both effects are shown or hidden only by fading ParticleOpacity in Update, never by enabling
    /// or disabling them.
    /// </summary>
    UIParticleSystem BarLowCoolantParticle{get;set;}
    UIParticleSystem BarOverheatedParticles{get;set;}

    /// <summary>
    /// The controllers are handed to all eight buttons on every call, even when the mech data is
    /// null or unchanged.
    /// </summary>
    public void SetPlayerData(MechData playerMechData, MechController playerMechController, MechController enemyMechController)
    {
        WeaponARepairButton.SetMechControllerSource(playerMechController, enemyMechController);
        WeaponBRepairButton.SetMechControllerSource(playerMechController, enemyMechController);
        ShieldsRepairButton.SetMechControllerSource(playerMechController, enemyMechController);
        MovementRepairButton.SetMechControllerSource(playerMechController, enemyMechController);
        
        WeaponAActivateButton.SetMechControllerSource(playerMechController, enemyMechController);
        WeaponBActivateButton.SetMechControllerSource(playerMechController, enemyMechController);
        ShieldsActivateButton.SetMechControllerSource(playerMechController, enemyMechController);
        MovementActivateButton.SetMechControllerSource(playerMechController, enemyMechController);

        // Both bar sets are snapped only when a different, non-null mech arrives. Without this, a
        // yellow bar left high from an earlier mech would slowly drain down in Update. Calling
        // again with the same mech leaves any running yellow-bar lag untouched.
        if(playerMechData != null && PlayerMechData != playerMechData)
        {
            WeaponAHealthBar.MinValue = 0;
            WeaponAHealthBar.MaxValue = playerMechData.WeaponASubsystem_MaxHealth;
            WeaponAHealthBar.Value = playerMechData.WeaponASubsystem_CurrentHealth;
        
            WeaponBHealthBar.MinValue = 0;
            WeaponBHealthBar.MaxValue = playerMechData.WeaponBSubsystem_MaxHealth;
            WeaponBHealthBar.Value = playerMechData.WeaponBSubsystem_CurrentHealth;
        
            ShieldsHealthBar.MinValue = 0;
            ShieldsHealthBar.MaxValue = playerMechData.ShieldSubsystem_MaxHealth;
            ShieldsHealthBar.Value = playerMechData.ShieldSubsystem_CurrentHealth;

            MovementHealthBar.MinValue = 0;
            MovementHealthBar.MaxValue = playerMechData.MovementSubsystem_MaxHealth;
            MovementHealthBar.Value = playerMechData.MovementSubsystem_CurrentHealth;



            // The yellow bars start equal to health, so no lagging drop is shown for the new mech.
            WeaponAHealthBarYellowBar.MinValue = 0;
            WeaponAHealthBarYellowBar.MaxValue = playerMechData.WeaponASubsystem_MaxHealth;
            WeaponAHealthBarYellowBar.Value = playerMechData.WeaponASubsystem_CurrentHealth;
        
            WeaponBHealthBarYellowBar.MinValue = 0;
            WeaponBHealthBarYellowBar.MaxValue = playerMechData.WeaponBSubsystem_MaxHealth;
            WeaponBHealthBarYellowBar.Value = playerMechData.WeaponBSubsystem_CurrentHealth;
        
            ShieldsHealthBarYellowBar.MinValue = 0;
            ShieldsHealthBarYellowBar.MaxValue = playerMechData.ShieldSubsystem_MaxHealth;
            ShieldsHealthBarYellowBar.Value = playerMechData.ShieldSubsystem_CurrentHealth;

            MovementHealthBarYellowBar.MinValue = 0;
            MovementHealthBarYellowBar.MaxValue = playerMechData.MovementSubsystem_MaxHealth;
            MovementHealthBarYellowBar.Value = playerMechData.MovementSubsystem_CurrentHealth;
        }

        // Stored even when it is null, which switches Update off.
        PlayerMechData = playerMechData;
    }

    /// <summary>
    /// Must run before SetPlayerData and before the first Update, since both use these references
    /// without null checks.
    /// </summary>
    public void InitResourceAndSystemPanel()
    {
        // The child names must match the scene objects exactly; the movement controls are looked
        // up under names that begin with "Evasion".
        WeaponAHealthBar = GameUtils.FindChildOfTransformRecursive(transform,"WepAHealthBar").GetComponent<dfProgressBar>();
        WeaponAHealthBarYellowBar = GameUtils.FindChildOfTransformRecursive(transform,"WepAHealthBarYellowBar").GetComponent<dfProgressBar>();
        WeaponAHealthText = GameUtils.FindChildOfTransformRecursive(transform,"WepAHealthText").GetComponent<dfLabel>();
        WeaponARepairButton = GameUtils.FindChildOfTransformRecursive(transform,"WepARepairButton").GetComponent<SubsystemRepairButton>();
        WeaponAActivateButton = GameUtils.FindChildOfTransformRecursive(transform,"WepAFireButton").GetComponent<SubsystemActivateButton>();
        WeaponBHealthBar = GameUtils.FindChildOfTransformRecursive(transform,"WepBHealthBar").GetComponent<dfProgressBar>();
        WeaponBHealthBarYellowBar = GameUtils.FindChildOfTransformRecursive(transform,"WepBHealthBarYellowBar").GetComponent<dfProgressBar>();
        WeaponBHealthText = GameUtils.FindChildOfTransformRecursive(transform,"WepBHealthText").GetComponent<dfLabel>();
        WeaponBRepairButton = GameUtils.FindChildOfTransformRecursive(transform,"WepBRepairButton").GetComponent<SubsystemRepairButton>();
        WeaponBActivateButton = GameUtils.FindChildOfTransformRecursive(transform,"WepBFireButton").GetComponent<SubsystemActivateButton>();
        ShieldsHealthBar = GameUtils.FindChildOfTransformRecursive(transform,"ShieldHealthBar").GetComponent<dfProgressBar>();
        ShieldsHealthBarYellowBar = GameUtils.FindChildOfTransformRecursive(transform,"ShieldHealthBarYellowBar").GetComponent<dfProgressBar>();
        ShieldsHealthText = GameUtils.FindChildOfTransformRecursive(transform,"ShieldHealthText").GetComponent<dfLabel>();
        ShieldsRepairButton = GameUtils.FindChildOfTransformRecursive(transform,"ShieldRepairButton").GetComponent<SubsystemRepairButton>();
        ShieldsActivateButton = GameUtils.FindChildOfTransformRecursive(transform,"ShieldActivateButton").GetComponent<SubsystemActivateButton>();
        MovementHealthBar = GameUtils.FindChildOfTransformRecursive(transform,"EvasionHealthBar").GetComponent<dfProgressBar>();
        MovementHealthBarYellowBar = GameUtils.FindChildOfTransformRecursive(transform,"EvasionHealthBarYellowBar").GetComponent<dfProgressBar>();
        MovementHealthText = GameUtils.FindChildOfTransformRecursive(transform,"EvasionHealthText").GetComponent<dfLabel>();
        MovementRepairButton = GameUtils.FindChildOfTransformRecursive(transform,"EvasionRepairButton").GetComponent<SubsystemRepairButton>();
        MovementActivateButton = GameUtils.FindChildOfTransformRecursive(transform,"EvasionActivateButton").GetComponent<SubsystemActivateButton>();
        AmmoBar = GameUtils.FindChildOfTransformRecursive(transform,"AmmoBar").GetComponent<dfProgressBar>();
        EnergyBar = GameUtils.FindChildOfTransformRecursive(transform,"EnergyBar").GetComponent<dfProgressBar>();
        CoolantBar = GameUtils.FindChildOfTransformRecursive(transform,"CoolantBar").GetComponent<dfProgressBar>();
        RepairBar = GameUtils.FindChildOfTransformRecursive(transform,"RepairBar").GetComponent<dfProgressBar>();
        // The number labels are searched for under their own bar rather than the whole panel, so
        // these names only need to be unique within each bar.
        AmmoText = GameUtils.FindChildOfTransformRecursive(AmmoBar.transform,"AmmoNumber").GetComponent<dfLabel>();
        EnergyText = GameUtils.FindChildOfTransformRecursive(EnergyBar.transform,"EnergyNumber").GetComponent<dfLabel>();
        CoolantText = GameUtils.FindChildOfTransformRecursive(CoolantBar.transform,"CoolantNumber").GetComponent<dfLabel>();
        RepairText = GameUtils.FindChildOfTransformRecursive(RepairBar.transform,"RepairNumber").GetComponent<dfLabel>();

        WeaponANameToolTipData = GameUtils.FindChildOfTransformRecursive(transform,"WepAName").GetComponent<WeaponToolTipData>();
        WeaponBNameToolTipData = GameUtils.FindChildOfTransformRecursive(transform,"WepBName").GetComponent<WeaponToolTipData>();
        ShieldNameToolTipData = GameUtils.FindChildOfTransformRecursive(transform,"ShieldName").GetComponent<ShieldToolTipData>();
        MovementNameToolTipData = GameUtils.FindChildOfTransformRecursive(transform,"EvasionName").GetComponent<MovementToolTipData>();

        BarLowCoolantParticle = GameUtils.FindChildOfTransformRecursive(transform,"BarLowCoolantParticle").GetComponent<UIParticleSystem>();
        BarOverheatedParticles = GameUtils.FindChildOfTransformRecursive(transform,"BarOverheatedParticles").GetComponent<UIParticleSystem>();
    }

    public void OnMechOverheats()
    {
    }

	/// <summary>
	/// Nothing here is cached between frames except the yellow bars' own values and the particle
	/// opacities, which carry the lag and fade from one frame to the next.
	/// </summary>
	void Update()
	{
        if(PlayerMechData == null)
            return;

        // MinValue and MaxValue are set again every frame, so a change to max health rescales the
        // bar immediately.
        WeaponAHealthBar.MinValue = 0;
        WeaponAHealthBar.MaxValue = PlayerMechData.WeaponASubsystem_MaxHealth;
        WeaponAHealthBar.Value = PlayerMechData.WeaponASubsystem_CurrentHealth;
        
        WeaponBHealthBar.MinValue = 0;
        WeaponBHealthBar.MaxValue = PlayerMechData.WeaponBSubsystem_MaxHealth;
        WeaponBHealthBar.Value = PlayerMechData.WeaponBSubsystem_CurrentHealth;
        
        ShieldsHealthBar.MinValue = 0;
        ShieldsHealthBar.MaxValue = PlayerMechData.ShieldSubsystem_MaxHealth;
        ShieldsHealthBar.Value = PlayerMechData.ShieldSubsystem_CurrentHealth;

        MovementHealthBar.MinValue = 0;
        MovementHealthBar.MaxValue = PlayerMechData.MovementSubsystem_MaxHealth;
        MovementHealthBar.Value = PlayerMechData.MovementSubsystem_CurrentHealth;



        // The yellow bar keeps the same range as its health bar, so the two bars stay visually
        // aligned.
        WeaponAHealthBarYellowBar.MinValue = 0;
        WeaponAHealthBarYellowBar.MaxValue = PlayerMechData.WeaponASubsystem_MaxHealth;
        // The yellow bar drops by 20% of max health per second but never below current health.
        // Example: with max 100, yellow at 80, health at 50 and deltaTime 0.05, the new value is
        // max(50, 80 - 100*0.2*0.05) = 79, and the bar reaches 50 after (80-50)/20 = 1.5 seconds.
        // Healing above the yellow value lifts it at once through Max.
        WeaponAHealthBarYellowBar.Value = Mathf.Max(PlayerMechData.WeaponASubsystem_CurrentHealth,
                                                    WeaponAHealthBarYellowBar.Value - (PlayerMechData.WeaponASubsystem_MaxHealth*0.2f)*Time.deltaTime);
        
        WeaponBHealthBarYellowBar.MinValue = 0;
        WeaponBHealthBarYellowBar.MaxValue = PlayerMechData.WeaponBSubsystem_MaxHealth;
        WeaponBHealthBarYellowBar.Value = Mathf.Max(PlayerMechData.WeaponBSubsystem_CurrentHealth,
                                                    WeaponBHealthBarYellowBar.Value - ((PlayerMechData.WeaponBSubsystem_MaxHealth*0.2f*Time.deltaTime)));
        
        ShieldsHealthBarYellowBar.MinValue = 0;
        ShieldsHealthBarYellowBar.MaxValue = PlayerMechData.ShieldSubsystem_MaxHealth;
        ShieldsHealthBarYellowBar.Value = Mathf.Max(PlayerMechData.ShieldSubsystem_CurrentHealth,
                                                    ShieldsHealthBarYellowBar.Value - ((PlayerMechData.ShieldSubsystem_MaxHealth*0.2f*Time.deltaTime)));

        MovementHealthBarYellowBar.MinValue = 0;
        MovementHealthBarYellowBar.MaxValue = PlayerMechData.MovementSubsystem_MaxHealth;
        MovementHealthBarYellowBar.Value = Mathf.Max(PlayerMechData.MovementSubsystem_CurrentHealth,
                                                    MovementHealthBarYellowBar.Value - ((PlayerMechData.MovementSubsystem_MaxHealth*0.2f)*Time.deltaTime));

        // The health number uses dfLabel colour markup and turns red at a quarter of max health or
        // less. Example: with max 100, it is red at 25 and below.
        WeaponAHealthText.Text = string.Format("[color {0}]{1}[/color]",(PlayerMechData.WeaponASubsystem_CurrentHealth <= (PlayerMechData.WeaponASubsystem_MaxHealth/4) ? "#ab0808" : "#FFFFFF"),PlayerMechData.WeaponASubsystem_CurrentHealth);
        WeaponBHealthText.Text = string.Format("[color {0}]{1}[/color]",(PlayerMechData.WeaponBSubsystem_CurrentHealth <= (PlayerMechData.WeaponBSubsystem_MaxHealth/4) ? "#ab0808" : "#FFFFFF"),PlayerMechData.WeaponBSubsystem_CurrentHealth);
        ShieldsHealthText.Text = string.Format("[color {0}]{1}[/color]",(PlayerMechData.ShieldSubsystem_CurrentHealth <= (PlayerMechData.ShieldSubsystem_MaxHealth/4) ? "#ab0808" : "#FFFFFF"),PlayerMechData.ShieldSubsystem_CurrentHealth);
        MovementHealthText.Text = string.Format("[color {0}]{1}[/color]",(PlayerMechData.MovementSubsystem_CurrentHealth <= (PlayerMechData.MovementSubsystem_MaxHealth/4) ? "#ab0808" : "#FFFFFF"),PlayerMechData.MovementSubsystem_CurrentHealth);

        // The resource bars track the stored amounts directly and have no lagging companion.
        AmmoBar.MinValue = 0;
        AmmoBar.MaxValue = PlayerMechData.Mech_MaxAmmoStorage;
        AmmoBar.Value = PlayerMechData.Mech_CurrentAmmoAmount;

        EnergyBar.MinValue = 0;
        EnergyBar.MaxValue = PlayerMechData.Mech_MaxEnergyStorage;
        EnergyBar.Value = PlayerMechData.Mech_CurrentEnergyAmount;

        CoolantBar.MinValue = 0;
        CoolantBar.MaxValue = PlayerMechData.Mech_MaxCoolantStorage;
        CoolantBar.Value = PlayerMechData.Mech_CurrentCoolantAmount;

        RepairBar.MinValue = 0;
        RepairBar.MaxValue = PlayerMechData.Mech_MaxRepairStorage;
        RepairBar.Value = PlayerMechData.Mech_CurrentRepairAmount;

        // Resource numbers turn red only when the amount is zero or below; there is no partial
        // threshold as there is for health.
        AmmoText.Text = string.Format("[color {0}]{1}[/color]",(PlayerMechData.Mech_CurrentAmmoAmount <= 0 ? "#ab0808" : "#FFFFFF"),PlayerMechData.Mech_CurrentAmmoAmount);
        EnergyText.Text = string.Format("[color {0}]{1}[/color]",(PlayerMechData.Mech_CurrentEnergyAmount <= 0 ? "#ab0808" : "#FFFFFF"),PlayerMechData.Mech_CurrentEnergyAmount);
        CoolantText.Text = string.Format("[color {0}]{1}[/color]",(PlayerMechData.Mech_CurrentCoolantAmount <= 0 ? "#ab0808" : "#FFFFFF"),PlayerMechData.Mech_CurrentCoolantAmount);
        RepairText.Text = string.Format("[color {0}]{1}[/color]",(PlayerMechData.Mech_CurrentRepairAmount <= 0 ? "#ab0808" : "#FFFFFF"),PlayerMechData.Mech_CurrentRepairAmount);

        // The tooltips are rebuilt every frame from the current mech, so they always describe the
        // equipment now in place.
        WeaponANameToolTipData.SetTooltipDataAsEquippedWeapon(PlayerMechData,MechData.MechSubsystem.WeaponA);;
        WeaponBNameToolTipData.SetTooltipDataAsEquippedWeapon(PlayerMechData,MechData.MechSubsystem.WeaponB);;
        ShieldNameToolTipData.SetTooltipDataAsEquippedShield(PlayerMechData);;
        MovementNameToolTipData.SetTooltipDataAsEquippedMovement(PlayerMechData);

        // The low-coolant effect fades in at 5 coolant or less. Its opacity changes by 2 per
        // second, so a full fade between 0 and 1 takes half a second, and Clamp01 keeps the value
        // within that range.
        if(PlayerMechData.Mech_CurrentCoolantAmount <= 5)
        {
            BarLowCoolantParticle.ParticleOpacity = Mathf.Clamp01(BarLowCoolantParticle.ParticleOpacity + Time.deltaTime * 2); 
        }
        else
        {
            BarLowCoolantParticle.ParticleOpacity = Mathf.Clamp01(BarLowCoolantParticle.ParticleOpacity - Time.deltaTime * 2); 
        }

        // The overheat effect needs coolant at zero or below. Since 0 is also at most 5, both
        // effects show together when the mech is overheated.
        if(PlayerMechData.Mech_CurrentCoolantAmount <= 0)
        {
            BarOverheatedParticles.ParticleOpacity = Mathf.Clamp01(BarOverheatedParticles.ParticleOpacity + Time.deltaTime * 2); 
        }
        else
        {
            BarOverheatedParticles.ParticleOpacity = Mathf.Clamp01(BarOverheatedParticles.ParticleOpacity - Time.deltaTime * 2); 
        }
	}
}
