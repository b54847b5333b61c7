/*
 * Drives a four-slot ability bar for the player's mech during battle. SetPlayerData supplies the
 * mech data and both mech controllers. InitAbilitiesPanel finds the icon, cooldown label, tooltip,
 * button and two particle effects for each slot, and hooks up the click and mouse-down handlers.
 * Each frame, Update calls UpdateMechButton once per slot to sync the icon, cooldown number,
 * tooltip and glows. Buttons or the Q/W/E/R keys fire the ability through AbilityController.
 * InitAbilitiesPanel has to run before the first Update that follows SetPlayerData, because from
 * then on Update reads the components it found.
 */
using UnityEngine;

public class ActiveAbilitiesPanel : MonoBehaviour
{
    /// <summary>
    /// Supplies the MechUniqueID and the Mech_EquippedActiveAbilities list. Update indexes that
    /// list at 0 to 3, so it needs at least four entries, though an entry may be null.
    /// </summary>
    MechData PlayerMechData { get; set; }
    MechController PlayerMechController { get; set; }
    /// <summary>
    /// Read only for IsMechBusy in the usability check, so it must be set before Update reaches a
    /// non-null ability.
    /// </summary>
    MechController EnemyMechController { get; set; }


    /// <summary>
    /// Slots A, B, C and D map to equipped indices 0, 1, 2 and 3 and to keys Q, W, E and R.
    /// </summary>
    dfTextureSprite AbilityAIcon { get; set; }
    dfTextureSprite AbilityBIcon { get; set; }
    dfTextureSprite AbilityCIcon { get; set; }
    dfTextureSprite AbilityDIcon { get; set; }

    dfLabel AbilityACooldownLabel { get; set; }
    dfLabel AbilityBCooldownLabel { get; set; }
    dfLabel AbilityCCooldownLabel { get; set; }
    dfLabel AbilityDCooldownLabel { get; set; }

    dfButton AbilityAButton { get; set; }
    dfButton AbilityBButton { get; set; }
    dfButton AbilityCButton { get; set; }
    dfButton AbilityDButton { get; set; }

    ActiveAbilityToolTipData AbilityAToolTipData { get; set; }
    ActiveAbilityToolTipData AbilityBToolTipData { get; set; }
    ActiveAbilityToolTipData AbilityCToolTipData { get; set; }
    ActiveAbilityToolTipData AbilityDToolTipData { get; set; }

    /// <summary>
    /// Each slot has a ready glow and a running glow. Their ParticleOpacity is faded within 0 to 1
    /// rather than toggled.
    /// </summary>
    UIParticleSystem AbilityACanBeUsedParticleEffect { get; set; }
    UIParticleSystem AbilityAIsActiveParticleEffect { get; set; }
    UIParticleSystem AbilityBCanBeUsedParticleEffect { get; set; }
    UIParticleSystem AbilityBIsActiveParticleEffect { get; set; }
    UIParticleSystem AbilityCCanBeUsedParticleEffect { get; set; }
    UIParticleSystem AbilityCIsActiveParticleEffect { get; set; }
    UIParticleSystem AbilityDCanBeUsedParticleEffect { get; set; }
    UIParticleSystem AbilityDIsActiveParticleEffect { get; set; }

    /// <summary>
    /// Only stores the references. Update skips all work until both player references are non-null.
    /// </summary>
    public void SetPlayerData(MechData playerMechData, MechController playerMechController, MechController enemyMechController)
    {
        PlayerMechData = playerMechData;
        PlayerMechController = playerMechController;
        EnemyMechController = enemyMechController;
    }

