using UnityEngine;

/// <summary>
/// This component handles behaviour for the subsytem activation button, i.e. the button that can be clicked to activate an defensive subsystem or fire a weapon subsystem
/// </summary>
public class SubsystemActivateButton : MonoBehaviour
{

    #region Public Instance Attributes

    /// <summary>
    /// Specify a weapon or defensive type subsytem this button is intended to map to
    /// </summary>
    public MechData.MechSubsystem ButtonSubsystemID;

    /// <summary>
    /// Particle effect that fades in while the button can be used
    /// </summary>
    public UIParticleSystem ButtonCanBeUsedParticleEffect;

    /// <summary>
    /// Particle effect that is played when the button is clicked
    /// </summary>
	public ParticleSystem ButtonPressedParticleEffect;

    #endregion


    #region Private Instance Attributes

    /// <summary>
    /// Reference to the dfButton component on this gameobject
    /// </summary>
	private dfButton ButtonComponent;

    /// <summary>
    /// Set when the button has been disabled, so the enabled sound is played the next time it can be activated
    /// </summary>
    private bool PlayCanActiveSound;
	
    /// <summary>
    /// Reference to the PlayerMechController
    /// </summary>
	private MechController PlayerMechController;

    /// <summary>
    /// Reference to the MechController for the AI's mech
    /// </summary>
    private MechController EnemyMechController;

    /// <summary>
    /// Reference to the dfLabel that is visible when the subsysem is ready to activate
    /// </summary>
	private dfLabel ActivateButtonText;

    /// <summary>
    /// reference to the dfLabel that is visible when the subsystem is waiting to be ready to activate
    /// </summary>
	private dfLabel WarmingUpButtonText;

    /// <summary>
    /// Reference to the dfLabel that is visible when the subsystem is damaged
    /// </summary>
    private dfLabel DisabledButtonText;

    /// <summary>
    /// Reference to the dfLabel that is visible when the subsystem does not apply (used for Armor shields)
    /// </summary>
    private dfLabel NotApplicableText;

    /// <summary>
    /// Reference to the Basic tool tip data component
    /// </summary>
    private BasicTextToolTipData BasicTextToolTipData;

    /// <summary>
    /// Reference to the weapon tool tip data component
    /// </summary>
    private WeaponToolTipData WeaponToolTipData;

    /// <summary>
    /// Reference to the shield tool tip data component
    /// </summary>
    private ShieldToolTipData ShieldToolTipData;

    /// <summary>
    /// Reference to the movement tool tip data component
    /// </summary>
    private MovementToolTipData MovementToolTipData;


    #endregion


    #region Public Instance Methods

    /// <summary>
    /// Set the mech controller that is specific to the player mech, this is required to enable/disable inputs from this button accordingly and
    /// to ask the mech controller to activate subsystems
    /// </summary>
    /// <param name="playerMechController"></param>
    public void SetMechControllerSource( MechController playerMechController, MechController enemyMechController )
    {
        // Either controller may be null. A null player controller leaves the button showing
        // "Activate" with no tooltips, and a null enemy controller skips the enemy-busy check.
        PlayerMechController = playerMechController;
        EnemyMechController = enemyMechController;
    }

    #endregion


    #region Private Instance Methods

