/*
 * Shows the text of NodeMatchToolTipData in one label, which is both the content and the root for
 * opacity, size and position.
 */
using UnityEngine;

public class NodeMatchToolTip : ToolTipBase
{
    private dfLabel ToolTip;

    public NodeMatchToolTip()
    {
    }

    private void Awake()
    {
        this.ToolTip = base.GetComponent<dfLabel>();
        // Turns off the base class's RefreshIfNewControlUsesSameToolTip setting for this tooltip.
        RefreshIfNewControlUsesSameToolTip = false;
    }

    protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
    {
        NodeMatchToolTipData nodeMatchToolTipData = (NodeMatchToolTipData)ToolTipData;
        // The text is taken from GetToolTipString on the data each time data is set.
        this.ToolTip.Text = nodeMatchToolTipData.GetToolTipString();
    }

    protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
    {
        // The exact type match rejects subclasses of NodeMatchToolTipData.
        return ToolTipData.GetType() == typeof(NodeMatchToolTipData);
    }

    protected override void SetTooltipOpacity(float opacity)
    {
        this.ToolTip.Opacity = opacity;
    }

    protected override float GetTooltipOpacity()
    {
        return this.ToolTip.Opacity;
    }

    protected override float GetToolTipWidth()
    {
        return this.ToolTip.Size.x;
    }

    protected override float GetToolTipHeight()
    {
        return this.ToolTip.Size.y;
    }

    protected override void SetRelativePosition(Vector2 position)
    {
        this.ToolTip.RelativePosition = position;
    }

    protected override void UpdateTooltip(bool active)
    {
    }
}
