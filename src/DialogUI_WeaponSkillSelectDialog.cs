/*
 * Runs the drag-and-drop screen where the player assigns owned passive abilities to four subsystem
 * slots: two weapon slots, one shield slot and one evasion slot. OnBeforeShowDialog sorts the
 * owned passives into three per-tab lists and copies the mech's current slot choices into local
 * fields. A pool of three recycled item rows shows whichever tab is open, with each row's
 * ItemIndex pointing into that tab's list as the panel scrolls. Dragging a row onto a matching
 * slot changes only the local choices, UpdateDialog animates the slots and the dragged row every
 * frame, and OnBeforeHideDialog writes the choices back and saves when asked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogUI_WeaponSkillSelectDialog : DialogUIBase
{
    //===========================================================================================
    // Constants
    //===========================================================================================
    private const int NumItemRowsToSpawn = 3;

    /// <summary>
    /// Which ability list fills the rows and which equip slots accept a drop; every switch on
    /// CurrentOpenAbilityTab below handles these three values.
    /// </summary>
    public enum AbilityTabID
    {
        WeaponAbilites,
        ShieldAbilites,
        EvasionAbilites
    };

    //===========================================================================================
    // Interface
    //===========================================================================================

    public string NormalWeaponAbilityBackingName;
    public string EquippedWeaponAbilityBackingName;
    public Texture2D UnequippedAbilityIcon;

    /// <summary>
    /// Set only through SetOpenAbilityTab so that the tab highlights and the scroll position stay
    /// in step with it.
    /// </summary>
    private AbilityTabID CurrentOpenAbilityTab { set; get; }


    //===========================================================================================
    // Private Classes
    //===========================================================================================
    private class ItemElements
    {
        /// <summary>
        /// The controls and position bookkeeping for one pooled row, found by child name inside a
        /// clone of the AbilityItem template.
        /// </summary>
        public dfPanel          MainPanel;
        public dfButton         PanelButton;
        public dfLabel          AbilityName;
        public dfLabel          AbilityNameWithNewRosette;
        public dfLabel          AbilityType;
        public dfTextureSprite  AbilityIcon;
        public PassiveAbilityToolTipData ToolTipData;
        public dfSprite         NewItemRosette;

        /// <summary>
        /// Index into the open tab's ability list. Scrolling moves it by one per step, so it can go
        /// below zero or past the list's end, and SetUpAbilityItem blanks the row in that case.
        /// </summary>
        public int              ItemIndex;
        /// <summary>
        /// Button and icon positions under their own row parent, taken once at creation;
        /// UpdateDialog steers rows that are not being dragged back to these.
        /// </summary>
        public Vector2          ButtonOriginalPos;
        public Vector2          SpriteOriginalPos;
        /// <summary>
        /// Button and icon positions just after they are reparented onto DragAttachPanel when a
        /// drag starts. They stay zero until the first drag and are the glide-back target while the
        /// controls remain on the drag panel.
        /// </summary>
        public Vector2          ButtonOriginalPosOnDialogControl;
        public Vector2          SpriteOriginalPosOnDialogControl;

        /// <summary>
        /// The row's own parent, to which the button and icon are re-added once they have glided
        /// back from DragAttachPanel.
        /// </summary>
        public dfControl        ButtonAndSpriteParent;
    };

    /// <summary>
    /// The button and icon of the row being dragged. UpdateDialog compares against
    /// ButtonBeenDragged to decide which row follows the mouse.
    /// </summary>
    private class DraggedItemData
    {
        public dfButton         ButtonBeenDragged;
        public dfTextureSprite  SpriteBeenDragged;
    };

    //===========================================================================================
    // Private Members
    //===========================================================================================
    private List<ItemElements>    ScrollListItems;
    /// <summary>
    /// Scene-wide panel, found by name, that the dragged button and icon are moved onto so they can
    /// travel outside the scroll panel's bounds.
    /// </summary>
    private dfPanel               DragAttachPanel;
    /// <summary>
    /// The template row. It is cloned NumItemRowsToSpawn times and then deactivated, and its Height
    /// is used as the row pitch for layout and scroll sizing.
    /// </summary>
    private dfControl             ItemPanel;
    private dfScrollPanel         ScrollPanel;

    private dfTextureSprite                   WeaponAbilityAEquipSlot;
    private dfTextureSprite                   WeaponAbilityBEquipSlot;
    private dfTextureSprite                   ShieldAbilityEquipSlot;
    private dfTextureSprite                   EvasionAbilityEquipSlot;

    private PassiveAbilityToolTipData         WeaponAAbilityTooltipData;
    private PassiveAbilityToolTipData         WeaponBAbilityTooltipData;
    private PassiveAbilityToolTipData         ShieldAbilityTooltipData;
    private PassiveAbilityToolTipData         MovementAbilityTooltipData;

    private dfSprite                          WeaponAbilityASlotHighlightedOverlaySprite;
    private dfSprite                          WeaponAbilityASlotHighlightedNormalSprite;
    private dfSprite                          WeaponAbilityASlotHighlightedDisabledSprite;
    private dfSprite                          WeaponAbilityBSlotHighlightedOverlaySprite;
    private dfSprite                          WeaponAbilityBSlotHighlightedNormalSprite;
    private dfSprite                          WeaponAbilityBSlotHighlightedDisabledSprite;

    private dfSprite                          ShieldAbilitySlotHighlightedOverlaySprite;
    private dfSprite                          ShieldAbilitySlotHighlightedNormalSprite;
    private dfSprite                          ShieldAbilitySlotHighlightedDisabledSprite;

    private dfSprite                          EvasionAbilitySlotHighlightedOverlaySprite;
    private dfSprite                          EvasionAbilitySlotHighlightedNormalSprite;
    private dfSprite                          EvasionAbilitySlotHighlightedDisabledSprite;

    private UIParticleSystem                  WeaponAbilityASlotParticleHighlight;
    private UIParticleSystem                  WeaponAbilityBSlotParticleHighlight;
    private UIParticleSystem                  ShieldAbilitySlotParticleHighlight;
    private UIParticleSystem                  EvasionAbilitySlotParticleHighlight;
    
    private dfButton                      WeaponAbilityTabButton;
    private dfButton                      ShieldAbilityTabButton;
    private dfButton                      EvasionAbilityTabButton;

    private dfControl                     WeaponAbilityTabHightlight;
    private dfControl                     ShieldAbilityTabHightlight;
    private dfControl                     EvasionAbilityTabHightlight;

    private dfControl                     WeaponTabRosette;
    private dfControl                     ShieldTabRosette;
    private dfControl                     EvasionTabRosette;


    /// <summary>
    /// Non-null only between ItemButtonDragStart and ItemButtonDragEnd. UpdateDialog uses it both
    /// to fade in slot particles and to make the matching row follow the mouse.
    /// </summary>
    private DraggedItemData               ItemCurrentlyBeenDragged;

    /// <summary>
    /// The scroll position already turned into row shifts. The y value advances only by whole
    /// ScrollWheelAmount steps, so any leftover is carried into the next scroll event.
    /// </summary>
    private Vector2                       prevScrollValue = Vector2.zero;

    /// <summary>
    /// Owned passive abilities that fit each slot type, rebuilt and sorted by name each time the
    /// dialog opens.
    /// </summary>
    private List<AbilityDefinition>       WeaponAbilitiesEquipable;
    private List<AbilityDefinition>       ShieldAbilitiesEquipable;
    private List<AbilityDefinition>       EvasionAbilitiesEquipable;


    /// <summary>
    /// Working copies of the four slot choices. They are loaded from PlayerMechData on show,
    /// changed by drops, and written back only when the dialog hides with saveChanges.
    /// </summary>
    private AbilityDefinition             WeaponAbilityAEquipped;
    private AbilityDefinition             WeaponAbilityBEquipped;
    private AbilityDefinition             ShieldAbilityEquipped;
    private AbilityDefinition             EvasionAbilityEquipped;
    private dfTextureSprite               CommanderPortrait;

    /// <summary>
    /// Localised labels: the Equipped suffix for row names and one type caption per subsystem
    /// restriction.
    /// </summary>
    private L11nId                        EquippedLocText;
    private L11nId                        GeneralPassiveAbilityTypeLocText;
    private L11nId                        WeaponPassiveAbilityTypeLocText;
    private L11nId                        ShieldPassiveAbilityTypeLocText;
    private L11nId                        DrivePassiveAbilityTypeLocText;

    /// <summary>
    /// Count of new-ability entries at open time. OnBeforeHideDialog compares against it to decide
    /// whether clearing that list needs a save.
    /// </summary>
    private int                           numNewAbilities;

    //===========================================================================================
    // Function
    //===========================================================================================
    public void SetOpenAbilityTab( AbilityTabID newEquipmentSlot )
    {
        // Exactly one tab highlight is made visible, matching the new value.
        CurrentOpenAbilityTab = newEquipmentSlot;

        WeaponAbilityTabHightlight.IsVisible = CurrentOpenAbilityTab == AbilityTabID.WeaponAbilites;
        ShieldAbilityTabHightlight.IsVisible = CurrentOpenAbilityTab == AbilityTabID.ShieldAbilites;
        EvasionAbilityTabHightlight.IsVisible = CurrentOpenAbilityTab == AbilityTabID.EvasionAbilites;

        // The rows are refilled and the scroll position returns to the top, because row indices
        // from the old tab's list have no meaning for the new one.
        ResetScrollPanel();
    }


    //===========================================================================================
    // DialogUIBase
    //===========================================================================================
    protected override void InitDialogSpecific()
    {
        // Looked up by name across the whole scene, unlike the other controls, which are searched
        // only under this dialog's transform.
        DragAttachPanel = GameObject.Find("DragAttachPanel").GetComponent<dfPanel>();

        EquippedLocText                 = new L11nId("HangerEquippedText");
        GeneralPassiveAbilityTypeLocText= new L11nId("HangerGeneralPassiveAbilityTypeText");
        WeaponPassiveAbilityTypeLocText = new L11nId("HangerWeaponPassiveAbilityTypeText");
        ShieldPassiveAbilityTypeLocText = new L11nId( "HangerShieldPassiveAbilityTypeText" );
        DrivePassiveAbilityTypeLocText  = new L11nId("HangerDrivePassiveAbilityTypeText");

        ItemPanel = GameUtils.FindChildOfTransformRecursive(transform, "AbilityItem").GetComponent<dfControl>();
        ScrollPanel = GameUtils.FindChildOfTransformRecursive(transform, "ItemSelectionPanel").GetComponent<dfScrollPanel>();

        WeaponAbilityTabButton = GameUtils.FindChildOfTransformRecursive(transform, "WeaponAugmentationsTabButton").GetComponent<dfButton>();
        ShieldAbilityTabButton = GameUtils.FindChildOfTransformRecursive(transform, "ShieldAugmentationsTabButton").GetComponent<dfButton>();
        EvasionAbilityTabButton = GameUtils.FindChildOfTransformRecursive(transform, "DriveAugmentationsTabButton").GetComponent<dfButton>();

        // Each tab button has its own ButtonHighlight child, and SetOpenAbilityTab toggles these.
        WeaponAbilityTabHightlight = GameUtils.FindChildOfTransformRecursive(WeaponAbilityTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        ShieldAbilityTabHightlight = GameUtils.FindChildOfTransformRecursive(ShieldAbilityTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        EvasionAbilityTabHightlight = GameUtils.FindChildOfTransformRecursive(EvasionAbilityTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();

        // The per-tab "new" badges, driven by UpdateTabRosettes from the campaign's list of new
        // abilities.
        WeaponTabRosette = GameUtils.FindChildOfTransformRecursive(WeaponAbilityTabButton.transform, "NewWeaponRosette").GetComponent<dfControl>();
        ShieldTabRosette = GameUtils.FindChildOfTransformRecursive(ShieldAbilityTabButton.transform, "NewShieldRosette").GetComponent<dfControl>();
        EvasionTabRosette = GameUtils.FindChildOfTransformRecursive(EvasionAbilityTabButton.transform, "NewDriveRosette").GetComponent<dfControl>();

        // The four equip slots. OnDropAbilityOnSlot tells them apart by reference, so all four can
        // share a single handler.
        WeaponAbilityAEquipSlot = GameUtils.FindChildOfTransformRecursive(transform, "Booster01Icon").GetComponent<dfTextureSprite>();
        WeaponAbilityBEquipSlot = GameUtils.FindChildOfTransformRecursive( transform, "Booster02Icon" ).GetComponent<dfTextureSprite>();
        ShieldAbilityEquipSlot  = GameUtils.FindChildOfTransformRecursive(transform, "Booster03Icon").GetComponent<dfTextureSprite>();
        EvasionAbilityEquipSlot = GameUtils.FindChildOfTransformRecursive(transform, "Booster04Icon").GetComponent<dfTextureSprite>();

        // Drops reach OnDropAbilityOnSlot only through these four subscriptions; the rows
        // themselves take no drops.
        WeaponAbilityAEquipSlot.DragDrop += OnDropAbilityOnSlot;
        WeaponAbilityBEquipSlot.DragDrop += OnDropAbilityOnSlot;
        ShieldAbilityEquipSlot.DragDrop += OnDropAbilityOnSlot;
        EvasionAbilityEquipSlot.DragDrop += OnDropAbilityOnSlot;

        // The slots' tooltip components. UpdateDialog feeds them the equipped ability, and the
        // drag handlers switch their hover activation off and on.
        WeaponAAbilityTooltipData   = WeaponAbilityAEquipSlot.GetComponent<PassiveAbilityToolTipData>();
        WeaponBAbilityTooltipData   = WeaponAbilityBEquipSlot.GetComponent<PassiveAbilityToolTipData>();
        ShieldAbilityTooltipData    = ShieldAbilityEquipSlot.GetComponent<PassiveAbilityToolTipData>();
        MovementAbilityTooltipData  = EvasionAbilityEquipSlot.GetComponent<PassiveAbilityToolTipData>();

        // Every slot's parent holds three state overlays (selected, normal, disabled) and a
        // particle effect, found by the same child names under each parent.
        WeaponAbilityASlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(WeaponAbilityAEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
        WeaponAbilityASlotHighlightedNormalSprite  = GameUtils.FindChildOfTransformRecursive(WeaponAbilityAEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
        WeaponAbilityASlotHighlightedDisabledSprite = GameUtils.FindChildOfTransformRecursive(WeaponAbilityAEquipSlot.transform.parent, "DisabledOverlay").GetComponent<dfSprite>();

        WeaponAbilityBSlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(WeaponAbilityBEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
        WeaponAbilityBSlotHighlightedNormalSprite  = GameUtils.FindChildOfTransformRecursive(WeaponAbilityBEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
        WeaponAbilityBSlotHighlightedDisabledSprite = GameUtils.FindChildOfTransformRecursive(WeaponAbilityBEquipSlot.transform.parent, "DisabledOverlay").GetComponent<dfSprite>();

        ShieldAbilitySlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(ShieldAbilityEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
        ShieldAbilitySlotHighlightedNormalSprite  = GameUtils.FindChildOfTransformRecursive(ShieldAbilityEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
        ShieldAbilitySlotHighlightedDisabledSprite = GameUtils.FindChildOfTransformRecursive(ShieldAbilityEquipSlot.transform.parent, "DisabledOverlay").GetComponent<dfSprite>();

        EvasionAbilitySlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(EvasionAbilityEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
        EvasionAbilitySlotHighlightedNormalSprite  = GameUtils.FindChildOfTransformRecursive(EvasionAbilityEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
        EvasionAbilitySlotHighlightedDisabledSprite = GameUtils.FindChildOfTransformRecursive(EvasionAbilityEquipSlot.transform.parent, "DisabledOverlay").GetComponent<dfSprite>();

        WeaponAbilityASlotParticleHighlight     = GameUtils.FindChildOfTransformRecursive(WeaponAbilityAEquipSlot.transform.parent, "DraggingIconPassiveSlotVFX").GetComponent<UIParticleSystem>();
        WeaponAbilityBSlotParticleHighlight     = GameUtils.FindChildOfTransformRecursive(WeaponAbilityBEquipSlot.transform.parent, "DraggingIconPassiveSlotVFX").GetComponent<UIParticleSystem>();

        ShieldAbilitySlotParticleHighlight      = GameUtils.FindChildOfTransformRecursive(ShieldAbilityEquipSlot.transform.parent, "DraggingIconPassiveSlotVFX").GetComponent<UIParticleSystem>();
        EvasionAbilitySlotParticleHighlight     = GameUtils.FindChildOfTransformRecursive(EvasionAbilityEquipSlot.transform.parent, "DraggingIconPassiveSlotVFX").GetComponent<UIParticleSystem>();

        // The particles start fully transparent; UpdateDialog fades them in and out at 8 opacity
        // units per second while a drag is under way.
        WeaponAbilityASlotParticleHighlight.ParticleOpacity = 0.0f;
        WeaponAbilityBSlotParticleHighlight.ParticleOpacity = 0.0f;

        ShieldAbilitySlotParticleHighlight.ParticleOpacity = 0.0f;
        EvasionAbilitySlotParticleHighlight.ParticleOpacity = 0.0f;

        CommanderPortrait   = GameUtils.FindChildOfTransformRecursive( transform, "CommanderPortrait" ).GetComponent<dfTextureSprite>();

        // Resting state: only the normal overlay shows. ItemButtonDragEnd restores this same
        // combination.
        WeaponAbilityASlotHighlightedOverlaySprite.IsVisible = false;
        WeaponAbilityBSlotHighlightedOverlaySprite.IsVisible = false;
        ShieldAbilitySlotHighlightedOverlaySprite.IsVisible = false;
        EvasionAbilitySlotHighlightedOverlaySprite.IsVisible = false;

        WeaponAbilityASlotHighlightedDisabledSprite.IsVisible = false;
        WeaponAbilityBSlotHighlightedDisabledSprite.IsVisible = false;
        ShieldAbilitySlotHighlightedDisabledSprite.IsVisible = false;
        EvasionAbilitySlotHighlightedDisabledSprite.IsVisible = false;

        WeaponAbilityASlotHighlightedNormalSprite.IsVisible = true;
        WeaponAbilityBSlotHighlightedNormalSprite.IsVisible = true;
        ShieldAbilitySlotHighlightedNormalSprite.IsVisible  = true;
        EvasionAbilitySlotHighlightedNormalSprite.IsVisible = true;

        // Scroll movement arrives as an absolute position; the handler turns it into a change
        // against prevScrollValue.
        ScrollPanel.ScrollPositionChanged += ScrollPanel_ScrollPositionChanged;

        WeaponAbilitiesEquipable = new List<AbilityDefinition>();
        ShieldAbilitiesEquipable = new List<AbilityDefinition>();
        EvasionAbilitiesEquipable = new List<AbilityDefinition>();

        ScrollListItems = new List<ItemElements>();
        for ( int i = 0; i < NumItemRowsToSpawn; ++i )
        {
            // Each clone gets an indexed name and the template's parent, so it lays out alongside
            // the template and the template can be hidden afterwards.
            GameObject newElementObj = (GameObject)Instantiate(ItemPanel.gameObject);
            newElementObj.name = string.Format("{0}({1})", ItemPanel.name, i);
            newElementObj.transform.parent = ItemPanel.transform.parent;

            dfPanel newPanel = newElementObj.GetComponent<dfPanel>();
            ItemPanel.Parent.AddControl(newPanel);

            float posX = 0.0f;
            // Rows stack downward one panel height apart; for example, with a 60-unit row the
            // clones sit at y = 0, 60 and 120.
            float posY = newPanel.Height * i;

            newPanel.RelativePosition = new Vector3(posX, posY, newPanel.Position.z);

            ItemElements newItemElementData         = new ItemElements();
            newItemElementData.MainPanel            = newPanel;
            newItemElementData.PanelButton          = GameUtils.FindChildOfTransformRecursive(newPanel.transform, "Button").GetComponent<dfButton>();
            newItemElementData.AbilityName          = GameUtils.FindChildOfTransformRecursive(newPanel.transform, "NameText").GetComponent<dfLabel>();
            newItemElementData.AbilityNameWithNewRosette=GameUtils.FindChildOfTransformRecursive(newPanel.transform, "NameTextWithNewRosette").GetComponent<dfLabel>();
            newItemElementData.AbilityType          = GameUtils.FindChildOfTransformRecursive(newPanel.transform, "AbilityType").GetComponent<dfLabel>();
            newItemElementData.AbilityIcon          = GameUtils.FindChildOfTransformRecursive(newPanel.transform, "AbilityIcon").GetComponent<dfTextureSprite>();
            newItemElementData.ToolTipData          = GameUtils.FindChildOfTransformRecursive( newPanel.transform, "Button" ).GetComponent<PassiveAbilityToolTipData>();
            newItemElementData.NewItemRosette   = GameUtils.FindChildOfTransformRecursive(newPanel.transform, "NewEquipmentAbilityRosette").GetComponent<dfSprite>();


            newItemElementData.ItemIndex                        = i;
            // Recorded before any reparenting, so these are positions under the row's own parent.
            newItemElementData.ButtonOriginalPos                = newItemElementData.PanelButton.RelativePosition;
            newItemElementData.SpriteOriginalPos                = newItemElementData.AbilityIcon.RelativePosition;
            newItemElementData.ButtonAndSpriteParent            = newItemElementData.PanelButton.Parent;
            // Zero until ItemButtonDragStart records the real drag-panel positions.
            newItemElementData.ButtonOriginalPosOnDialogControl = Vector2.zero;
            newItemElementData.SpriteOriginalPosOnDialogControl = Vector2.zero;

            // Mouse move and down are consumed on the button. Drag start and end are wired to both
            // the button and the whole row panel, so a drag can begin from either.
            newItemElementData.PanelButton.MouseMove        += ItemButtonMouseMove;
            newItemElementData.PanelButton.MouseDown        += ItemButtonMouseDown;
            newItemElementData.PanelButton.DragStart        += ItemButtonDragStart;
            newItemElementData.PanelButton.DragEnd          += ItemButtonDragEnd;

            // ItemButtonDragStart matches either control back to its row, so both subscriptions
            // lead to the same row.
            newItemElementData.MainPanel.DragStart          += ItemButtonDragStart;
            newItemElementData.MainPanel.DragEnd            += ItemButtonDragEnd;
            newItemElementData.MainPanel.MouseWheel         += ItemButtonMouseWheel;
            ScrollListItems.Add(newItemElementData);
        }

        // Deactivated only after cloning so that the clones keep their own active state; the
        // template still supplies Height for layout.
        ItemPanel.gameObject.SetActive( false );
    }

    //--------------------------------------------------------------------------------------------------
    void UpdateTabRosettes()
    {
        // Every badge is cleared first and then shown only when at least one new ability has that
        // subsystem restriction. New abilities with no restriction light no badge.
        WeaponTabRosette.IsVisible  = false;
        ShieldTabRosette.IsVisible  = false;
        EvasionTabRosette.IsVisible = false;

        // Read straight from the campaign data, so calling this after an entry is removed at drag
        // start hides a badge as soon as its last new ability is picked up.
        for ( int i = 0; i < PlayerCampaignData.Instance.NewEquipmentAbilities.Count; ++i )
        {

            if ( PlayerCampaignData.Instance.NewEquipmentAbilities[ i ].PassiveAbilitySubsystemRestriction == AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems )
            {
                WeaponTabRosette.IsVisible = true;
            }
            else if ( PlayerCampaignData.Instance.NewEquipmentAbilities[ i ].PassiveAbilitySubsystemRestriction == AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems )
            {
                ShieldTabRosette.IsVisible = true;
            }
            else if ( PlayerCampaignData.Instance.NewEquipmentAbilities[ i ].PassiveAbilitySubsystemRestriction == AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems )
            {
                EvasionTabRosette.IsVisible = true;
            }

        }
    }

    //--------------------------------------------------------------------------------------------------
    private void OnDropAbilityOnSlot(dfControl control, dfDragEventArgs dragEvent)
    {
        // Data was set to the row's ItemElements in ItemButtonDragStart; its ItemIndex points into
        // the open tab's list.
        ItemElements itemDragged = (ItemElements)dragEvent.Data;

        bool wasEquipped = false;

        // Only a slot that matches the open tab accepts the drop. For example, dropping a weapon
        // row on the shield slot leaves every choice unchanged and wasEquipped false.
        switch ( CurrentOpenAbilityTab )
        {
            //switch the weapon ability
            case AbilityTabID.WeaponAbilites:
                if ( control == WeaponAbilityAEquipSlot )
                {
                    // Dropping an ability already in the other weapon slot swaps the two: with A =
                    // X and B = Y, dropping Y on A sets B to X and then A to Y, so one ability
                    // never fills both slots.
                    if ( WeaponAbilityBEquipped == WeaponAbilitiesEquipable[ itemDragged.ItemIndex ] )
                        WeaponAbilityBEquipped = WeaponAbilityAEquipped;

                    WeaponAbilityAEquipped = WeaponAbilitiesEquipable[ itemDragged.ItemIndex ];

                    SoundSettings.PlaySound( SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot );
                    wasEquipped = true;
                }
                else if ( control == WeaponAbilityBEquipSlot )
                {
                    if ( WeaponAbilityAEquipped == WeaponAbilitiesEquipable[ itemDragged.ItemIndex ] )
                        WeaponAbilityAEquipped = WeaponAbilityBEquipped;

                    WeaponAbilityBEquipped = WeaponAbilitiesEquipable[ itemDragged.ItemIndex ];

                    SoundSettings.PlaySound( SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot );
                    wasEquipped = true;
                }
                break;

            //switch the shield ability
            case AbilityTabID.ShieldAbilites:
                // The shield and evasion tabs each have a single slot, so the dropped ability
                // simply replaces the current one.
                if ( control == ShieldAbilityEquipSlot )
                {
                    ShieldAbilityEquipped = ShieldAbilitiesEquipable[ itemDragged.ItemIndex ];
                    SoundSettings.PlaySound( SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot );
                    wasEquipped = true;
                }
                break;

            //switch the movement/evasion ability
            case AbilityTabID.EvasionAbilites:
                if ( control == EvasionAbilityEquipSlot )
                {
                    EvasionAbilityEquipped = EvasionAbilitiesEquipable[ itemDragged.ItemIndex ];
                    SoundSettings.PlaySound( SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot );
                    wasEquipped = true;
                }
                break;

        }

        //set back the button to the original place
        if ( wasEquipped )
        {
            // The controls snap to their recorded drag-panel spots. UpdateDialog then finds them
            // within the 50 squared-unit threshold and returns them to the row on its next pass,
            // with no visible glide back.
            itemDragged.PanelButton.RelativePosition    = itemDragged.ButtonOriginalPosOnDialogControl;
            itemDragged.AbilityIcon.RelativePosition    = itemDragged.SpriteOriginalPosOnDialogControl;
        }

        // The drop is marked CancelledNoTarget and consumed whether or not an ability was
        // equipped. The rebuild then refreshes the Equipped labels and backings for the new
        // choices.
        dragEvent.State = dfDragDropState.CancelledNoTarget;
        dragEvent.Use();
        RebuildScrollAreaContents();
    }

    //--------------------------------------------------------------------------------------------------
    private void ItemButtonDragStart(dfControl control, dfDragEventArgs dragEvent)
    {

        // The row is found by matching either its button or its panel against the sender.
        ItemElements beingDragged = null;
        for ( int i = 0; i < ScrollListItems.Count; ++i )
        {
            // A row whose button is hidden lies past the list's end or before its start, and has
            // no ability to drag.
            if ( ScrollListItems[ i ].PanelButton == control ||
                ScrollListItems[ i ].MainPanel == control )
            {
                //make sure the object has not been removed from the itemselection panel
                if ( ScrollListItems[ i ].PanelButton.IsVisible )
                {
                    beingDragged = ScrollListItems[ i ];
                    break;
                }
            }

        }
        // No drag begins when no visible row matched, so none of the state below changes.
        if ( beingDragged == null )
            return;

        // The normal overlays are hidden on all slots. The switch then shows the selected overlay
        // on the slots that can take this tab's ability and the disabled overlay on the others.
        WeaponAbilityASlotHighlightedNormalSprite.IsVisible = false;
        WeaponAbilityBSlotHighlightedNormalSprite.IsVisible = false;
        ShieldAbilitySlotHighlightedNormalSprite.IsVisible =false;
        EvasionAbilitySlotHighlightedNormalSprite.IsVisible =false;

        // Picking up an ability also clears its "new" entry in the campaign data.
        // UpdateTabRosettes and RebuildScrollAreaContents at the end of this method show that
        // change.
        switch ( CurrentOpenAbilityTab )
        {
            //dragging weapons
            case AbilityTabID.WeaponAbilites:
                // Weapon rows may go in either weapon slot, so both weapon slots are shown as
                // selected.
                WeaponAbilityASlotHighlightedOverlaySprite.IsVisible = true;
                WeaponAbilityBSlotHighlightedOverlaySprite.IsVisible = true;
                ShieldAbilitySlotHighlightedDisabledSprite.IsVisible = true;
                EvasionAbilitySlotHighlightedDisabledSprite.IsVisible = true;

                //reset the new item when we start dragging
                PlayerCampaignData.Instance.NewEquipmentAbilities.Remove( WeaponAbilitiesEquipable[ beingDragged.ItemIndex ] );

                break;

            //dragging shields
            case AbilityTabID.ShieldAbilites:
                ShieldAbilitySlotHighlightedOverlaySprite.IsVisible = true;

                WeaponAbilityASlotHighlightedDisabledSprite.IsVisible = true;
                WeaponAbilityBSlotHighlightedDisabledSprite.IsVisible = true;
                EvasionAbilitySlotHighlightedDisabledSprite.IsVisible = true;

                //reset the new item when we start dragging
                PlayerCampaignData.Instance.NewEquipmentAbilities.Remove( ShieldAbilitiesEquipable[ beingDragged.ItemIndex ] );

                break;

            //dragging movement
            case AbilityTabID.EvasionAbilites:
                EvasionAbilitySlotHighlightedOverlaySprite.IsVisible = true;

                WeaponAbilityASlotHighlightedDisabledSprite.IsVisible = true;
                WeaponAbilityBSlotHighlightedDisabledSprite.IsVisible = true;
                ShieldAbilitySlotHighlightedDisabledSprite.IsVisible = true;

                //reset the new item when we start dragging
                PlayerCampaignData.Instance.NewEquipmentAbilities.Remove( EvasionAbilitiesEquipable[ beingDragged.ItemIndex ] );

                break;

        }

        // The row travels as the drag data and is read back in OnDropAbilityOnSlot.
        dragEvent.Data = beingDragged;
        dragEvent.State = dfDragDropState.Dragging;
        dragEvent.Use();

        ItemCurrentlyBeenDragged = new DraggedItemData();
        ItemCurrentlyBeenDragged.ButtonBeenDragged = beingDragged.PanelButton;
        ItemCurrentlyBeenDragged.SpriteBeenDragged = beingDragged.AbilityIcon;

        // The icon and button are moved onto the drag panel so they can leave the scroll area.
        // Their relative positions are read right after the move, on that panel, and later serve
        // as the glide-back target.
        DragAttachPanel.AddControl(ItemCurrentlyBeenDragged.SpriteBeenDragged);
        DragAttachPanel.AddControl(ItemCurrentlyBeenDragged.ButtonBeenDragged);

        //get the position once attached to the drag panel
        beingDragged.ButtonOriginalPosOnDialogControl   = ItemCurrentlyBeenDragged.ButtonBeenDragged.RelativePosition;
        beingDragged.SpriteOriginalPosOnDialogControl   = ItemCurrentlyBeenDragged.SpriteBeenDragged.RelativePosition;


        // Interaction is turned off on the dragged controls for the length of the drag and turned
        // back on in ItemButtonDragEnd.
        ItemCurrentlyBeenDragged.SpriteBeenDragged.IsInteractive    = false;
        ItemCurrentlyBeenDragged.ButtonBeenDragged.IsInteractive    = false;

        ItemCurrentlyBeenDragged.SpriteBeenDragged.BringToFront();
        ItemCurrentlyBeenDragged.ButtonBeenDragged.BringToFront();

        SoundSettings.PlaySound( SoundSettings.GameSFX.HangerUIPickUpItemToEquip );

        //tooltip fades really slow when the panel is moving away, force it to hide
        WeaponAAbilityTooltipData.ActivateToolTipOnHover = false;
        WeaponBAbilityTooltipData.ActivateToolTipOnHover = false;
        ShieldAbilityTooltipData.ActivateToolTipOnHover = false;
        MovementAbilityTooltipData.ActivateToolTipOnHover = false;

        // Row tooltips are switched off as well as slot tooltips, and ItemButtonDragEnd switches
        // all of them back on.
        for ( int i = 0; i < ScrollListItems.Count; ++i )
        {
            ScrollListItems[ i ].ToolTipData.ActivateToolTipOnHover = false;
        }


        // Done last so the rows and badges show the "new" entry removed above.
        UpdateTabRosettes();
        RebuildScrollAreaContents();
    }

    //--------------------------------------------------------------------------------------------------
    private void ItemButtonDragEnd(dfControl control, dfDragEventArgs dragEvent)
    {
        // Puts the slot overlays back to the resting state set in InitDialogSpecific, whatever the
        // drop outcome.
        WeaponAbilityASlotHighlightedOverlaySprite.IsVisible = false;
        WeaponAbilityBSlotHighlightedOverlaySprite.IsVisible = false;
        ShieldAbilitySlotHighlightedOverlaySprite.IsVisible = false;
        EvasionAbilitySlotHighlightedOverlaySprite.IsVisible = false;

        WeaponAbilityASlotHighlightedDisabledSprite.IsVisible = false;
        WeaponAbilityBSlotHighlightedDisabledSprite.IsVisible = false;
        ShieldAbilitySlotHighlightedDisabledSprite.IsVisible = false;
        EvasionAbilitySlotHighlightedDisabledSprite.IsVisible = false;

        WeaponAbilityASlotHighlightedNormalSprite.IsVisible = true;
        WeaponAbilityBSlotHighlightedNormalSprite.IsVisible = true;
        ShieldAbilitySlotHighlightedNormalSprite.IsVisible = true;
        EvasionAbilitySlotHighlightedNormalSprite.IsVisible = true;

        // The controls stay on DragAttachPanel here. With ItemCurrentlyBeenDragged cleared,
        // UpdateDialog treats them as returning and glides them back until they are close enough
        // to reparent.
        ItemCurrentlyBeenDragged.SpriteBeenDragged.IsInteractive  = true;
        ItemCurrentlyBeenDragged.ButtonBeenDragged.IsInteractive  = true;


        // Clearing this stops the row from following the mouse and starts the slot particles
        // fading out in UpdateDialog.
        ItemCurrentlyBeenDragged                                    = null;

        //re-enable the tooltips now the drag is over
        WeaponAAbilityTooltipData.ActivateToolTipOnHover = true;
        WeaponBAbilityTooltipData.ActivateToolTipOnHover = true;
        ShieldAbilityTooltipData.ActivateToolTipOnHover = true;
        MovementAbilityTooltipData.ActivateToolTipOnHover = true;

        for ( int i = 0; i < ScrollListItems.Count; ++i )
        {
            ScrollListItems[ i ].ToolTipData.ActivateToolTipOnHover = true;
        }


        // Runs for both successful and failed drops, because the drop handler also ends in a drag
        // end.
        dragEvent.Use();
    }

    //--------------------------------------------------------------------------------------------------
    private void ItemButtonMouseWheel(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Wheel input is swallowed while any row's button is still on the drag panel, either being
        // dragged or gliding back, because scrolling then would shift the rows under it.
        for ( int i = 0; i < ScrollListItems.Count; ++i )
        {
            //swallow the wheel while an item sits on the drag panel
            if ( ScrollListItems[ i ].PanelButton.Parent == DragAttachPanel )
            {
                mouseEvent.Use();
                break;
            }
        }
    }

    //--------------------------------------------------------------------------------------------------
    void ItemButtonMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Consumes mouse down on item buttons and does nothing else with it.
        mouseEvent.Use();
    }

    //--------------------------------------------------------------------------------------------------
    void ItemButtonMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Consumes mouse move on item buttons and does nothing else with it.
        mouseEvent.Use();
    }

    //--------------------------------------------------------------------------------------------------
    void ScrollPanel_ScrollPositionChanged(dfControl control, Vector2 value)
    {
        // Only the change since the last handled position is passed on. OnScrollAreaMove itself
        // advances prevScrollValue.y by the whole steps it takes.
        OnScrollAreaMove( value - prevScrollValue );
        // x is taken over directly, while y is left to OnScrollAreaMove so that partial steps add
        // up across events.
        prevScrollValue.x = value.x;
    }

    //--------------------------------------------------------------------------------------------------
    protected override void UpdateDialog()
    {
        // Each slot shows its equipped ability's icon and tooltip, or UnequippedAbilityIcon and no
        // tooltip data when empty; this runs every update, so drops show up at once.
        if ( WeaponAbilityAEquipped != null )
        {
            WeaponAbilityAEquipSlot.Texture = WeaponAbilityAEquipped.AbilityIcon;
            WeaponAAbilityTooltipData.AbilityData = WeaponAbilityAEquipped;
        }
        else
        {
            WeaponAbilityAEquipSlot.Texture = UnequippedAbilityIcon;
            WeaponAAbilityTooltipData.AbilityData = null;
        }

        if ( WeaponAbilityBEquipped != null )
        {
            WeaponAbilityBEquipSlot.Texture = WeaponAbilityBEquipped.AbilityIcon;
            WeaponBAbilityTooltipData.AbilityData = WeaponAbilityBEquipped;
        }
        else
        {
            WeaponAbilityBEquipSlot.Texture = UnequippedAbilityIcon;
            WeaponBAbilityTooltipData.AbilityData = null;
        }

        if ( ShieldAbilityEquipped != null )
        {
            ShieldAbilityEquipSlot.Texture = ShieldAbilityEquipped.AbilityIcon;
            ShieldAbilityTooltipData.AbilityData = ShieldAbilityEquipped;
        }
        else
        {
            ShieldAbilityEquipSlot.Texture = UnequippedAbilityIcon;
            ShieldAbilityTooltipData.AbilityData = null;
        }

        if ( EvasionAbilityEquipped != null )
        {
            EvasionAbilityEquipSlot.Texture = EvasionAbilityEquipped.AbilityIcon;
            MovementAbilityTooltipData.AbilityData = EvasionAbilityEquipped;
        }
        else
        {
            EvasionAbilityEquipSlot.Texture = UnequippedAbilityIcon;
            MovementAbilityTooltipData.AbilityData = null;
        }


        //update the particle colours
        if ( ItemCurrentlyBeenDragged != null )
        {
            // While dragging, slots that can take the open tab's ability fade their particles in
            // and the others fade out.
            switch ( CurrentOpenAbilityTab )
            {
                // weapon ability
                case AbilityTabID.WeaponAbilites:
                    // At 8 opacity units per second, a full fade from 0 to 1 takes about 0.125
                    // seconds, and Clamp01 keeps the value within [0, 1] on both edges.
                    WeaponAbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityASlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
                    WeaponAbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityBSlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);

                    ShieldAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(ShieldAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
                    EvasionAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(EvasionAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);

                    break;
                
                // shield ability
                case AbilityTabID.ShieldAbilites:
                    ShieldAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(ShieldAbilitySlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);

                    WeaponAbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
                    WeaponAbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityBSlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
                    EvasionAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(EvasionAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);

                    break;

                // movement ability
                case AbilityTabID.EvasionAbilites:
                    EvasionAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(EvasionAbilitySlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);

                    WeaponAbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
                    WeaponAbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityBSlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
                    ShieldAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(ShieldAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);

                    break;
            }
        }
        else
        {
            // With no drag, every slot fades back toward 0 at the same rate.
            WeaponAbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
            WeaponAbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityBSlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
            ShieldAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(ShieldAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
            EvasionAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(EvasionAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8.0f);
        }


        //make the one that's being dragged move with the mouse
        //and the others move back to their place
        for ( int i = 0; i < ScrollListItems.Count; ++i )
        {

            // Every row gets a button and an icon target; the Lerp at the end of the loop moves
            // both toward them.
            Vector2 buttonTargetPos;
            Vector2 spriteTargetPos;

            //update the one being dragged
            if ( ItemCurrentlyBeenDragged != null &&
                ScrollListItems[ i ].PanelButton == ItemCurrentlyBeenDragged.ButtonBeenDragged )
            {
                // The dragged button is centred on the cursor: the mouse is converted to GUI space
                // and half the button's size, scaled by its world scale, is subtracted.
                buttonTargetPos = ScrollListItems[ i ].PanelButton.GetManager().ScreenToGui(Input.mousePosition) - 
                    new Vector2( ScrollListItems[ i ].PanelButton.Width * 0.5f * ScrollListItems[ i ].PanelButton.transform.lossyScale.x, 
                    ScrollListItems[ i ].PanelButton.Height * 0.5f * ScrollListItems[ i ].PanelButton.transform.lossyScale.y);

                // The icon is centred on the cursor the same way, using its own size and scale.
                spriteTargetPos = ScrollListItems[ i ].AbilityIcon.GetManager().ScreenToGui(Input.mousePosition) -
                  new Vector2( ScrollListItems[ i ].AbilityIcon.Width * 0.5f * ScrollListItems[ i ].AbilityIcon.transform.lossyScale.x,
                  ScrollListItems[ i ].AbilityIcon.Height * 0.5f * ScrollListItems[ i ].AbilityIcon.transform.lossyScale.y) ;
            }
            //return the other buttons back to its place
            else
            {
                // Default target is the row-local resting position, used for rows still under
                // their own parent.
                buttonTargetPos = ScrollListItems[ i ].ButtonOriginalPos;
                spriteTargetPos = ScrollListItems[ i ].SpriteOriginalPos;

                //if the object has been put on into the dragging panel but's no longer being dragged, lerp it back to the original place
                if ( ScrollListItems[ i ].PanelButton.Parent == DragAttachPanel )
                {
                    // A row left on the drag panel after its drag ended is measured against its
                    // recorded drag-panel position.
                    Vector2 posDif = ScrollListItems[ i ].ButtonOriginalPosOnDialogControl - new Vector2( ScrollListItems[ i ].PanelButton.RelativePosition.x,
                                    ScrollListItems[ i ].PanelButton.RelativePosition.y );

                    // Once the button is within √50 ≈ 7.07 units of that spot, the button and icon
                    // go back under the row parent and snap to their row-local positions.
                    if ( posDif.sqrMagnitude < 50.0f )
                    {
                        // The button is re-added before the icon, the reverse of the order used
                        // when they were moved onto the drag panel.
                        ScrollListItems[ i ].ButtonAndSpriteParent.AddControl(ScrollListItems[ i ].PanelButton);
                        ScrollListItems[ i ].ButtonAndSpriteParent.AddControl(ScrollListItems[ i ].AbilityIcon);

                        ScrollListItems[ i ].PanelButton.RelativePosition   = ScrollListItems[ i ].ButtonOriginalPos;
                        ScrollListItems[ i ].AbilityIcon.RelativePosition   = ScrollListItems[ i ].SpriteOriginalPos;
                    }
                    else
                    {
                        // While still far away, the target stays in drag-panel coordinates,
                        // because the controls are still children of that panel.
                        buttonTargetPos = ScrollListItems[ i ].ButtonOriginalPosOnDialogControl;
                        spriteTargetPos = ScrollListItems[ i ].SpriteOriginalPosOnDialogControl;
                        
                    }

                }

            }


            // Vector2.Lerp clamps its factor to [0, 1]. At 60 frames per second the factor is
            // 15/60 = 0.25, so each frame covers a quarter of the remaining distance.
            ScrollListItems[ i ].PanelButton.RelativePosition   = Vector2.Lerp(ScrollListItems[ i ].PanelButton.RelativePosition, buttonTargetPos, 15.0f * GlobalSystemsUpdater.ClampedDeltaTime);
            ScrollListItems[ i ].AbilityIcon.RelativePosition   = Vector2.Lerp(ScrollListItems[ i ].AbilityIcon.RelativePosition, spriteTargetPos, 15.0f * GlobalSystemsUpdater.ClampedDeltaTime);
        }
    }

    //--------------------------------------------------------------------------------------------------
    protected override void OnBeforeShowDialog()
    {
        // The lists are rebuilt from scratch on every show, so abilities gained between openings
        // appear.
        WeaponAbilitiesEquipable.Clear();
        ShieldAbilitiesEquipable.Clear();
        EvasionAbilitiesEquipable.Clear();

        // Only passive abilities are taken, skipping the one in general passive slot 0; an owned
        // ability with no subsystem restriction lands in none of the three lists.
        for ( int i = 0; i < PlayerCampaignData.Instance.CurrentlyOwnedAbilities.Count; ++i )
        {
            //only show the ability tht's no equipped as a general passive ability
            if ( PlayerCampaignData.Instance.CurrentlyOwnedAbilities[ i ].AbilityType == AbilityDefinition.AbilityTypes.Passive &&
                 PlayerCampaignData.Instance.CurrentlyOwnedAbilities[ i ] != PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[ 0 ] )
            {
                //sort out the abilities equipable to each type
                switch ( PlayerCampaignData.Instance.CurrentlyOwnedAbilities[ i ].PassiveAbilitySubsystemRestriction )
                {
                    //weapon skill
                    case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems:
                        // Each restriction value maps to one tab's list, and the default branch
                        // drops anything else.
                        WeaponAbilitiesEquipable.Add(PlayerCampaignData.Instance.CurrentlyOwnedAbilities[i]);
                        break;
                    //shield skill
                    case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems:
                        ShieldAbilitiesEquipable.Add(PlayerCampaignData.Instance.CurrentlyOwnedAbilities[ i ]);
                        break;
                    //movement skill
                    case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems:
                        EvasionAbilitiesEquipable.Add(PlayerCampaignData.Instance.CurrentlyOwnedAbilities[ i ] );
                        break;
                    default:
                        break;
                }
            }

        }

        // string.Compare sorts by name. The row ItemIndex values refer to these sorted positions,
        // and so does the lookup in OnDropAbilityOnSlot.
        WeaponAbilitiesEquipable.Sort(  (x,y)=> string.Compare( x.AbilityName, y.AbilityName ) );
        ShieldAbilitiesEquipable.Sort( (x, y) => string.Compare(x.AbilityName, y.AbilityName));
        EvasionAbilitiesEquipable.Sort( (x, y) => string.Compare(x.AbilityName, y.AbilityName));

        // The local copies start from the mech's saved choices, so cancelling the dialog leaves
        // the mech unchanged.
        WeaponAbilityAEquipped  = PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility;
        WeaponAbilityBEquipped  = PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility; ;
        ShieldAbilityEquipped   = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility; ;
        EvasionAbilityEquipped  = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility; ;

        // Lays out the rows and sizes the scroll area for the newly built lists.
        ResetScrollPanel();
        SoundSettings.PlaySound( SoundSettings.GameSFX.HangerUIMenuIn );

        CommanderPortrait.Texture = PlayerCampaignData.Instance.PlayerCommander.CommanderSmallCharSelectPortrait;

        // Captured before any drag removes entries, for the comparison in OnBeforeHideDialog.
        numNewAbilities = PlayerCampaignData.Instance.NewEquipmentAbilities.Count;

        // Refreshes the badges from the campaign's current list of new abilities.
        UpdateTabRosettes();
    }

    //--------------------------------------------------------------------------------------------------
    protected override void OnBeforeHideDialog(bool saveChanges)
    {
        // Set by a saved slot change or by a drop in the new-ability count.
        bool needToResveData = false;

        //store the chosen abilities
        if ( saveChanges )
        {

            // The four local choices are written back only on save; otherwise any drops made in
            // the dialog are discarded.
            PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility = WeaponAbilityAEquipped;
            PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility = WeaponAbilityBEquipped;
            PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility = ShieldAbilityEquipped;
            PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility = EvasionAbilityEquipped;

            needToResveData = true;
        }
        
        //make sure the player has seen the new ability
        PlayerCampaignData.Instance.NewEquipmentAbilities.Clear();

        // The list was just cleared, so this holds whenever any new abilities existed when the
        // dialog opened or were added while it was open.
        if ( numNewAbilities != PlayerCampaignData.Instance.NewEquipmentAbilities.Count )
            needToResveData = true;

        // A single save covers both the slot changes and the cleared new-ability list.
        if ( needToResveData )
            SaveSystem.Instance.SaveCampaignData();
        

        SoundSettings.PlaySound( SoundSettings.GameSFX.HangerUIMenuOut );
    }

    //--------------------------------------------------------------------------------------------------
    private void ResetScrollPanel()
    {
        //move back to the top
        ScrollPanel.ScrollPosition = Vector2.zero;
        // Reset together with the panel position, so the next scroll event measures from zero.
        prevScrollValue = Vector2.zero;

        // Rows go back to one template height apart from the top, and each row's index goes back
        // to its pool position, so the first three abilities show.
        for ( int i = 0; i < ScrollListItems.Count; ++i )
        {
            // Only y is recomputed; x and z keep the row's current values.
            ScrollListItems[ i ].MainPanel.RelativePosition = new Vector3(ScrollListItems[ i ].MainPanel.RelativePosition.x, ItemPanel.Height * i, ScrollListItems[ i ].MainPanel.RelativePosition.z);
            ScrollListItems[ i ].ItemIndex = i;
        }

        // Both calls size the scroll area, since RebuildScrollAreaContents also calls
        // SetScrollAreaSize.
        RebuildScrollAreaContents();
        SetScrollAreaSize();
    }


    //--------------------------------------------------------------------------------------------------
    /// <summary>
    /// fill the item rows with the abilities of the open tab
    /// </summary>
    private void RebuildScrollAreaContents()
    {
        // Every pooled row is refilled from the open tab's list at its current ItemIndex,
        // including rows whose index is outside the list.
        for ( int i = 0; i < ScrollListItems.Count; ++i )
        {
            switch ( CurrentOpenAbilityTab )
            {
                case AbilityTabID.WeaponAbilites:
                    SetUpAbilityItem( ScrollListItems[ i ], WeaponAbilitiesEquipable );
                    break;
                case AbilityTabID.ShieldAbilites:
                    SetUpAbilityItem( ScrollListItems[ i ], ShieldAbilitiesEquipable );
                    break;
                case AbilityTabID.EvasionAbilites:
                    SetUpAbilityItem( ScrollListItems[ i ], EvasionAbilitiesEquipable );
                    break;
            }
            
        }

        // The size depends on the open tab's list length, so it is recomputed after each refill.
        SetScrollAreaSize();
    }

    //--------------------------------------------------------------------------------------------------
    private void SetScrollAreaSize()
    {
        // Stays 0 if the tab value matches no case, which leaves the scroll area at the panel's
        // own height.
        int numItem = 0;

        switch ( CurrentOpenAbilityTab )
        {
            case AbilityTabID.WeaponAbilites:
                numItem = WeaponAbilitiesEquipable.Count;
                break;
            case AbilityTabID.ShieldAbilites:
                numItem = ShieldAbilitiesEquipable.Count;
                break;
            case AbilityTabID.EvasionAbilites:
                numItem = EvasionAbilitiesEquipable.Count;
                break;
        }
        

        //scroll area override is size of all items, only used to determine whether to show scroll bar
        float scrollSizeRequired = Mathf.Max(numItem * ItemPanel.Height, ScrollPanel.Size.y);
        // Only the height is changed. For example, 5 items of height 60 give 300, which beats a
        // 200-unit panel; 2 items give 120, so the panel's 200 is kept.
        ScrollPanel.ScrollAreaOverride = new Vector2(ScrollPanel.ScrollAreaOverride.x, scrollSizeRequired);
    }


    //--------------------------------------------------------------------------------------------------
    private void OnScrollAreaMove(Vector2 posChange)
    {
        // Changes in x alone leave the rows untouched.
        if ( posChange.y == 0.0f )
            return;

        // A negative y change counts as going down, which lowers every ItemIndex by one per step.
        bool wentDown = posChange.y < 0.0f;

        float totalChange = Mathf.Abs( posChange.y );

        // Only whole ScrollWheelAmount steps are applied. For example, with a step of 40 and a
        // change of -90, the loop runs twice: rows move -80, indices fall by 2, and the leftover
        // 10 is carried by prevScrollValue.
        while ( totalChange >= ScrollPanel.ScrollWheelAmount )
        {
            for ( int i = 0; i < ScrollListItems.Count; ++i )
            {
                // Every row shifts by one step with the sign of the change, so the pool follows
                // the scrolled content while its indices track the list.
                ScrollListItems[ i ].MainPanel.RelativePosition = new Vector3(ScrollListItems[ i ].MainPanel.RelativePosition.x, ScrollListItems[ i ].MainPanel.RelativePosition.y + ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y), ScrollListItems[ i ].MainPanel.RelativePosition.z);
                ScrollListItems[ i ].ItemIndex += wentDown ? -1 : 1;
            }

            // Each pass takes one step off the remaining change until less than a full step is
            // left.
            totalChange -= ScrollPanel.ScrollWheelAmount;
            // Records the consumed part only, so that value minus prevScrollValue in the next
            // event includes the leftover.
            prevScrollValue.y += ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y);
        }

        // After the indices shift, the rows are refilled with their new abilities, and rows now
        // outside the list are blanked.
        RebuildScrollAreaContents();
    }

    //--------------------------------------------------------------------------------------------------
    private void SetUpAbilityItem(ItemElements itemToPopulate, List<AbilityDefinition> abilityList)
    {
        // An index outside the list, whether negative after scrolling or past the end of a short
        // list, blanks the row. The hidden button also makes ItemButtonDragStart ignore it.
        if ( itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= abilityList.Count )
        {
            itemToPopulate.MainPanel.BackgroundSprite       = NormalWeaponAbilityBackingName;
            itemToPopulate.PanelButton.IsVisible            = false;
            itemToPopulate.AbilityName.IsVisible            = false;
            itemToPopulate.AbilityNameWithNewRosette.IsVisible   = false;
            itemToPopulate.AbilityType.IsVisible            = false;
            itemToPopulate.AbilityIcon.IsVisible            = false;
            itemToPopulate.NewItemRosette.IsVisible         = false;
            itemToPopulate.ToolTipData.AbilityData          = null;

            return;
        }
        
        // The basic parts are made visible first, because a blank-row pass may have hidden them;
        // the name labels are then settled by the new-ability test below.
        itemToPopulate.PanelButton.IsVisible        = true;
        itemToPopulate.AbilityName.IsVisible        = true;
        itemToPopulate.AbilityType.IsVisible        = true;
        itemToPopulate.AbilityIcon.IsVisible        = true;

        AbilityDefinition abilityData = abilityList[ itemToPopulate.ItemIndex ];

        // A new ability shows the name variant that leaves room for the badge, and the plain name
        // label is hidden.
        if ( PlayerCampaignData.Instance.NewEquipmentAbilities.Contains( abilityData ) )
        {
            itemToPopulate.AbilityName.IsVisible        = false;
            itemToPopulate.AbilityNameWithNewRosette.IsVisible = true;
            itemToPopulate.NewItemRosette.IsVisible = true;
        }
        else
        {
            itemToPopulate.AbilityName.IsVisible        = true;
            itemToPopulate.AbilityNameWithNewRosette.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
        }
        


        itemToPopulate.ToolTipData.AbilityData      = abilityData;
        // The ability counts as equipped if any of the four local slots holds it, not only the
        // open tab's slots.
        bool isEquipped = abilityData == WeaponAbilityAEquipped || 
            abilityData == WeaponAbilityBEquipped || 
            abilityData == ShieldAbilityEquipped || 
            abilityData == EvasionAbilityEquipped;
        // An equipped ability named X reads "X (Equipped)" using the localised text; otherwise the
        // text is "X " with a trailing space, because the format keeps its separator.
        itemToPopulate.AbilityName.Text             = string.Format("{0} {1}", abilityData.AbilityName, isEquipped ? "(" + EquippedLocText.GetLocalisedString() + ")" : string.Empty);
        // Both name labels get the same text, so switching between them on the new flag never
        // changes what is read.
        itemToPopulate.AbilityNameWithNewRosette.Text = itemToPopulate.AbilityName.Text;

        // The caption follows the ability's own restriction. A restriction with no case here
        // leaves the label's previous text in place.
        switch ( abilityData.PassiveAbilitySubsystemRestriction )
        {
            case AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction:
                itemToPopulate.AbilityType.Text         = GeneralPassiveAbilityTypeLocText.GetLocalisedString();
                break;
            case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems:
                itemToPopulate.AbilityType.Text         = WeaponPassiveAbilityTypeLocText.GetLocalisedString();
                break;
            case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems:
                itemToPopulate.AbilityType.Text         = ShieldPassiveAbilityTypeLocText.GetLocalisedString();
                break;
            case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems:
                itemToPopulate.AbilityType.Text         = DrivePassiveAbilityTypeLocText.GetLocalisedString();
                break;
        }


        // The equipped backing uses the same four-slot test as the name suffix.
        itemToPopulate.MainPanel.BackgroundSprite         = isEquipped ? EquippedWeaponAbilityBackingName : NormalWeaponAbilityBackingName;
        itemToPopulate.AbilityIcon.Texture          = abilityData.AbilityIcon;
    }

    //--------------------------------------------------------------------------------------------------
    public void OnWeaponAbilityTabButton()
    {
        // Button handler for the weapon tab; SetOpenAbilityTab handles the highlight and the
        // scroll reset.
        SetOpenAbilityTab(AbilityTabID.WeaponAbilites);
    }

    //--------------------------------------------------------------------------------------------------
    public void OnShieldAbilityTabButton()
    {
        // Button handler for the shield tab; it works the same way as the weapon tab handler.
        SetOpenAbilityTab(AbilityTabID.ShieldAbilites);
    }

    //--------------------------------------------------------------------------------------------------
    public void OnEvasionAbilityButton()
    {
        // Button handler for the evasion tab; it works the same way as the other two tab handlers.
        SetOpenAbilityTab(AbilityTabID.EvasionAbilites);
    }


}
