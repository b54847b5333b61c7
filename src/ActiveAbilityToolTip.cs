/*
 * Fills and sizes a tooltip panel for active abilities. Awake caches the child labels, the icon
 * sprite and three localisation ids once. IsDataValidTypeForToolTip accepts only
 * ActiveAbilityToolTipData that holds an active ability. SetDataForToolTip fills the text and
 * stretches the panel around the description. The opacity, size and position overrides all act on
 * the root panel.
 */
using UnityEngine;

public class ActiveAbilityToolTip : ToolTipBase
{
  private dfPanel ToolTip;
  private dfLabel AbilityName;
  private dfLabel AbilityDescription;
  private dfLabel CooldownTitle;
  private dfLabel CooldownAmount;
  private dfLabel AbilityType;
  private dfTextureSprite AbilityIcon;

  private L11nId CooldownLocTextID;
  private L11nId MechActiveAbilityTypeLocID;
  private L11nId NormalActiveAbilityTypeLocID;

  /// <summary>
  /// Children are found by object name, so these lookups depend on the hierarchy keeping those
  /// names; the description label is found under "BoosterDescription".
  /// </summary>
  private void Awake()
  {
    ToolTip = GetComponent<dfPanel>();

    AbilityName = GameUtils.FindChildOfTransformRecursive(transform, "AbilityName").GetComponent<dfLabel>();
    AbilityDescription = GameUtils.FindChildOfTransformRecursive(transform, "BoosterDescription").GetComponent<dfLabel>();
    AbilityIcon = GameUtils.FindChildOfTransformRecursive(transform, "AbilityIcon").GetComponent<dfTextureSprite>();
    CooldownTitle = GameUtils.FindChildOfTransformRecursive(transform, "CooldownText").GetComponent<dfLabel>();
    CooldownAmount = GameUtils.FindChildOfTransformRecursive(transform, "CooldownValue").GetComponent<dfLabel>();
    AbilityType = GameUtils.FindChildOfTransformRecursive(transform, "AbilityType").GetComponent<dfLabel>();

    CooldownLocTextID = new L11nId("ActiveAbilityCooldownText");
    MechActiveAbilityTypeLocID = new L11nId("IroncastSelectAbility");
    NormalActiveAbilityTypeLocID = new L11nId("ActiveAbilityType");
  }

  /// <summary>
  /// The cast assumes the data already passed IsDataValidTypeForToolTip; any other data type throws
  /// here.
  /// </summary>
  protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
  {
    ActiveAbilityToolTipData aatooltipdata = ((ActiveAbilityToolTipData)ToolTipData);

    AbilityName.Text = aatooltipdata.AbilityData.AbilityName;
    AbilityDescription.Text = aatooltipdata.AbilityData.AbilityDescription;
    AbilityIcon.Texture = aatooltipdata.AbilityData.AbilityIcon;

    // Signature abilities show a different type caption from ordinary active abilities.
    if(aatooltipdata.AbilityData.IsAbilitySignatureAbility)
    {
      AbilityType.Text = MechActiveAbilityTypeLocID.GetLocalisedString();
    }
    else
    {
      AbilityType.Text = NormalActiveAbilityTypeLocID.GetLocalisedString();
    }

    // The panel grows with the description: a description 60 tall gives a panel 230 high and puts
    // both cooldown labels at y 170, so their distance from the panel height stays 60 whatever the
    // text length.
    float tooltipSize = AbilityDescription.Size.y + 170;
    ToolTip.Height = tooltipSize;
    CooldownTitle.RelativePosition = new Vector3(CooldownTitle.RelativePosition.x, (AbilityDescription.Size.y + 110), CooldownTitle.RelativePosition.z);
    CooldownAmount.RelativePosition = new Vector3(CooldownAmount.RelativePosition.x, (AbilityDescription.Size.y + 110), CooldownAmount.RelativePosition.z);

    // The localised cooldown string is used as a format pattern, so it needs a {0} placeholder for
    // the turn count.
    CooldownAmount.Text = string.Format(CooldownLocTextID.GetLocalisedString(), aatooltipdata.AbilityData.ActiveAbiltyTurnCoolDown);
  }

  /// <summary>
  /// The exact type match rejects subclasses of ActiveAbilityToolTipData; data with no ability, or
  /// with a non-active ability type, is rejected as well.
  /// </summary>
  protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
  {
    if(ToolTipData.GetType() == typeof(ActiveAbilityToolTipData))
    {
      ActiveAbilityToolTipData aatooltipdata = ((ActiveAbilityToolTipData)ToolTipData);

      if(aatooltipdata.AbilityData == null)
      {
        return false;
      }
      else
      {
        return aatooltipdata.AbilityData.AbilityType == AbilityDefinition.AbilityTypes.Active;
      }
    }
    else
    {
      return false;
    }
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

  /// <summary>
  /// Nothing changes per update; all content is set in SetDataForToolTip.
  /// </summary>
  protected override void UpdateTooltip(bool active)
  {

  }

}
