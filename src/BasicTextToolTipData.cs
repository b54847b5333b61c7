/// <summary>
/// On start, turns the serialised localisation key string into a runtime id.
/// </summary>
public class BasicTextToolTipData : ToolTipDataBase 
{
  public string TooltipTextL11nID = string.Empty;
  public L11nId TooltipTextRuntimeL11nId 
  { 
    get;
    set;
  }

  protected override void OnStartImpl()
  {
    TooltipTextRuntimeL11nId = new L11nId(TooltipTextL11nID);
  }
}