    // Use this for initialization
    void Awake()
    {
        // A dfButton must be on this GameObject; the Click subscription is removed again in
        // OnDestroy.
        ButtonComponent = GetComponent<dfButton>();
        ButtonComponent.Click += OnMouseClickEvent;

        if ( ButtonCanBeUsedParticleEffect )
        {
            ButtonCanBeUsedParticleEffect.ParticleOpacity = 0.0f;
        }

        // Get references to the 2D menu controls we need
        ActivateButtonText = GameUtils.FindChildOfTransformRecursive( transform, "ButtonText" ).GetComponent<dfLabel>();


        // init the tool tip datas
        BasicTextToolTipData = null;
        WeaponToolTipData = null;
        ShieldToolTipData = null;
        MovementToolTipData = null;


        // not all child buttons have an equivalent warming up button, so check
        if ( ButtonSubsystemID == MechData.MechSubsystem.WeaponA || ButtonSubsystemID == MechData.MechSubsystem.WeaponB )
        {
            // The label lookups search from the parent, so these labels are siblings of the
            // button. Each assumes a child with that name exists.
            WarmingUpButtonText = GameUtils.FindChildOfTransformRecursive( transform.parent, "WarmUpTex" ).GetComponent<dfLabel>();
            WarmingUpButtonText.IsVisible = false;

            // The basic and weapon tooltips are fetched only here, so whenever either is non-null,
            // WarmingUpButtonText has also been set.
            BasicTextToolTipData = GetComponent<BasicTextToolTipData>();
            WeaponToolTipData = GetComponent<WeaponToolTipData>();
        }

        if ( ButtonSubsystemID == MechData.MechSubsystem.Movement )
        {
            MovementToolTipData = GetComponent<MovementToolTipData>();
        }

        // Every subsystem type needs a "DisabledText" label under the parent.
        DisabledButtonText = GameUtils.FindChildOfTransformRecursive( transform.parent, "DisabledText" ).GetComponent<dfLabel>();

        // handle armor vs energy shield
        if ( ButtonSubsystemID == MechData.MechSubsystem.Shield )
        {
            NotApplicableText = GameUtils.FindChildOfTransformRecursive( transform.parent, "NotApplicableText" ).GetComponent<dfLabel>();
            ShieldToolTipData = GetComponent<ShieldToolTipData>();
        }

        // False means the enable sound is not played the first time the button becomes usable. It
        // is armed only after the button has been disabled once.
        PlayCanActiveSound = false;
        // The button stays disabled until Update sees a player controller and an activatable
        // subsystem.
        ButtonComponent.IsEnabled = false;
    }

