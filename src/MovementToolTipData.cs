/*
 * Carries what the movement tooltips read: the definition to show, the owning mech when that
 * definition is equipped, a second equipped definition for comparison, and a flag choosing between
 * the compare and plain tooltips. The two setters for the shown definition are alternatives, and
 * only the equipped one leaves a mech for ability modifiers.
 */
using UnityEngine;

public class MovementToolTipData : ToolTipDataBase
{
	public bool ShowComparasonToCurrentlyEquippedMovement;
    
	public MovementSubsystemDefinition MovementSubsystemForTooltip { get; private set; }
	public MechData MovementOwnerMechData { get; private set; }
	public MovementSubsystemDefinition EquippedMovementSubsystemForTooltip { get; private set; }

	public void SetTooltipDataAsEquippedMovement(MechData movementOwnerMechData)
    {
        this.MovementOwnerMechData = movementOwnerMechData;
        this.MovementSubsystemForTooltip = this.MovementOwnerMechData.MovementSubsystem_Definition;
	}

    public void SetTooltipDataAsUnequippedMovement(MovementSubsystemDefinition MovementData)
    {
        this.MovementSubsystemForTooltip = MovementData;
        this.MovementOwnerMechData = null;
    }

	public void SetEquippedMovementData(MovementSubsystemDefinition movementData)
	{
        this.EquippedMovementSubsystemForTooltip = movementData;
	}

	/// <summary>
	/// Clearing the shown definition makes CanActivateToolTip return false until a setter runs
	/// again. The mech and the equipped definition are not cleared.
	/// </summary>
	protected override void OnStartImpl()
	{
        this.MovementSubsystemForTooltip = null;
	}

	public override bool CanActivateToolTip()
	{
        return this.MovementSubsystemForTooltip != null;
	}
}
