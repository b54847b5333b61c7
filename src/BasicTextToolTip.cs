/*
 * Shows a single localised text label as a tooltip. SetDataForToolTip only stores the localisation
 * id from BasicTextToolTipData, and UpdateTooltip resolves it into the label's text.
 */
using UnityEngine;

public class BasicTextToolTip : ToolTipBase
{
  private dfLabel ToolTip;

  private L11nId IdToUseForTooltip;

  #region ToolTip Core Implementation Functions
  private void Awake()
  {
    ToolTip = GetComponent<dfLabel>();
  }

  protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
  {
    BasicTextToolTipData basicSkillTooltipData = ((BasicTextToolTipData)ToolTipData);
    IdToUseForTooltip = basicSkillTooltipData.TooltipTextRuntimeL11nId;
  }

  protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
  {
    // Any BasicTextToolTipData is accepted without checking its id, since UpdateTooltip tolerates
    // a null or invalid one.
    return ToolTipData.GetType() == typeof(BasicTextToolTipData);
  }

  protected override void SetTooltipOpacity(float opacity)
  {
    ToolTip.Opacity = opacity;
  }

  protected override float GetTooltipOpacity()
  {
    return ToolTip.Opacity;
  }

  protected override float GetToolTipWidth()
  {
    return ToolTip.Size.x;
  }

  protected override float GetToolTipHeight()
  {
    return ToolTip.Size.y;
  }

  protected override void SetRelativePosition(Vector2 position)
  {
    ToolTip.RelativePosition = position;
  }

  protected override void UpdateTooltip(bool active)
  {
    // With a null or invalid id, the label keeps whatever text it already had.
    if(IdToUseForTooltip != null && IdToUseForTooltip.IsValid())
    {
      ToolTip.Text = IdToUseForTooltip.GetLocalisedString();
    }
  }
  #endregion
}
