/// <summary>
/// Holds the passive ability to show; cleared on start, and activatable only once one is set.
/// </summary>
public class PassiveAbilityToolTipData : ToolTipDataBase
{
    public AbilityDefinition AbilityData { get; set; }

    protected override void OnStartImpl()
    {
        AbilityData = null;
    }

    public override bool CanActivateToolTip()
    {
        return AbilityData != null;
    }
}