    /// <summary>
    /// Looks up every slot's components by child name under this panel. The names for slots A to D
    /// differ only in the slot letter.
    /// </summary>
    public void InitAbilitiesPanel()
    {
        // Get Icon componets for every ability
        AbilityAIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityA").GetComponent<dfTextureSprite>();
        AbilityBIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityB").GetComponent<dfTextureSprite>();
        AbilityCIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityC").GetComponent<dfTextureSprite>();
        AbilityDIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityD").GetComponent<dfTextureSprite>();

        // Get cooldown labels for every ability
        AbilityACooldownLabel = GameUtils.FindChildOfTransformRecursive(this.transform, "AbilityACooldown").GetComponent<dfLabel>();
        AbilityBCooldownLabel = GameUtils.FindChildOfTransformRecursive(this.transform, "AbilityBCooldown").GetComponent<dfLabel>();
        AbilityCCooldownLabel = GameUtils.FindChildOfTransformRecursive(this.transform, "AbilityCCooldown").GetComponent<dfLabel>();
        AbilityDCooldownLabel = GameUtils.FindChildOfTransformRecursive(this.transform, "AbilityDCooldown").GetComponent<dfLabel>();

        // Get tooltips for every ability
        AbilityAToolTipData = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityAButton").GetComponent<ActiveAbilityToolTipData>();
        // The tooltip data and the button sit on the same child object, which is looked up again
        // in the next block.
        AbilityBToolTipData = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityBButton").GetComponent<ActiveAbilityToolTipData>();
        AbilityCToolTipData = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityCButton").GetComponent<ActiveAbilityToolTipData>();
        AbilityDToolTipData = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityDButton").GetComponent<ActiveAbilityToolTipData>();

        // Get button components for every ability
        AbilityAButton = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityAButton").GetComponent<dfButton>();
        AbilityBButton = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityBButton").GetComponent<dfButton>();
        AbilityCButton = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityCButton").GetComponent<dfButton>();
        AbilityDButton = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityDButton").GetComponent<dfButton>();

        // Get particle components for every ability
        AbilityACanBeUsedParticleEffect = GameUtils.FindChildOfTransformRecursive(AbilityAIcon.transform, "ButtonReadyAbilityParticleSystem").GetComponent<UIParticleSystem>();
        AbilityAIsActiveParticleEffect = GameUtils.FindChildOfTransformRecursive(AbilityAIcon.transform, "ButtonActivatedAbilityParticleSystem").GetComponent<UIParticleSystem>();
        AbilityBCanBeUsedParticleEffect = GameUtils.FindChildOfTransformRecursive(AbilityBIcon.transform, "ButtonReadyAbilityParticleSystem").GetComponent<UIParticleSystem>();
        AbilityBIsActiveParticleEffect = GameUtils.FindChildOfTransformRecursive(AbilityBIcon.transform, "ButtonActivatedAbilityParticleSystem").GetComponent<UIParticleSystem>();
        AbilityCCanBeUsedParticleEffect = GameUtils.FindChildOfTransformRecursive(AbilityCIcon.transform, "ButtonReadyAbilityParticleSystem").GetComponent<UIParticleSystem>();
        AbilityCIsActiveParticleEffect = GameUtils.FindChildOfTransformRecursive(AbilityCIcon.transform, "ButtonActivatedAbilityParticleSystem").GetComponent<UIParticleSystem>();
        AbilityDCanBeUsedParticleEffect = GameUtils.FindChildOfTransformRecursive(AbilityDIcon.transform, "ButtonReadyAbilityParticleSystem").GetComponent<UIParticleSystem>();
        AbilityDIsActiveParticleEffect = GameUtils.FindChildOfTransformRecursive(AbilityDIcon.transform, "ButtonActivatedAbilityParticleSystem").GetComponent<UIParticleSystem>();

        // Make sure particles are off
        if (AbilityACanBeUsedParticleEffect)
            AbilityACanBeUsedParticleEffect.ParticleOpacity = 0;
        if (AbilityBCanBeUsedParticleEffect)
            AbilityBCanBeUsedParticleEffect.ParticleOpacity = 0;
        if (AbilityCCanBeUsedParticleEffect)
            AbilityCCanBeUsedParticleEffect.ParticleOpacity = 0;
        if (AbilityDCanBeUsedParticleEffect)
            AbilityDCanBeUsedParticleEffect.ParticleOpacity = 0;

        if (AbilityAIsActiveParticleEffect)
            AbilityAIsActiveParticleEffect.ParticleOpacity = 0;
        if (AbilityBIsActiveParticleEffect)
            AbilityBIsActiveParticleEffect.ParticleOpacity = 0;
        if (AbilityCIsActiveParticleEffect)
            AbilityCIsActiveParticleEffect.ParticleOpacity = 0;
        if (AbilityDIsActiveParticleEffect)
            AbilityDIsActiveParticleEffect.ParticleOpacity = 0;

        // Add event listeners for Ability buttons
        AbilityAButton.Click += AbilityAButton_Click;
        AbilityBButton.Click += AbilityBButton_Click;
        AbilityCButton.Click += AbilityCButton_Click;
        AbilityDButton.Click += AbilityDButton_Click;

        // Add mouse down audio listeners for Ability buttons
        AbilityAButton.MouseDown += AbilityButton_MouseDown;
        AbilityBButton.MouseDown += AbilityButton_MouseDown;
        AbilityCButton.MouseDown += AbilityButton_MouseDown;
        AbilityDButton.MouseDown += AbilityButton_MouseDown;
    }

