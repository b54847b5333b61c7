/*
 * Runs a drag-and-drop screen for equipping up to three general passive abilities into slots A, B
 * and C, which map to entries 1 to 3 of the mech's equipped general passive list. When the dialog
 * opens, it collects and name-sorts the eligible owned abilities and shows them in a scroll list
 * built from only three recycled row panels, whose ItemIndex values shift as the list scrolls.
 * Dragging a row reparents its button and icon onto a shared drag panel, and UpdateDialog makes
 * them follow the cursor and then glide back afterwards. Dropping a row on a slot swaps abilities
 * between slots. Closing the dialog writes the slots back and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogUI_PassiveSkillSelectDialog : DialogUIBase
{
    /// <summary>
    /// Only this many row panels are ever created; scrolling reuses them by changing each row's
    /// ItemIndex rather than spawning one panel per ability.
    /// </summary>
    private const int NumItemRowsToSpawn = 3;
    /// <summary>
    /// Sprite names assigned to a row's MainPanel.BackgroundSprite: the equipped name when the
    /// row's ability sits in any slot, otherwise the normal name, which is also used for empty
    /// rows.
    /// </summary>
    public string NormalAbilityBackingName;
    public string EquippedAbilityBackingName;
    /// <summary>
    /// Texture shown in a slot whose equipped ability is null.
    /// </summary>
    public Texture2D UnequippedAbilityIcon;
    /// <summary>
    /// The recycled rows, filled in InitDialogSpecific and never resized afterwards.
    /// </summary>
    private List<ItemElements> ScrollListItems;
    /// <summary>
    /// Found by global object name; carried buttons and icons are reparented here so they can move
    /// freely over the whole dialog.
    /// </summary>
    private dfPanel DragAttachPanel;
    /// <summary>
    /// Template row that the recycled rows are cloned from, then hidden; its Height is also used as
    /// the row pitch for layout and scroll size.
    /// </summary>
    private dfControl ItemPanel;
    private dfScrollPanel ScrollPanel;
    private dfTextureSprite AbilityAEquipSlot;
    private dfTextureSprite AbilityBEquipSlot;
    private dfTextureSprite AbilityCEquipSlot;
    private PassiveAbilityToolTipData AbilityATooltipData;
    private PassiveAbilityToolTipData AbilityBTooltipData;
    private PassiveAbilityToolTipData AbilityCTooltipData;
    private dfSprite AbilityASlotHighlightedOverlaySprite;
    private dfSprite AbilityASlotHighlightedNormalSprite;
    private dfSprite AbilityBSlotHighlightedOverlaySprite;
    private dfSprite AbilityBSlotHighlightedNormalSprite;
    private dfSprite AbilityCSlotHighlightedOverlaySprite;
    private dfSprite AbilityCSlotHighlightedNormalSprite;
    private UIParticleSystem AbilityASlotParticleHighlight;
    private UIParticleSystem AbilityBSlotParticleHighlight;
    private UIParticleSystem AbilityCSlotParticleHighlight;
    /// <summary>
    /// Last scroll position already applied to the rows. The y value advances only in whole
    /// ScrollWheelAmount steps, so any leftover movement carries over to the next scroll event.
    /// </summary>
    private Vector2 prevScrollValue = Vector2.zero;

    private DraggedItemData ItemCurrentlyBeenDragged;
    /// <summary>
    /// Abilities listed in the scroll area, sorted by name; a row's ItemIndex indexes into this
    /// list.
    /// </summary>
    private List<AbilityDefinition> AbilitiesEquipable;
    /// <summary>
    /// Working copies of equipped slots 1 to 3; they are written back only when the dialog closes
    /// with saveChanges set.
    /// </summary>
    private AbilityDefinition AbilityAEquipped;
    private AbilityDefinition AbilityBEquipped;
    private AbilityDefinition AbilityCEquipped;
    private dfTextureSprite CommanderPortrait;

    private L11nId EquippedLocText;
    private L11nId GeneralPassiveAbilityTypeLocText;
    private L11nId WeaponPassiveAbilityTypeLocText;
    private L11nId ShieldPassiveAbilityTypeLocText;
    private L11nId DrivePassiveAbilityTypeLocText;

    protected override void InitDialogSpecific()
    {
        // The drag panel is looked up by global name, so exactly this name must exist somewhere in
        // the loaded scene.
        DragAttachPanel = GameObject.Find("DragAttachPanel").GetComponent<dfPanel>();

        EquippedLocText = new L11nId("HangerEquippedText");
        GeneralPassiveAbilityTypeLocText = new L11nId("HangerGeneralPassiveAbilityTypeText");
        WeaponPassiveAbilityTypeLocText = new L11nId("HangerWeaponPassiveAbilityTypeText");
        ShieldPassiveAbilityTypeLocText = new L11nId("HangerShieldPassiveAbilityTypeText");
        DrivePassiveAbilityTypeLocText = new L11nId("HangerDrivePassiveAbilityTypeText");

        // Rows, slots and overlays are found by child name, and the slot overlays and VFX are
        // searched under each slot icon's parent, so every slot needs its own copies of these
        // children.
        ItemPanel = GameUtils.FindChildOfTransformRecursive(this.transform, "AbilityItem").GetComponent<dfControl>();
        ScrollPanel = GameUtils.FindChildOfTransformRecursive(this.transform, "ItemSelectionPanel").GetComponent<dfScrollPanel>();
        AbilityAEquipSlot = GameUtils.FindChildOfTransformRecursive(this.transform, "Booster01Icon").GetComponent<dfTextureSprite>();
        AbilityBEquipSlot = GameUtils.FindChildOfTransformRecursive(this.transform, "Booster02Icon").GetComponent<dfTextureSprite>();
        AbilityCEquipSlot = GameUtils.FindChildOfTransformRecursive(this.transform, "Booster03Icon").GetComponent<dfTextureSprite>();
        AbilityAEquipSlot.DragDrop += OnDropAbilityOnSlot;
        AbilityBEquipSlot.DragDrop += OnDropAbilityOnSlot;
        AbilityCEquipSlot.DragDrop += OnDropAbilityOnSlot;
        AbilityATooltipData = AbilityAEquipSlot.GetComponent<PassiveAbilityToolTipData>();
        AbilityBTooltipData = AbilityBEquipSlot.GetComponent<PassiveAbilityToolTipData>();
        AbilityCTooltipData = AbilityCEquipSlot.GetComponent<PassiveAbilityToolTipData>();
        AbilityASlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(AbilityAEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
        AbilityASlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(AbilityAEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
        AbilityBSlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(AbilityBEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
        AbilityBSlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(AbilityBEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
        AbilityCSlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(AbilityCEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
        AbilityCSlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(AbilityCEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
        AbilityASlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(AbilityAEquipSlot.transform.parent, "DraggingIconPassiveSlotVFX").GetComponent<UIParticleSystem>();
        AbilityBSlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(AbilityBEquipSlot.transform.parent, "DraggingIconPassiveSlotVFX").GetComponent<UIParticleSystem>();
        AbilityCSlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(AbilityCEquipSlot.transform.parent, "DraggingIconPassiveSlotVFX").GetComponent<UIParticleSystem>();
        // Slot particles start invisible; UpdateDialog fades them in only while a row is being
        // dragged.
        AbilityASlotParticleHighlight.ParticleOpacity = 0.0f;
        AbilityBSlotParticleHighlight.ParticleOpacity = 0.0f;
        AbilityCSlotParticleHighlight.ParticleOpacity = 0.0f;
        CommanderPortrait = GameUtils.FindChildOfTransformRecursive(this.transform, "CommanderPortrait").GetComponent<dfTextureSprite>();
        AbilityASlotHighlightedOverlaySprite.IsVisible = false;
        AbilityBSlotHighlightedOverlaySprite.IsVisible = false;
        AbilityCSlotHighlightedOverlaySprite.IsVisible = false;
        AbilityASlotHighlightedNormalSprite.IsVisible = true;
        AbilityBSlotHighlightedNormalSprite.IsVisible = true;
        AbilityCSlotHighlightedNormalSprite.IsVisible = true;

        ScrollPanel.ScrollPositionChanged += ScrollPanel_ScrollPositionChanged;

        AbilitiesEquipable = new List<AbilityDefinition>();
        ScrollListItems = new List<ItemElements>();
        // Each clone is stacked directly under the previous one at a y offset of Height times its
        // index. For example, with a 60-unit row the three clones sit at 0, 60 and 120.
        for (int a = 0; a < NumItemRowsToSpawn; a++)
        {
            GameObject loadedItemObj = (GameObject)GameObject.Instantiate(ItemPanel.gameObject);
            loadedItemObj.name = string.Format("{0}({1})", ItemPanel.name, a);
            loadedItemObj.transform.parent = ItemPanel.transform.parent;
            dfPanel loadedItemPanel = loadedItemObj.GetComponent<dfPanel>();
            ItemPanel.Parent.AddControl(loadedItemPanel);
            float xPos = 0.0f;
            float yPos = (loadedItemPanel.Height * a);
            loadedItemPanel.RelativePosition = new Vector3(xPos, yPos, loadedItemPanel.Position.z);

            ItemElements newItemEl = new ItemElements();
            newItemEl.MainPanel = loadedItemPanel;
            newItemEl.PanelButton = GameUtils.FindChildOfTransformRecursive(loadedItemPanel.transform, "Button").GetComponent<dfButton>();
            newItemEl.AbilityName = GameUtils.FindChildOfTransformRecursive(loadedItemPanel.transform, "NameText").GetComponent<dfLabel>();
            newItemEl.AbilityNameWithNewRosette = GameUtils.FindChildOfTransformRecursive(loadedItemPanel.transform, "NameTextWithNewRosette").GetComponent<dfLabel>();
            newItemEl.AbilityType = GameUtils.FindChildOfTransformRecursive(loadedItemPanel.transform, "AbilityType").GetComponent<dfLabel>();
            newItemEl.AbilityIcon = GameUtils.FindChildOfTransformRecursive(loadedItemPanel.transform, "AbilityIcon").GetComponent<dfTextureSprite>();
            newItemEl.ToolTipData = GameUtils.FindChildOfTransformRecursive(loadedItemPanel.transform, "Button").GetComponent<PassiveAbilityToolTipData>();
            newItemEl.NewItemRosette = GameUtils.FindChildOfTransformRecursive(loadedItemPanel.transform, "NewPassiveAbilityRosette").GetComponent<dfSprite>();
            newItemEl.ItemIndex = a;
            // The button and icon positions inside the row are recorded so that UpdateDialog can
            // slide them back after a drag and put them in place once they return to the row.
            newItemEl.ButtonOriginalPos = newItemEl.PanelButton.RelativePosition;
            newItemEl.SpriteOriginalPos = newItemEl.AbilityIcon.RelativePosition;
            newItemEl.ButtonAndSpriteParent = newItemEl.PanelButton.Parent;
            newItemEl.ButtonOriginalPosOnDialogControl = Vector2.zero;
            newItemEl.SpriteOriginalPosOnDialogControl = Vector2.zero;
            // Drag events are hooked on both the button and the whole row panel, so a drag can
            // start from either; ItemButtonDragStart resolves the row either way.
            newItemEl.PanelButton.MouseMove += ItemButtonMouseMove;
            newItemEl.PanelButton.MouseDown += ItemButtonMouseDown;
            newItemEl.PanelButton.DragStart += ItemButtonDragStart;
            newItemEl.PanelButton.DragEnd += ItemButtonDragEnd;
            newItemEl.MainPanel.DragStart += ItemButtonDragStart;
            newItemEl.MainPanel.DragEnd += ItemButtonDragEnd;
            newItemEl.MainPanel.MouseWheel += ItemButtonMouseWheel;

            ScrollListItems.Add(newItemEl);
        }

        //Turn the item panel off, were only using it for prefab purposes
        ItemPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Drop handler, subscribed only to the three slot icons, so exactly one branch applies. If the
    /// dragged ability already sits in another slot, that slot takes the target slot's previous
    /// ability. For example, with A=X and B=Y, dropping Y on A leaves A=Y and B=X. Dropping an
    /// ability on the slot that already holds it changes nothing.
    /// </summary>
    void OnDropAbilityOnSlot(dfControl control, dfDragEventArgs dragEvent)
    {
        // The data is the ItemElements row that ItemButtonDragStart placed in the drag event.
        ItemElements swappedItem = (ItemElements)dragEvent.Data;
        bool wasItemEquippable = false;
        if (control == AbilityAEquipSlot)
        {
            //Swap the item on the slot for the old item on the list if needs be
            if (AbilityBEquipped == AbilitiesEquipable[swappedItem.ItemIndex])
            {
                AbilityBEquipped = AbilityAEquipped;
            }
            else if (AbilityCEquipped == AbilitiesEquipable[swappedItem.ItemIndex])
            {
                AbilityCEquipped = AbilityAEquipped;
            }

            AbilityAEquipped = AbilitiesEquipable[swappedItem.ItemIndex];
            SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
            wasItemEquippable = true;
        }
        else if (control == AbilityBEquipSlot)
        {
            //Swap the item on the slot for the old item on the list if needs be
            if (AbilityAEquipped == AbilitiesEquipable[swappedItem.ItemIndex])
            {
                AbilityAEquipped = AbilityBEquipped;
            }
            else if (AbilityCEquipped == AbilitiesEquipable[swappedItem.ItemIndex])
            {
                AbilityCEquipped = AbilityBEquipped;
            }

            AbilityBEquipped = AbilitiesEquipable[swappedItem.ItemIndex];
            SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
            wasItemEquippable = true;
        }
        else if (control == AbilityCEquipSlot)
        {
            //Swap the item on the slot for the old item on the list if needs be
            if (AbilityAEquipped == AbilitiesEquipable[swappedItem.ItemIndex])
            {
                AbilityAEquipped = AbilityCEquipped;
            }
            else if (AbilityBEquipped == AbilitiesEquipable[swappedItem.ItemIndex])
            {
                AbilityBEquipped = AbilityCEquipped;
            }

            AbilityCEquipped = AbilitiesEquipable[swappedItem.ItemIndex];
            SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
            wasItemEquippable = true;
        }

        if (wasItemEquippable)
        {
            // Setting the carried controls exactly to their drag-panel start positions puts them
            // within the distance check in UpdateDialog, so on the next update they are reparented
            // straight back into their row.
            swappedItem.PanelButton.RelativePosition = swappedItem.ButtonOriginalPosOnDialogControl;
            swappedItem.AbilityIcon.RelativePosition = swappedItem.SpriteOriginalPosOnDialogControl;
        }

        // Marks the drag as cancelled and consumes the event whether or not a slot accepted it;
        // the equip change has already been applied to the fields above.
        dragEvent.State = dfDragDropState.CancelledNoTarget;
        dragEvent.Use();

        // Rebuilding the rows refreshes the equipped labels and backgrounds to match the new slot
        // contents.
        RebuildScrollAreaContents();
    }

    /// <summary>
    /// Finds the row whose button or panel started the drag. Rows with a hidden button are skipped;
    /// SetUpAbilityItem hides the button whenever ItemIndex is out of range, so a matched row
    /// always has a valid index into AbilitiesEquipable.
    /// </summary>
    void ItemButtonDragStart(dfControl control, dfDragEventArgs dragEvent)
    {
        ItemElements clickedItem = null;
        for (int a = 0; a < ScrollListItems.Count; a++)
        {
            if (ScrollListItems[a].PanelButton == control || ScrollListItems[a].MainPanel == control)
            {
                if (ScrollListItems[a].PanelButton.IsVisible)
                {
                    clickedItem = ScrollListItems[a];
                    break;
                }
            }
        }

        if (clickedItem == null)
        {
            return;
        }

		// Picking up an ability clears its "new" marker; the rebuild at the end of this method
		// then shows the plain name label instead of the rosette version.
		PlayerCampaignData.Instance.NewPassiveAbilities.Remove(AbilitiesEquipable[clickedItem.ItemIndex]);

        AbilityASlotHighlightedOverlaySprite.IsVisible = true;
        AbilityBSlotHighlightedOverlaySprite.IsVisible = true;
        AbilityCSlotHighlightedOverlaySprite.IsVisible = true;
        AbilityASlotHighlightedNormalSprite.IsVisible = false;
        AbilityBSlotHighlightedNormalSprite.IsVisible = false;
        AbilityCSlotHighlightedNormalSprite.IsVisible = false;
        // The row itself travels as the drag payload and is read back in OnDropAbilityOnSlot.
        dragEvent.Data = clickedItem;
        dragEvent.State = dfDragDropState.Dragging;
        dragEvent.Use();

        ItemCurrentlyBeenDragged = new DraggedItemData();
        ItemCurrentlyBeenDragged.ButtonBeenDragged = clickedItem.PanelButton;
        ItemCurrentlyBeenDragged.SpriteBeenDragged = clickedItem.AbilityIcon;
        // Button and icon leave the row and go onto the drag panel. Their relative positions read
        // just after this are kept as the spot they return to once the drag ends.
        DragAttachPanel.AddControl(ItemCurrentlyBeenDragged.SpriteBeenDragged);
        DragAttachPanel.AddControl(ItemCurrentlyBeenDragged.ButtonBeenDragged);
        clickedItem.ButtonOriginalPosOnDialogControl = ItemCurrentlyBeenDragged.ButtonBeenDragged.RelativePosition;
        clickedItem.SpriteOriginalPosOnDialogControl = ItemCurrentlyBeenDragged.SpriteBeenDragged.RelativePosition;
        // The carried controls are made non-interactive while they follow the cursor, and they are
        // made interactive again in ItemButtonDragEnd.
        ItemCurrentlyBeenDragged.SpriteBeenDragged.IsInteractive = false;
        ItemCurrentlyBeenDragged.ButtonBeenDragged.IsInteractive = false;
        ItemCurrentlyBeenDragged.SpriteBeenDragged.BringToFront();
        ItemCurrentlyBeenDragged.ButtonBeenDragged.BringToFront();

        SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIPickUpItemToEquip);
        // All tooltips are switched off for the duration of the drag and restored in
        // ItemButtonDragEnd.
        AbilityATooltipData.ActivateToolTipOnHover = false;
        AbilityBTooltipData.ActivateToolTipOnHover = false;
        AbilityCTooltipData.ActivateToolTipOnHover = false;
        for (int a = 0; a < ScrollListItems.Count; a++)
        {
            ScrollListItems[a].ToolTipData.ActivateToolTipOnHover = false;
        }

		RebuildScrollAreaContents();
    }

    /// <summary>
    /// Restores the overlays, interactivity and tooltips that the drag start changed. It does not
    /// reparent the carried controls; UpdateDialog slides them back and returns them to their row.
    /// </summary>
    void ItemButtonDragEnd(dfControl control, dfDragEventArgs dragEvent)
    {
        AbilityASlotHighlightedOverlaySprite.IsVisible = false;
        AbilityBSlotHighlightedOverlaySprite.IsVisible = false;
        AbilityCSlotHighlightedOverlaySprite.IsVisible = false;
        AbilityASlotHighlightedNormalSprite.IsVisible = true;
        AbilityBSlotHighlightedNormalSprite.IsVisible = true;
        AbilityCSlotHighlightedNormalSprite.IsVisible = true;
        ItemCurrentlyBeenDragged.SpriteBeenDragged.IsInteractive = true;
        ItemCurrentlyBeenDragged.ButtonBeenDragged.IsInteractive = true;
        ItemCurrentlyBeenDragged = null;
        AbilityATooltipData.ActivateToolTipOnHover = true;
        AbilityBTooltipData.ActivateToolTipOnHover = true;
        AbilityCTooltipData.ActivateToolTipOnHover = true;
        for (int a = 0; a < ScrollListItems.Count; a++)
        {
            ScrollListItems[a].ToolTipData.ActivateToolTipOnHover = true;
        }
        dragEvent.Use();
    }

    /// <summary>
    /// Consumes mouse-wheel input while any row's button is still on the drag panel, so the list
    /// cannot scroll while an item is carried or still gliding back.
    /// </summary>
    void ItemButtonMouseWheel(dfControl control, dfMouseEventArgs mouseEvent)
    {
        for (int a = 0; a < ScrollListItems.Count; a++)
        {
            if (ScrollListItems[a].PanelButton.Parent == DragAttachPanel)
            {
                mouseEvent.Use();
                break;
            }
        }
    }

    /// <summary>
    /// Mouse down and move on a row button are consumed so they are handled there rather than by
    /// the controls behind it.
    /// </summary>
    void ItemButtonMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        mouseEvent.Use();
    }

    void ItemButtonMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
    {
        mouseEvent.Use();
    }

    void ScrollPanel_ScrollPositionChanged(dfControl control, Vector2 value)
    {
        // Only the difference since the last applied position is passed on. The x value is taken
        // directly, while y is updated step by step inside OnScrollAreaMove.
        OnScrollAreaMove(value - prevScrollValue);
        prevScrollValue.x = value.x;
    }

    /// <summary>
    /// Runs every frame. It refreshes the slot icons and tooltips, fades the slot particles, and
    /// moves each row's button and icon toward its target position.
    /// </summary>
    protected override void UpdateDialog()
    {
        // A null slot shows UnequippedAbilityIcon and has its tooltip data cleared.
        if (AbilityAEquipped)
        {
            AbilityAEquipSlot.Texture = AbilityAEquipped.AbilityIcon;
            AbilityATooltipData.AbilityData = AbilityAEquipped;
        }
        else
        {
            AbilityAEquipSlot.Texture = UnequippedAbilityIcon;
            AbilityATooltipData.AbilityData = null;
        }

        if (AbilityBEquipped)
        {
            AbilityBEquipSlot.Texture = AbilityBEquipped.AbilityIcon;
            AbilityBTooltipData.AbilityData = AbilityBEquipped;
        }
        else
        {
            AbilityBEquipSlot.Texture = UnequippedAbilityIcon;
            AbilityBTooltipData.AbilityData = null;
        }

        if (AbilityCEquipped)
        {
            AbilityCEquipSlot.Texture = AbilityCEquipped.AbilityIcon;
            AbilityCTooltipData.AbilityData = AbilityCEquipped;
        }
        else
        {
            AbilityCEquipSlot.Texture = UnequippedAbilityIcon;
            AbilityCTooltipData.AbilityData = null;
        }

        // Opacity changes by 8 per second of clamped delta time and is clamped to the range 0 to
        // 1, so a full fade takes about 0.125 s. B and C are set from A's current opacity.
        if (ItemCurrentlyBeenDragged != null)
        {
            AbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity + (GlobalSystemsUpdater.ClampedDeltaTime * 8.0f));
            AbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity + (GlobalSystemsUpdater.ClampedDeltaTime * 8.0f));
            AbilityCSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity + (GlobalSystemsUpdater.ClampedDeltaTime * 8.0f));
        }
        else
        {
            AbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity - (GlobalSystemsUpdater.ClampedDeltaTime * 8.0f));
            AbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity - (GlobalSystemsUpdater.ClampedDeltaTime * 8.0f));
            AbilityCSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity - (GlobalSystemsUpdater.ClampedDeltaTime * 8.0f));
        }

        Vector2 buttonPosDest;
        Vector2 iconPosDest;
        for (int a = 0; a < ScrollListItems.Count; a++)
        {
            // The dragged row is centred on the cursor: the mouse position converted to GUI
            // coordinates, minus half the control's size scaled by its lossy scale.
            if (ItemCurrentlyBeenDragged != null && ScrollListItems[a].PanelButton == ItemCurrentlyBeenDragged.ButtonBeenDragged)
            {
                buttonPosDest = (ScrollListItems[a].PanelButton.GetManager().ScreenToGui(Input.mousePosition) - new Vector2((ScrollListItems[a].PanelButton.Width * 0.5f) * ScrollListItems[a].PanelButton.transform.lossyScale.x, (ScrollListItems[a].PanelButton.Height * 0.5f) * ScrollListItems[a].PanelButton.transform.lossyScale.y));
                iconPosDest = (ScrollListItems[a].AbilityIcon.GetManager().ScreenToGui(Input.mousePosition) - new Vector2((ScrollListItems[a].AbilityIcon.Width * 0.5f) * ScrollListItems[a].AbilityIcon.transform.lossyScale.x, (ScrollListItems[a].AbilityIcon.Height * 0.5f) * ScrollListItems[a].AbilityIcon.transform.lossyScale.y));
            }
            else
            {
                buttonPosDest = ScrollListItems[a].ButtonOriginalPos;
                iconPosDest = ScrollListItems[a].SpriteOriginalPos;
                // A row whose controls are still on the drag panel glides toward its drag-panel
                // start position. Once within a squared distance of 50 (about 7.1 units), the
                // controls are reparented into the row and snapped to their original row
                // positions.
                if (ScrollListItems[a].PanelButton.Parent == DragAttachPanel)
                {
                    Vector2 distAwayFromOriginalPosOnDialogControl = ScrollListItems[a].ButtonOriginalPosOnDialogControl - new Vector2(ScrollListItems[a].PanelButton.RelativePosition.x, ScrollListItems[a].PanelButton.RelativePosition.y);
                    if (distAwayFromOriginalPosOnDialogControl.sqrMagnitude < 50.0f)
                    {
                        ScrollListItems[a].ButtonAndSpriteParent.AddControl(ScrollListItems[a].PanelButton);
                        ScrollListItems[a].ButtonAndSpriteParent.AddControl(ScrollListItems[a].AbilityIcon);
                        ScrollListItems[a].PanelButton.RelativePosition = ScrollListItems[a].ButtonOriginalPos;
                        ScrollListItems[a].AbilityIcon.RelativePosition = ScrollListItems[a].SpriteOriginalPos;
                    }
                    else
                    {
                        buttonPosDest = ScrollListItems[a].ButtonOriginalPosOnDialogControl;
                        iconPosDest = ScrollListItems[a].SpriteOriginalPosOnDialogControl;
                    }
                }
            }

            // Each frame closes a fraction of 15 times delta time of the remaining gap. At 60 fps
            // that is about 0.25, so roughly a quarter of the distance is covered per frame.
            ScrollListItems[a].PanelButton.RelativePosition = Vector2.Lerp(ScrollListItems[a].PanelButton.RelativePosition, buttonPosDest, 15.0f * GlobalSystemsUpdater.ClampedDeltaTime);
            ScrollListItems[a].AbilityIcon.RelativePosition = Vector2.Lerp(ScrollListItems[a].AbilityIcon.RelativePosition, iconPosDest, 15.0f * GlobalSystemsUpdater.ClampedDeltaTime);
        }
    }

    /// <summary>
    /// Rebuilds the list each time the dialog opens. It keeps only owned passive abilities with no
    /// subsystem restriction, and leaves out the one in equipped entry 0, since that entry has no
    /// slot on this screen.
    /// </summary>
    protected override void OnBeforeShowDialog()
    {
        //Collect all the available items
        AbilitiesEquipable.Clear();
		for (int a = 0; a < PlayerCampaignData.Instance.CurrentlyOwnedAbilities.Count; a++)
        {
			if (PlayerCampaignData.Instance.CurrentlyOwnedAbilities[a].AbilityType == AbilityDefinition.AbilityTypes.Passive &&
                PlayerCampaignData.Instance.CurrentlyOwnedAbilities[a].PassiveAbilitySubsystemRestriction == AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction && 
                PlayerCampaignData.Instance.CurrentlyOwnedAbilities[a] != PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[0])
            {
				AbilitiesEquipable.Add(PlayerCampaignData.Instance.CurrentlyOwnedAbilities[a]);
            }
        }
        
        //Sort the abilities via their name
        AbilitiesEquipable.Sort(delegate(AbilityDefinition x, AbilityDefinition y)
        {
            return string.Compare(x.AbilityName, y.AbilityName);
        });

		// Entries 1 to 3 of the equipped list become slots A to C.
		AbilityAEquipped = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[1];
		AbilityBEquipped = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[2];
		AbilityCEquipped = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[3];
        // The scroll position, row placement and indices are reset after AbilitiesEquipable has
        // been rebuilt, because the reset repopulates the rows from it.
        ResetScrollPanel();

        SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuIn);
		CommanderPortrait.Texture = PlayerCampaignData.Instance.PlayerCommander.CommanderSmallCharSelectPortrait;
    }

    /// <summary>
    /// Slots are written back only when saveChanges is set. The new-ability markers are cleared on
    /// every close, and the campaign is saved if either of these changed anything.
    /// </summary>
    protected override void OnBeforeHideDialog(bool saveChanges)
    {
        bool writeChanges = false;
        if (saveChanges)
        {
			PlayerCampaignData.Instance.PlayerMechData.SetNewGeneralPassiveAbility(AbilityAEquipped, 1);
			PlayerCampaignData.Instance.PlayerMechData.SetNewGeneralPassiveAbility(AbilityBEquipped, 2);
			PlayerCampaignData.Instance.PlayerMechData.SetNewGeneralPassiveAbility(AbilityCEquipped, 3);
            writeChanges = true;
        }

		if (PlayerCampaignData.Instance.NewPassiveAbilities.Count > 0)
        {
            writeChanges = true;
			PlayerCampaignData.Instance.NewPassiveAbilities.Clear();
        }

        if (writeChanges)
        {
            SaveSystem.Instance.SaveCampaignData();
        }

        
        SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuOut);
    }

    /// <summary>
    /// Returns the view to the top: the scroll position and prevScrollValue go to zero, and the
    /// rows go back to a stacked layout with indices 0, 1 and 2.
    /// </summary>
    void ResetScrollPanel()
    {
        ScrollPanel.ScrollPosition = Vector2.zero;
        prevScrollValue = Vector2.zero;
        for (int a = 0; a < ScrollListItems.Count; a++)
        {
            ScrollListItems[a].MainPanel.RelativePosition = new Vector3(ScrollListItems[a].MainPanel.RelativePosition.x, ItemPanel.Height * a, ScrollListItems[a].MainPanel.RelativePosition.z);
            ScrollListItems[a].ItemIndex = a;
        }

        RebuildScrollAreaContents();
        SetScrollAreaSize();
    }

    void RebuildScrollAreaContents()
    {
        for (int a = 0; a < ScrollListItems.Count; a++)
        {
            SetUpAbilityItem(ScrollListItems[a]);
        }
        SetScrollAreaSize();
    }

    /// <summary>
    /// The scrollable height is the ability count times the row height, but never less than the
    /// panel's own height. For example, 10 abilities at 60 units give 600, while 2 abilities give
    /// 120, so the panel height is used and nothing scrolls.
    /// </summary>
    void SetScrollAreaSize()
    {
        int numRows = AbilitiesEquipable.Count;
        float scrollableHeight = Mathf.Max((float)(numRows * ItemPanel.Height), ScrollPanel.Size.y);
        ScrollPanel.ScrollAreaOverride = new Vector2(ScrollPanel.ScrollAreaOverride.x, scrollableHeight);
    }

    /// <summary>
    /// Applies scroll movement in whole ScrollWheelAmount steps. Each step moves every row by that
    /// amount in the scroll direction and shifts its ItemIndex by one, so the same rows show the
    /// next or previous abilities. For example, with a step of 40 and a change of 100, two steps
    /// run, prevScrollValue.y moves by 80, and the remaining 20 carries over to the next event.
    /// </summary>
    void OnScrollAreaMove(Vector2 posChange)
    {
        if (posChange.y == 0.0f)
        {
            return;
        }
        // A negative change means scrolling toward the top, which lowers every row's index by one
        // per step.
        bool scrolledUpOneRow = posChange.y < 0.0f;
        float numScrollAmountsMoved = Mathf.Abs(posChange.y);
        while (numScrollAmountsMoved >= ScrollPanel.ScrollWheelAmount)
        {
            for (int a = 0; a < ScrollListItems.Count; a++)
            {
                ScrollListItems[a].MainPanel.RelativePosition = new Vector3(ScrollListItems[a].MainPanel.RelativePosition.x, ScrollListItems[a].MainPanel.RelativePosition.y + (ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y)), ScrollListItems[a].MainPanel.RelativePosition.z);
                ScrollListItems[a].ItemIndex += scrolledUpOneRow ? -1 : 1;
            }
            numScrollAmountsMoved -= ScrollPanel.ScrollWheelAmount;
            prevScrollValue.y += ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y);
        }

        RebuildScrollAreaContents();        
    }

    /// <summary>
    /// Fills one row from AbilitiesEquipable[ItemIndex]. When the index is negative or past the
    /// end, everything except the background is hidden and the tooltip data is cleared; the hidden
    /// button is what ItemButtonDragStart checks before allowing a drag.
    /// </summary>
    void SetUpAbilityItem(ItemElements itemToPopulate)
    {
        if ((itemToPopulate.ItemIndex < 0) || (itemToPopulate.ItemIndex >= AbilitiesEquipable.Count))
        {
            itemToPopulate.MainPanel.BackgroundSprite = NormalAbilityBackingName;
            itemToPopulate.PanelButton.IsVisible = false;
            itemToPopulate.AbilityName.IsVisible = false;
            itemToPopulate.AbilityNameWithNewRosette.IsVisible = false;
            itemToPopulate.AbilityType.IsVisible = false;
            itemToPopulate.AbilityIcon.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
            itemToPopulate.ToolTipData.AbilityData = null;
            return;
        }

        itemToPopulate.PanelButton.IsVisible = true;
        itemToPopulate.AbilityType.IsVisible = true;
        itemToPopulate.AbilityIcon.IsVisible = true;

        AbilityDefinition loadedAbility = AbilitiesEquipable[itemToPopulate.ItemIndex];
		// Abilities still listed as new show the name label with the rosette, and the plain name
		// label is hidden.
		if (PlayerCampaignData.Instance.NewPassiveAbilities.Contains(loadedAbility))
        {
            itemToPopulate.AbilityName.IsVisible = false;
            itemToPopulate.AbilityNameWithNewRosette.IsVisible = true;
            itemToPopulate.NewItemRosette.IsVisible = true;
        }
        else
        {
            itemToPopulate.AbilityName.IsVisible = true;
            itemToPopulate.AbilityNameWithNewRosette.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
        }

        itemToPopulate.ToolTipData.AbilityData = loadedAbility;

        bool isEquipped = loadedAbility == AbilityAEquipped || loadedAbility == AbilityBEquipped || loadedAbility == AbilityCEquipped;
        // Equipped abilities get the localised equipped text in brackets after the name; otherwise
        // a trailing space follows the name. Both name labels get the same text.
        itemToPopulate.AbilityName.Text = string.Format("{0} {1}", loadedAbility.AbilityName, isEquipped ? "(" + EquippedLocText.GetLocalisedString() + ")" : string.Empty);
        itemToPopulate.AbilityNameWithNewRosette.Text = itemToPopulate.AbilityName.Text;
        // A restriction value not covered by these cases leaves the type label with whatever text
        // it had before.
        switch (loadedAbility.PassiveAbilitySubsystemRestriction)
        {
            case AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction: itemToPopulate.AbilityType.Text = GeneralPassiveAbilityTypeLocText.GetLocalisedString(); break;
            case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems: itemToPopulate.AbilityType.Text = WeaponPassiveAbilityTypeLocText.GetLocalisedString(); break;
            case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems: itemToPopulate.AbilityType.Text = ShieldPassiveAbilityTypeLocText.GetLocalisedString(); break;
            case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems: itemToPopulate.AbilityType.Text = DrivePassiveAbilityTypeLocText.GetLocalisedString(); break;
        }
        itemToPopulate.MainPanel.BackgroundSprite = isEquipped ? EquippedAbilityBackingName : NormalAbilityBackingName;
        itemToPopulate.AbilityIcon.Texture = loadedAbility.AbilityIcon;
    }

    /// <summary>
    /// Controls and state for one recycled row. ItemIndex may be outside the range of
    /// AbilitiesEquipable. The OriginalPos fields are positions inside the row, while the
    /// OnDialogControl fields are start positions on the drag panel, recorded when a drag begins.
    /// </summary>
    class ItemElements
    {
        public dfPanel MainPanel;
        public dfButton PanelButton;
        public dfLabel AbilityName;
        public dfLabel AbilityNameWithNewRosette;
        public dfLabel AbilityType;
        public dfTextureSprite AbilityIcon;
        public PassiveAbilityToolTipData ToolTipData;
        public dfSprite NewItemRosette;
        public int ItemIndex;
        public Vector2 ButtonOriginalPos;
        public Vector2 SpriteOriginalPos;
        public Vector2 ButtonOriginalPosOnDialogControl;
        public Vector2 SpriteOriginalPosOnDialogControl;
        public dfControl ButtonAndSpriteParent;
    }

    /// <summary>
    /// Button and icon of the row being dragged. The instance is non-null only between drag start
    /// and drag end.
    /// </summary>
    class DraggedItemData
    {
        public dfButton ButtonBeenDragged;
        public dfTextureSprite SpriteBeenDragged;
    }
}
