/*
 * Shows the displayed mech's health, shield or armour value, evasion, and its shield and movement
 * level pips. SetMechData picks the mech, InitCommanderPanel finds the controls by child name, and
 * Update redraws them every frame. A yellow backing bar trails the health bar by draining toward
 * current health over time. Any text at or below zero is coloured red, and overdriven shields or
 * movement are coloured green.
 */
using UnityEngine;

public class CommanderInfoPanel : MonoBehaviour
{
    /// <summary>
    /// When null, Update returns early and the controls keep their last values.
    /// </summary>
    MechData MechDataToDisplay { get; set; }
    dfProgressBar MechHealthBar { get; set; }
    /// <summary>
    /// The trailing bar behind MechHealthBar. It drops gradually instead of jumping.
    /// </summary>
    dfProgressBar MechYellowHealthBar { get; set; }
    dfLabel MechHeathText { get; set; }
    dfLabel ShieldArmourValue { get; set; }
    dfLabel EvasionPercentage { get; set; }

    dfButton ShieldPip1 { get; set; }
    dfButton ShieldPip2 { get; set; }
    dfButton ShieldPip3 { get; set; }

    dfButton MovementPip1 { get; set; }
    dfButton MovementPip2 { get; set; }
    dfButton MovementPip3 { get; set; }

    /// <summary>
    /// The bars are reset to the mech's current health only when a different mech is passed in.
    /// This makes the yellow bar start level with the health bar instead of draining from the
    /// previous mech's value. Passing the same mech again keeps the drain going.
    /// </summary>
    public void SetMechData(MechData mechData)
    {
        if (mechData != null)
        {
            if (MechDataToDisplay != mechData)
            {
                MechHealthBar.MinValue = 0;
                MechHealthBar.MaxValue = mechData.Mech_MaxHealth;
                MechHealthBar.Value = mechData.Mech_CurrentHealth;
                MechYellowHealthBar.MinValue = 0;
                MechYellowHealthBar.MaxValue = mechData.Mech_MaxHealth;
                MechYellowHealthBar.Value = mechData.Mech_CurrentHealth;
            }
        }

        MechDataToDisplay = mechData;
    }

    /// <summary>
    /// Must run before SetMechData with a non-null mech and before Update does any work, because
    /// both write to these controls.
    /// </summary>
    public void InitCommanderPanel()
    {
        MechHealthBar = GameUtils.FindChildOfTransformRecursive(this.transform, "HealthBar").GetComponent<dfProgressBar>();
        MechYellowHealthBar = GameUtils.FindChildOfTransformRecursive(this.transform, "HealthBarYellowBacking").GetComponent<dfProgressBar>();
        MechHeathText = GameUtils.FindChildOfTransformRecursive(this.transform, "HealthText").GetComponent<dfLabel>();
        ShieldArmourValue = GameUtils.FindChildOfTransformRecursive(this.transform, "MechShieldDisplay").GetComponent<dfLabel>();
        EvasionPercentage = GameUtils.FindChildOfTransformRecursive(this.transform, "MechEvasionDisplay").GetComponent<dfLabel>();
        ShieldPip1 = GameUtils.FindChildOfTransformRecursive(this.transform, "ShieldPip1").GetComponent<dfButton>();
        ShieldPip2 = GameUtils.FindChildOfTransformRecursive(this.transform, "ShieldPip2").GetComponent<dfButton>();
        ShieldPip3 = GameUtils.FindChildOfTransformRecursive(this.transform, "ShieldPip3").GetComponent<dfButton>();
        MovementPip1 = GameUtils.FindChildOfTransformRecursive(this.transform, "MovementPip1").GetComponent<dfButton>();
        MovementPip2 = GameUtils.FindChildOfTransformRecursive(this.transform, "MovementPip2").GetComponent<dfButton>();
        MovementPip3 = GameUtils.FindChildOfTransformRecursive(this.transform, "MovementPip3").GetComponent<dfButton>();

        // Starts the yellow bar full on a 0 to 1 range until a mech sets the real range.
        MechYellowHealthBar.MinValue = 0;
        MechYellowHealthBar.MaxValue = 1;
        MechYellowHealthBar.Value = 1;
    }