    void AbilityButton_MouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        SoundSettings.PlaySound("button_special_ability_click");
    }

    void AbilityAButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Index 0 is the same entry that Update uses for slot A and key Q.
        AbilityController.Instance.ActivateActiveAbility(PlayerMechData.MechUniqueID, PlayerMechData.Mech_EquippedActiveAbilities[0]);
    }

    void AbilityBButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        AbilityController.Instance.ActivateActiveAbility(PlayerMechData.MechUniqueID, PlayerMechData.Mech_EquippedActiveAbilities[1]);
    }

    void AbilityCButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        AbilityController.Instance.ActivateActiveAbility(PlayerMechData.MechUniqueID, PlayerMechData.Mech_EquippedActiveAbilities[2]);
    }

    void AbilityDButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        AbilityController.Instance.ActivateActiveAbility(PlayerMechData.MechUniqueID, PlayerMechData.Mech_EquippedActiveAbilities[3]);
    }

    void Update()
    {
        // Runs every frame but does nothing until SetPlayerData has supplied non-null player data
        // and controller.
        if (PlayerMechData == null)
            return;

        if (PlayerMechController == null)
            return;

        // Update Ability A icon and label
        UpdateMechButton(PlayerMechData.Mech_EquippedActiveAbilities[0], AbilityAIcon, AbilityACooldownLabel, AbilityACanBeUsedParticleEffect, AbilityAIsActiveParticleEffect,
                         AbilityAToolTipData, KeyCode.Q);

        // Update Ability B icon and label
        UpdateMechButton(PlayerMechData.Mech_EquippedActiveAbilities[1], AbilityBIcon, AbilityBCooldownLabel, AbilityBCanBeUsedParticleEffect, AbilityBIsActiveParticleEffect,
                         AbilityBToolTipData, KeyCode.W);

        // Update Ability C icon and label
        UpdateMechButton(PlayerMechData.Mech_EquippedActiveAbilities[2], AbilityCIcon, AbilityCCooldownLabel, AbilityCCanBeUsedParticleEffect, AbilityCIsActiveParticleEffect,
                         AbilityCToolTipData, KeyCode.E);

        // Update Ability D icon and label
        UpdateMechButton(PlayerMechData.Mech_EquippedActiveAbilities[3], AbilityDIcon, AbilityDCooldownLabel, AbilityDCanBeUsedParticleEffect, AbilityDIsActiveParticleEffect,
                         AbilityDToolTipData, KeyCode.R);
    }

    /// <summary>
    /// Sets one slot's visuals for this frame from its ability, or from its absence when the
    /// ability is null. Glows move by ClampedDeltaTime * 3 per frame and are clamped to 0..1. For
    /// example, at a delta of 0.02 the opacity changes by 0.06 per frame, so a glow takes about 17
    /// frames to go from 0 to 1.
    /// </summary>
    void UpdateMechButton(AbilityDefinition ability, dfTextureSprite abilityIcon, dfLabel abilityCooldownLabel, UIParticleSystem canBeActivatedParticleSystem, UIParticleSystem isActiveParticleSystem,
                          ActiveAbilityToolTipData toolTipData, KeyCode keycode)
    {
        // An empty slot always looks disabled: no texture, no cooldown number, no tooltip ability,
        // and both glows fading out.
        if (ability == null)
        {
            // Disable and clear the icon
            abilityIcon.IsEnabled = false;
            // Clearing the texture stops an icon from a previously equipped ability staying
            // visible.
            abilityIcon.Texture = null;

            // Hide the cooldown number
            abilityCooldownLabel.IsVisible = false;

            // Update the Tooltip data
            toolTipData.AbilityData = null;

            // Make sure that is active particle is off
            if (isActiveParticleSystem != null)
                isActiveParticleSystem.ParticleOpacity = Mathf.Clamp01(isActiveParticleSystem.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);

            // Make sure that can be activation is off
            if (canBeActivatedParticleSystem != null)
                canBeActivatedParticleSystem.ParticleOpacity = Mathf.Clamp01(canBeActivatedParticleSystem.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);
        }
        else
        {
            // Is this ability currently running?
            if (AbilityController.Instance.GetIsActiveAbilityIsRunning(PlayerMechData.MechUniqueID, ability))
            {
                // Fade in the is active particle
                if (isActiveParticleSystem != null)
                    isActiveParticleSystem.ParticleOpacity = Mathf.Clamp01(isActiveParticleSystem.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);
            }
            else
            {
                // Make sure that is active particle is off
                if (isActiveParticleSystem != null)
                    isActiveParticleSystem.ParticleOpacity = Mathf.Clamp01(isActiveParticleSystem.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);
            }

            // Set and enable the icon
            abilityIcon.Texture = ability.AbilityIcon;
            // The running glow above is decided separately from usability, so a slot can show its
            // running glow and its ready glow at the same time.
            toolTipData.AbilityData = ability;

            // can the ability be used?
            bool canAbilityBeUsed = MechBattleController.Instance.BattleInProgress &&
                                     !PlayerMechController.IsMechBusy &&
                                     !EnemyMechController.IsMechBusy &&
                                     MechBattleController.Instance.IsMechTurn(PlayerMechData.MechUniqueID) &&
                                     AbilityController.Instance.GetCanActivateActiveAbility(PlayerMechData.MechUniqueID, ability);


            // Usable means the battle is in progress, neither mech is busy, it is the player's
            // turn and AbilityController allows activation. The && chain stops at the first false
            // test. When the ability is not usable, the icon is disabled and the cooldown label
            // shows only a value above 0. For example, a cooldown of 2 shows "2", while 0 or less
            // hides the label.
            if (canAbilityBeUsed)
            {
                // Fade in the can be activated particle
                if (canBeActivatedParticleSystem != null)
                    canBeActivatedParticleSystem.ParticleOpacity = Mathf.Clamp01(canBeActivatedParticleSystem.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);

                // Make sure that the icon is enabled
                abilityIcon.IsEnabled = true;

                // Hide the cooldown number
                abilityCooldownLabel.IsVisible = false;

                // Check if the ability buttons has been pressed
                if (Input.GetKeyUp(keycode))
                {
                    // GetKeyUp is true only in the frame the key is released, so holding the key
                    // fires the ability once. Keys are read only while the ability is usable.
                    AbilityController.Instance.ActivateActiveAbility(PlayerMechData.MechUniqueID, ability);
                }
            }
            else
            {
                // Make sure that can be activation is off
                if (canBeActivatedParticleSystem != null)
                    canBeActivatedParticleSystem.ParticleOpacity = Mathf.Clamp01(canBeActivatedParticleSystem.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);

                // Disable the icon
                abilityIcon.IsEnabled = false;

                // Get the cooldown of this ability
                int cooldown = AbilityController.Instance.GetActiveAbilityCooldown(PlayerMechData.MechUniqueID, ability);

                // If is is greater than zero then show the number
                if (cooldown > 0)
                {
                    // Show the cooldown label
                    abilityCooldownLabel.IsVisible = true;

                    // Update the value
                    abilityCooldownLabel.Text = cooldown.ToString();
                }
                else
                {
                    // Hidde the cooldown label
                    abilityCooldownLabel.IsVisible = false;
                }
            }
        }
    }
}
