using UnityEngine;

/// <summary>
/// Repair button for one player subsystem. It is enabled when the player can repair that subsystem
/// and the enemy mech is not busy.
/// </summary>
public class SubsystemRepairButton : MonoBehaviour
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
    /// Reference to the PlayerMechController
    /// </summary>
    private MechController PlayerMechController;

    /// <summary>
    /// Reference to the MechController for the AI's mech
    /// </summary>
    private MechController EnemyMechController;

    #endregion


    #region Static Private Instance Attributes

    /// <summary>
    /// This flag is static, so it is shared by every repair button. The first enabled button to see
    /// it plays the sound and clears it, giving one sound per threshold crossing rather than one
    /// per button.
    /// </summary>
    private static bool TriggerRepairEnableSoundNextChance = false;

    #endregion


    #region Public Instance Methods

    /// <summary>
    /// Set the mech controller that is specific to the player mech, this is required to enable/disable inputs from this button accordingly and
    /// to ask the mech controller to activate subsystems
    /// </summary>
    /// <param name="playerMechController"></param>
    public void SetMechControllerSource( MechController playerMechController, MechController enemyMechController )
    {
        PlayerMechController = playerMechController;
        EnemyMechController = enemyMechController;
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

        ButtonComponent.IsEnabled = false;

        // The listener lives from Awake to OnDestroy and only feeds the shared sound flag.
        EventManager.Instance.AddListener<OnMechResourceChangedEvent>( OnMechResourceChanged );
    }

    /// <summary>
    /// Click handler for this button component
    /// </summary>
    /// <param name="control"></param>
    /// <param name="mouseEvent"></param>
    private void OnMouseClickEvent( dfControl control, dfMouseEventArgs mouseEvent )
    {
        ButtonPressedParticleEffect.Play( true );

        // The repair request is made before the click sound is chosen. Subsystem IDs outside the
        // four cases get no sound.
        PlayerMechController.RepairMechSubsystem( ButtonSubsystemID );

        switch ( ButtonSubsystemID )
        {
            case MechData.MechSubsystem.WeaponA:
            case MechData.MechSubsystem.WeaponB:
                {
                    SoundSettings.PlaySound( SoundSettings.GameSFX.BattleUI_RepairWeaponButtonClicked );

                }
                break;

            case MechData.MechSubsystem.Shield:
                {
                    SoundSettings.PlaySound( SoundSettings.GameSFX.BattleUI_RepairShieldButtonClicked );

                }
                break;
            case MechData.MechSubsystem.Movement:
                {
                    SoundSettings.PlaySound( SoundSettings.GameSFX.BattleUI_RepairDrivesButtonClicked );

                }
                break;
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
            // The button stays disabled, as set in Awake, until a controller is supplied.
            return;
        }


        // check enabled state by asking the mech controller
        if(PlayerMechController.CanRepairSubSystem(ButtonSubsystemID)
            && ( EnemyMechController == null || EnemyMechController.IsMechBusy == false ) )
        {
            // play sound first time button is enabled if flagged
            if ( TriggerRepairEnableSoundNextChance )
            {
                // If the flag is set while no button can be enabled, the sound waits until one
                // becomes usable.
                SoundSettings.PlaySound( SoundSettings.GameSFX.BattleUIRepairButtonEnabled );
                TriggerRepairEnableSoundNextChance = false;
            }

            ButtonComponent.IsEnabled = true;

            if ( ButtonCanBeUsedParticleEffect != null )
            {
                ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonCanBeUsedParticleEffect.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 3.0f );
            }
        }
        else
        {
            ButtonComponent.IsEnabled = false;

            if ( ButtonCanBeUsedParticleEffect != null )
            {
                ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01( ButtonCanBeUsedParticleEffect.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 3.0f );
            }
        }
    }


    void OnDestroy()
    {
        if ( ButtonComponent )
        {
            ButtonComponent.Click -= OnMouseClickEvent;
        }

        // EventManager may already be gone when objects are destroyed at shutdown.
        if ( EventManager.Instance != null )
        {
            EventManager.Instance.RemoveListener<OnMechResourceChangedEvent>( OnMechResourceChanged );
        }
    }
    #endregion

    #region Private Handler

    private void OnMechResourceChanged( OnMechResourceChangedEvent e )
    {
        // only listen to player's repair changes
        if ( e.IdOfMechInBattle != MechBattleController.IdOfMechInBattleEnum.PlayerMech )
        {
            return;
        }

        // only listen to repair
        if ( e.MechResourceType != MechData.MechResourceType.Repair )
        {
            return;
        }

        // This triggers only on the rising edge across the repair cost. Example with a cost of 50:
        // 40 to 60 triggers; 60 to 80 and 60 to 40 do not.
        if ( e.OldAmount < CampaignData.CurrentCampaign.CampaignGameSettings.RepairCostPerSystemRepair
            && e.NewAmount >= CampaignData.CurrentCampaign.CampaignGameSettings.RepairCostPerSystemRepair )
        {
            TriggerRepairEnableSoundNextChance = true;
        }
    }

    #endregion
}
