using UnityEngine;

/// <summary>
/// This component handles behaviour for the subsytem target button, i.e. the button that can be clicked to target a particular enemy subsystem
/// </summary>
public class SubsystemTargetButton : MonoBehaviour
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
    /// Particle effect that fades in while this button's subsystem is the selected target
    /// </summary>
    public UIParticleSystem ButtonIsSelectedParticleEffect;

    #endregion


    #region Private Instance Attributes

    /// <summary>
    /// Reference to the PlayerMechController
    /// </summary>
    private MechController PlayerMechController;

    /// <summary>
    /// Reference to the enemy subsystem target panel that controls this button
    /// </summary>
    private EnemySubsystemTargetPanel ParentTargetPanel;

    /// <summary>
    /// Reference to the dfButton component on this gameobject
    /// </summary>
    private dfButton ButtonComponent;

    #endregion


    #region Public Instance Methods

    /// <summary>
    /// Set the mech controller that is specific to the player mech, this is required to enable/disable inputs from this button accordingly and
    /// to ask the mech controller to activate subsystems
    /// </summary>
    /// <param name="playerMechController"></param>
    public void SetPlayerMechControllerSource( MechController playerMechController )
    {
        // Until this is set, the button stays disabled and clicks are ignored.
        PlayerMechController = playerMechController;
    }


    /// <summary>
    /// Set the subsystem target panel that is the parent of this button, can be null
    /// </summary>
    /// <param name="parentTargetPanel"></param>
    public void SetParentSubsystemTargetPanel( EnemySubsystemTargetPanel parentTargetPanel )
    {
        // This may be null, in which case clicking does not close any panel.
        ParentTargetPanel = parentTargetPanel;
    }
    #endregion


    #region Private Instance Methods

    // Use this for initialization
    void Awake()
    {
        ButtonComponent = GetComponent<dfButton>();
        ButtonComponent.Click += OnMouseClickEvent;

        if ( ButtonCanBeUsedParticleEffect )
        {
            ButtonCanBeUsedParticleEffect.ParticleOpacity = 0.0f;
        }
        if ( ButtonIsSelectedParticleEffect )
        {
            ButtonIsSelectedParticleEffect.ParticleOpacity = 0.0f;
        }

        // Both effects start invisible and the button disabled, until Update finds a controller
        // that allows retargeting.
        ButtonComponent.IsEnabled = false;
    }

    /// <summary>
    /// Click handler for this button component
    /// </summary>
    /// <param name="control"></param>
    /// <param name="mouseEvent"></param>
    private void OnMouseClickEvent( dfControl control, dfMouseEventArgs mouseEvent )
    {
        if ( PlayerMechController != null )
        {
            // Only the target is set here; Update cross-fades the effects to show the new
            // selection.
            PlayerMechController.TargetEnemySubsystem = ButtonSubsystemID;

            SoundSettings.PlaySound( SoundSettings.GameSFX.BattleUI_TargetButtonClicked );

            // hide the parent panel if in focus
            if ( ParentTargetPanel != null )
            {
                ParentTargetPanel.HidePanelIfVisible();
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
            // The button stays in its Awake state (disabled, effects at zero) until a controller
            // is supplied.
            return;
        }

        // check enabled state by asking the mech controller
        if ( PlayerMechController.CanChangeTargetEnemySubsystem() )
        {
            ButtonComponent.IsEnabled = true;

            // The selected button cross-fades: the selected effect fades in and the can-be-used
            // effect fades out. At a rate of 4 per second, each fade takes about a quarter of a
            // second.
            if ( PlayerMechController.TargetEnemySubsystem == ButtonSubsystemID )
            {
                if ( ButtonIsSelectedParticleEffect != null )
                {
                    ButtonIsSelectedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonIsSelectedParticleEffect.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 4.0f );
                }
                if ( ButtonCanBeUsedParticleEffect != null )
                {
                    ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonCanBeUsedParticleEffect.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 4.0f );
                }
            }
            else
            {
                // Unselected buttons show only the can-be-used effect.
                if ( ButtonCanBeUsedParticleEffect != null )
                {
                    ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonCanBeUsedParticleEffect.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 4.0f );
                }
                if ( ButtonIsSelectedParticleEffect != null )
                {
                    ButtonIsSelectedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonIsSelectedParticleEffect.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 4.0f );
                }
            }
        }
        else
        {
            // When retargeting is not allowed, both effects fade out regardless of which subsystem
            // is targeted.
            ButtonComponent.IsEnabled = false;

            if ( ButtonCanBeUsedParticleEffect != null )
            {
                ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonCanBeUsedParticleEffect.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 4.0f );
            }

            if ( ButtonIsSelectedParticleEffect != null )
            {
                ButtonIsSelectedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonIsSelectedParticleEffect.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 4.0f );
            }
        }
    }



    void OnDestroy()
    {
        if ( ButtonComponent )
        {
            ButtonComponent.Click -= OnMouseClickEvent;
        }
    }


    #endregion


}
