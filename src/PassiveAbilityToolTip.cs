/*
 * Fills a passive-ability tooltip panel from a PassiveAbilityToolTipData. Awake caches the panel,
 * its child labels and icon, and builds the localisation IDs for the type line.
 * IsDataValidTypeForToolTip accepts only data of exactly that type holding a passive ability.
 * SetDataForToolTip then copies name, description and icon, chooses the type text and resizes the
 * panel. The other overrides read or set the cached panel's opacity, size and position.
 */
using UnityEngine;

public class PassiveAbilityToolTip : ToolTipBase
{
    #region Component References

    private dfPanel ToolTip;
    private dfLabel AbilityName;
    private dfLabel AbilityDescription;
    private dfLabel AbilityType;
    private dfTextureSprite AbilityIcon;

    #endregion

    #region Private Fields

    L11nId CommanderPassiveAbilityTypeLocID;
    L11nId GeneralPassiveAbilityTypeLocID;
    L11nId WeaponPassiveAbilityTypeLocID;
    L11nId ShieldPassiveAbilityTypeLocID;
    L11nId MovementPassiveAbilityTypeLocID;

    #endregion

    void Awake()
    {
        ToolTip = GetComponent<dfPanel>();
        // Children are looked up by name anywhere under this transform; the description label is
        // found under the name BoosterDescription.
        AbilityName = GameUtils.FindChildOfTransformRecursive(transform, "AbilityName").GetComponent<dfLabel>();
        AbilityDescription = GameUtils.FindChildOfTransformRecursive(transform, "BoosterDescription").GetComponent<dfLabel>();
        AbilityType = GameUtils.FindChildOfTransformRecursive(transform, "AbilityType").GetComponent<dfLabel>();
        AbilityIcon = GameUtils.FindChildOfTransformRecursive(transform, "AbilityIcon").GetComponent<dfTextureSprite>();

        // IDs are built once here and turned into text through GetLocalisedString each time
        // SetDataForToolTip runs.
        CommanderPassiveAbilityTypeLocID = new L11nId("CommanderSelectAbilityText");
        GeneralPassiveAbilityTypeLocID = new L11nId("PassiveAbilityGeneralBoosterType");
        WeaponPassiveAbilityTypeLocID = new L11nId("WeaponAbilityGeneralBoosterType");
        ShieldPassiveAbilityTypeLocID = new L11nId("ShieldAbilityGeneralBoosterType");
        MovementPassiveAbilityTypeLocID = new L11nId("DriveAbilityGeneralBoosterType");
    }

    protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
    {
        // A direct cast, so data of another type throws InvalidCastException; this relies on the
        // data having passed IsDataValidTypeForToolTip.
        var TooltipData = (PassiveAbilityToolTipData) ToolTipData;
        AbilityName.Text = TooltipData.AbilityData.AbilityName;
        AbilityDescription.Text = TooltipData.AbilityData.AbilityDescription;
        AbilityIcon.Texture = TooltipData.AbilityData.AbilityIcon;

        // Signature abilities always show the commander text, whatever their subsystem
        // restriction. Other abilities show the text for their restriction, and a restriction with
        // no case leaves the previous text in place.
        if (TooltipData.AbilityData.IsAbilitySignatureAbility == true)
        {
            AbilityType.Text = CommanderPassiveAbilityTypeLocID.GetLocalisedString();
        }
        else
        {
            switch (TooltipData.AbilityData.PassiveAbilitySubsystemRestriction)
            {
                case AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction:
                    AbilityType.Text = GeneralPassiveAbilityTypeLocID.GetLocalisedString();
                    break;
                case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems:
                    AbilityType.Text = WeaponPassiveAbilityTypeLocID.GetLocalisedString();
                    break;
                case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems:
                    AbilityType.Text = ShieldPassiveAbilityTypeLocID.GetLocalisedString();
                    break;
                case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems:
                    AbilityType.Text = MovementPassiveAbilityTypeLocID.GetLocalisedString();
                    break;
            }
        }


        // Panel height is the description label's height plus a fixed 140 for the rest of the
        // layout; a 60-high description gives a 200-high panel.
        var TotalToolTipHeight = AbilityDescription.Size.y + 140;
        ToolTip.Height = TotalToolTipHeight;
    }

    protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
    {
        // An exact type comparison, so subclasses of PassiveAbilityToolTipData are rejected; data
        // with null AbilityData or a non-passive ability is rejected too.
        if (ToolTipData.GetType() == typeof(PassiveAbilityToolTipData))
        {
            var TempData = (PassiveAbilityToolTipData) ToolTipData;

            if (TempData.AbilityData == null)
            {
                return false;
            }

            return TempData.AbilityData.AbilityType == AbilityDefinition.AbilityTypes.Passive;
        }

        return false;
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

    protected override void SetRelativePosition(UnityEngine.Vector2 position)
    {
        ToolTip.RelativePosition = position;
    }

    protected override void UpdateTooltip(bool active)
    {
        //Not implemented further than sharing interface
    }
}
