/*
 * Enables the end-turn button and fades in its glow only while the player may end the turn. A
 * click asks MechBattleController to end the turn. Awake starts the button disabled, and the
 * button stays disabled until SetMechControllerSource provides a player controller.
 */
using UnityEngine;

public class EndTurnButton : MonoBehaviour
{
    public UIParticleSystem ButtonCanBeUsedParticleEffect;

    dfButton ButtonComponent;
    MechController PlayerMechController { get; set; }
    MatchGrid PlayerMatchGrid { get; set; }
    MechController EnemyMechController { get; set; }

    /// <summary>
    /// PlayerMatchGrid must be non-null, because Update reads its GridState once both mechs are
    /// idle.
    /// </summary>
    public void SetMechControllerSource(MechController playerMechController, MatchGrid playerMatchGrid, MechController enemyMechController)
    {
        PlayerMechController = playerMechController;
        PlayerMatchGrid = playerMatchGrid;
        EnemyMechController = enemyMechController;
    }

    void Awake()
    {
        ButtonComponent = GetComponent<dfButton>();
        ButtonComponent.Click += OnMouseClickEvent;

        if(ButtonCanBeUsedParticleEffect)
            ButtonCanBeUsedParticleEffect.ParticleOpacity = 0;

        ButtonComponent.IsEnabled = false;
    }

    private void OnMouseClickEvent(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MechBattleController.Instance.EndTurn();
    }

    void Update()
    {
        if (PlayerMechController == null)
            return;

        // A null enemy controller counts as idle. Every failed condition falls through to the
        // disable branch below.
        if(!PlayerMechController.IsMechBusy && (EnemyMechController == null || !EnemyMechController.IsMechBusy))
        {
            if(PlayerMatchGrid.GridState != MatchGrid.MatchGridState.ProcessingMatchedNodes)
            {
                if(MechBattleController.Instance.BattleInProgress && MechBattleController.Instance.IsMechTurn(PlayerMechController.MechData.MechUniqueID))
                {
                    ButtonComponent.IsEnabled = true;

                    if (ButtonCanBeUsedParticleEffect != null)
                        ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01(ButtonCanBeUsedParticleEffect.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);

                    // Returning here skips the disable and fade-out code that runs in every other
                    // case.
                    return;
                }
            }
        }

        ButtonComponent.IsEnabled = false;

        if (ButtonCanBeUsedParticleEffect != null)
            ButtonCanBeUsedParticleEffect.ParticleOpacity = Mathf.Clamp01(ButtonCanBeUsedParticleEffect.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);
    }

    /// <summary>
    /// Unsubscribes the click handler. The if check uses Unity's object test, which skips a missing
    /// button.
    /// </summary>
    void OnDestroy()
    {
        if(ButtonComponent)
        {
            ButtonComponent.Click -= OnMouseClickEvent;
        }
    }
}