    /// <summary>
    /// Click handler for this button component
    /// </summary>
    /// <param name="control"></param>
    /// <param name="mouseEvent"></param>
    private void OnMouseClickEvent( dfControl control, dfMouseEventArgs mouseEvent )
    {
        // The press effect plays on every click, even before a controller is set, so it must be
        // assigned.
        ButtonPressedParticleEffect.Play( true );

        if ( PlayerMechController != null )
        {
            // Only the two weapons and the two defensive subsystems are routed; any other ID does
            // nothing.
            switch ( ButtonSubsystemID )
            {
                // Call the mech controller interface for activating weapons and defense systems
                case MechData.MechSubsystem.WeaponA:
                case MechData.MechSubsystem.WeaponB:
                {
                    PlayerMechController.FireWeaponSubsystem( ButtonSubsystemID );
                    
                }break;

                case MechData.MechSubsystem.Shield:
                case MechData.MechSubsystem.Movement:
                {
                    PlayerMechController.ActivateDefensiveSubsystem( ButtonSubsystemID );

                }break;
            }
        }

    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        // if the player mech controller component has not been set yet, we should not provide interaction, so immediately return
        if ( PlayerMechController == null )
        {
            // With no controller, only the "Activate" label is shown and every hover tooltip is
            // switched off.
            ActivateButtonText.IsVisible = true;

            if ( WarmingUpButtonText != null )
            {
                WarmingUpButtonText.IsVisible = false;
            }

            if ( NotApplicableText != null )
            {
                NotApplicableText.IsVisible = false;
            }

            if (DisabledButtonText != null )
            {
                DisabledButtonText.IsVisible = false;
            }

            // update the tool tips (kake sure they are not active)
            if ( BasicTextToolTipData != null )
            {
                BasicTextToolTipData.ActivateToolTipOnHover = false;
            }
            if ( WeaponToolTipData != null )
            {
                WeaponToolTipData.ActivateToolTipOnHover = false;
            }
            if ( MovementToolTipData != null )
            {
                MovementToolTipData.ActivateToolTipOnHover = false;
            }
            if ( ShieldToolTipData != null )
            {
                ShieldToolTipData.ActivateToolTipOnHover = false;
            }


            return;
        }

        // handle setting the enabled state of the button and its visible text (priority order)
        // "Activate" ->
        // "Warming up" ->
        // "DISABLED"
        // check enabled state by asking the mech controller
        if ( PlayerMechController.CanActivateSubSystem( ButtonSubsystemID ) && ( EnemyMechController == null || EnemyMechController.IsMechBusy == false ) )
        {
            // Usable only when the subsystem can activate and the enemy mech is not busy.
            ButtonComponent.IsEnabled = true;

            if ( ButtonCanBeUsedParticleEffect != null )
            {
                // A fade rate of 3 per second takes the effect from invisible to full in about a
                // third of a second.
                ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonCanBeUsedParticleEffect.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 3.0f );
            }

            // play sound the first time the button is enabled again
            if ( PlayCanActiveSound )
            {
                SoundSettings.PlaySound( SoundSettings.GameSFX.BattleUISystemButtonEnabled );
                PlayCanActiveSound = false;
            }
        }
        else
        {
            // This is re-armed every frame while unusable, so the enable sound plays once on each
            // transition back to usable.
            PlayCanActiveSound = true;
            ButtonComponent.IsEnabled = false;

            if ( ButtonCanBeUsedParticleEffect != null )
            {
                ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonCanBeUsedParticleEffect.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 3.0f );
            }
        }

        // hardBreak makes the labels exclusive in priority order: not applicable (armor), then
        // disabled, then warming up, then "Activate". The first true condition hides all the later
        // ones.
        bool hardBreak = false;

        // now check the text labels for visibility
        if ( NotApplicableText != null )
        {
            NotApplicableText.IsVisible = ( !hardBreak && PlayerMechController.MechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.Armor );
            // With an armor shield, no other label can show on the shield button.
            hardBreak |= ( PlayerMechController.MechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.Armor );
        }

        if ( DisabledButtonText != null )
        {
            // first check that the relevent subsysem is disabled
            bool isSubsystemDisabled = false;
            switch ( ButtonSubsystemID )
            {
                case MechData.MechSubsystem.WeaponA:
                    isSubsystemDisabled = PlayerMechController.MechData.WeaponASubsystem_IsSubsystemDisabled;
                    break;
                case MechData.MechSubsystem.WeaponB:
                    isSubsystemDisabled = PlayerMechController.MechData.WeaponBSubsystem_IsSubsystemDisabled;
                    break;
                case MechData.MechSubsystem.Shield:
                    isSubsystemDisabled = PlayerMechController.MechData.ShieldSubsystem_IsSubsystemDisabled;
                    break;
                case MechData.MechSubsystem.Movement:
                    isSubsystemDisabled = PlayerMechController.MechData.MovementSubsystem_IsSubsystemDisabled;
                    break;
            }

            DisabledButtonText.IsVisible = ( !hardBreak && isSubsystemDisabled == true );
            // The remaining labels are suppressed whether or not this label was shown.
            hardBreak |= isSubsystemDisabled;
        }

        // only check for weapon systems
        if ( WarmingUpButtonText != null )
        {
            WarmingUpButtonText.IsVisible = ( !hardBreak && PlayerMechController.MechData.Mech_IsChargingWeapons );
            hardBreak |= PlayerMechController.MechData.Mech_IsChargingWeapons;
        }

        ActivateButtonText.IsVisible = ( !hardBreak );


        // update the tool tips
        if ( BasicTextToolTipData != null )
        {
            // The basic and weapon tooltips are inverses, so exactly one is active on a weapon
            // button. The warming-up tooltip wins while charging.
            BasicTextToolTipData.ActivateToolTipOnHover = WarmingUpButtonText.IsVisible;
        }
        if ( WeaponToolTipData != null )
        {
            WeaponToolTipData.ActivateToolTipOnHover = !WarmingUpButtonText.IsVisible; // only activate if the warming up tool tip is not active as it is more import than weapon data
            // Tooltip data is refreshed every frame, so it tracks the current mech data.
            WeaponToolTipData.SetTooltipDataAsEquippedWeapon( PlayerMechController.MechData, ButtonSubsystemID );
        }
        if ( MovementToolTipData != null )
        {
            MovementToolTipData.ActivateToolTipOnHover = true;
            MovementToolTipData.SetTooltipDataAsEquippedMovement( PlayerMechController.MechData );
        }
        if ( ShieldToolTipData != null )
        {
            ShieldToolTipData.ActivateToolTipOnHover = true;
            ShieldToolTipData.SetTooltipDataAsEquippedShield( PlayerMechController.MechData );
        }

    }



    void OnDestroy()
    {
        // This is a Unity null check, because the button may already be destroyed during teardown.
        if ( ButtonComponent )
        {
            ButtonComponent.Click -= OnMouseClickEvent;
        }
    }
    #endregion

}