    /// <summary>
    /// Rewrites every control each frame from MechDataToDisplay, so the values need no change
    /// events.
    /// </summary>
    void Update()
    {
        if (MechDataToDisplay == null)
            return;

        // Update the health bar
        MechHealthBar.MinValue = 0;
        MechHealthBar.MaxValue = MechDataToDisplay.Mech_MaxHealth;
        MechHealthBar.Value = MechDataToDisplay.Mech_CurrentHealth;

        MechYellowHealthBar.MinValue = 0;
        MechYellowHealthBar.MaxValue = MechDataToDisplay.Mech_MaxHealth;
        // The yellow bar drains at 12.5% of max health per second but never falls below current
        // health. For example, with max 400, yellow at 300 and health 200, it drains 50 per second
        // and meets the health bar after 2 seconds.
        MechYellowHealthBar.Value = Mathf.Max(MechDataToDisplay.Mech_CurrentHealth, MechYellowHealthBar.Value - (MechDataToDisplay.Mech_MaxHealth * 0.125f) * Time.deltaTime);

        // Update health text
        MechHeathText.Text = string.Format("[color {0}]{1}[/color]", MechDataToDisplay.Mech_CurrentHealth <= (MechDataToDisplay.Mech_MaxHealth / 4) ? "#ab0808" : "#FFFFFF", MechDataToDisplay.Mech_CurrentHealth);

        // Update armour or shield hit points
        switch (MechDataToDisplay.ShieldSubsystem_ShieldType)
        {
            // A shield rating at or below 0 is shown red, an overdrive count above 0 is shown
            // green, and any other value is white. Shield types other than these two cases leave
            // the text unchanged.
            case 
            ShieldSubsystemDefinition.ShieldType.EnergyShield:
                bool isOverdriving = MechDataToDisplay.Mech_CurrentNumShieldOverdrives > 0;
                ShieldArmourValue.Text = string.Format("[color {0}]{1}[/color]", MechDataToDisplay.CalculateCurrentShieldRating(true) <= 0 ? "#ab0808" : isOverdriving ? "#71c321" : "#FFFFFF", MechDataToDisplay.CalculateCurrentShieldRating(true));
                break;

            case
            ShieldSubsystemDefinition.ShieldType.Armor:
                ShieldArmourValue.Text = string.Format("[color {0}]{1}%[/color]", MechDataToDisplay.CalculateCurrentArmourPercentage(true) <= 0 ? "#ab0808" : "#FFFFFF", MechDataToDisplay.CalculateCurrentArmourPercentage(true));
                break;
        }

        // Update Mech evasion
        {
            // Braces scope this isOverdriving apart from the one in the shield case. The evasion
            // colour follows the same red/green/white rule.
            bool isOverdriving = MechDataToDisplay.Mech_CurrentNumMovementOverdrives > 0;
            EvasionPercentage.Text = string.Format("[color {0}]{1}%[/color]", MechDataToDisplay.CalculateCurrentEvasionPercentage(true) <= 0 ? "#ab0808" : isOverdriving ? "#71c321" : "#FFFFFF", MechDataToDisplay.CalculateCurrentEvasionPercentage(true));
        }
        
        // Update pips on the Armour Icon
        ShieldPip1.IsEnabled = MechDataToDisplay.Mech_CurrentShieldLevel >= 1;
        ShieldPip2.IsEnabled = MechDataToDisplay.Mech_CurrentShieldLevel >= 2;
        ShieldPip3.IsEnabled = MechDataToDisplay.Mech_CurrentShieldLevel >= 3;

        // Update pips on the Movement Icon
        MovementPip1.IsEnabled = MechDataToDisplay.Mech_CurrentMovementLevel >= 1;
        MovementPip2.IsEnabled = MechDataToDisplay.Mech_CurrentMovementLevel >= 2;
        MovementPip3.IsEnabled = MechDataToDisplay.Mech_CurrentMovementLevel >= 3;

        // Update Shield Overdrive State
        ShieldPip1.BackgroundSprite = MechDataToDisplay.Mech_CurrentNumShieldOverdrives >= 1 ? "PipOverdrive" : "PipLit";
        ShieldPip2.BackgroundSprite = MechDataToDisplay.Mech_CurrentNumShieldOverdrives >= 2 ? "PipOverdrive" : "PipLit";
        ShieldPip3.BackgroundSprite = MechDataToDisplay.Mech_CurrentNumShieldOverdrives >= 3 ? "PipOverdrive" : "PipLit";

        // Update Movement Overdrive State
        MovementPip1.BackgroundSprite = MechDataToDisplay.Mech_CurrentNumMovementOverdrives >= 1 ? "PipOverdrive" : "PipLit";
        MovementPip2.BackgroundSprite = MechDataToDisplay.Mech_CurrentNumMovementOverdrives >= 2 ? "PipOverdrive" : "PipLit";
        MovementPip3.BackgroundSprite = MechDataToDisplay.Mech_CurrentNumMovementOverdrives >= 3 ? "PipOverdrive" : "PipLit";
    }
}
