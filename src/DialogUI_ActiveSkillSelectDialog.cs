/*
 * Runs a drag-and-drop screen for equipping up to three active abilities into slots A, B and C,
 * with the owned abilities shown in a scrolling list built from three recycled row panels.
 * InitDialogSpecific clones the template row and wires the events, and OnBeforeShowDialog loads
 * the owned abilities and current slots from PlayerCampaignData. Dragging a row reparents its
 * button and icon to DragAttachPanel; dropping on a slot updates the three equipped fields.
 * UpdateDialog then moves the dragged controls each frame and animates them back afterwards.
 * OnBeforeHideDialog writes the slots back and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogUI_ActiveSkillSelectDialog : DialogUIBase
{
	/// <summary>
	/// Per-row handles for one recycled list row; ItemIndex is the position in AbilitiesEquipable
	/// that the row currently shows, and may fall outside the list, which hides the row's content.
	/// </summary>
	private class ItemElements
	{
		public dfPanel MainPanel;
		public dfButton PanelButton;
		public dfLabel AbilityName;
		public dfLabel AbilityNameWithNewRosette;
		public dfLabel AbilityType;
		public dfTextureSprite AbilityIcon;
		public ActiveAbilityToolTipData ToolTipData;
		public dfSprite NewItemRosette;
		public int ItemIndex;
		/// <summary>
		/// Positions of the button and icon inside their own parent, captured once at creation and
		/// used as the resting targets after the controls are returned to ButtonAndSpriteParent.
		/// </summary>
		public Vector2 ButtonOriginalPos;
		public Vector2 SpriteOriginalPos;
		/// <summary>
		/// Positions relative to DragAttachPanel, recorded right after reparenting in
		/// ItemButtonDragStart; UpdateDialog animates a released item back toward these before
		/// reparenting it.
		/// </summary>
		public Vector2 ButtonOriginalPosOnDialogControl;
		public Vector2 SpriteOriginalPosOnDialogControl;
		public dfControl ButtonAndSpriteParent;
	}

	private class DraggedItemData
	{
		public dfButton ButtonBeenDragged;
		public dfTextureSprite SpriteBeenDragged;
	}

	/// <summary>
	/// Scroll position already applied to the rows; y advances only in whole ScrollWheelAmount
	/// steps, so any leftover distance carries into the next scroll event.
	/// </summary>
	private Vector2 prevScrollValue = Vector2.zero;

	private const int NumItemRowsToSpawn = 3;

	public string NormalAbilityBackingName;

	public string EquippedAbilityBackingName;

	public Texture2D UnequippedAbilityIcon;

	private List<ItemElements> ScrollListItems;

	private dfPanel DragAttachPanel;
	private dfControl ItemPanel;

	private dfScrollPanel ScrollPanel;

	private dfTextureSprite AbilityAEquipSlot;
	private dfTextureSprite AbilityBEquipSlot;
	private dfTextureSprite AbilityCEquipSlot;

	private ActiveAbilityToolTipData AbilityATooltipData;
	private ActiveAbilityToolTipData AbilityBTooltipData;
	private ActiveAbilityToolTipData AbilityCTooltipData;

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
	/// Non-null only between ItemButtonDragStart and ItemButtonDragEnd; UpdateDialog uses it to
	/// decide which row follows the mouse and whether slot particles fade in or out.
	/// </summary>
	private DraggedItemData ItemCurrentlyBeenDragged;

	/// <summary>
	/// Owned active abilities sorted by name, excluding the one in equipped slot 0; row ItemIndex
	/// values index into this list.
	/// </summary>
	private List<AbilityDefinition> AbilitiesEquipable;

	/// <summary>
	/// Slot fields map to Mech_EquippedActiveAbilities entries 1, 2 and 3 respectively.
	/// </summary>
	private AbilityDefinition AbilityAEquipped;
	private AbilityDefinition AbilityBEquipped;
	private AbilityDefinition AbilityCEquipped;

	private dfTextureSprite IroncastPortrait;

	private L11nId EquippedLocText;
	private L11nId ActiveAbilityTypeLocText;

	protected override void InitDialogSpecific()
	{
		EquippedLocText = new L11nId("HangerEquippedText");
		ActiveAbilityTypeLocText = new L11nId("HangerActiveAbilityTypeText");
		DragAttachPanel = GameObject.Find("DragAttachPanel").GetComponent<dfPanel>();
		// The template row is cloned three times below, then deactivated, and its Height is reused
		// as the row spacing.
		ItemPanel = GameUtils.FindChildOfTransformRecursive(base.transform, "AbilityItem").GetComponent<dfControl>();
		ScrollPanel = GameUtils.FindChildOfTransformRecursive(base.transform, "ItemSelectionPanel").GetComponent<dfScrollPanel>();
		AbilityAEquipSlot = GameUtils.FindChildOfTransformRecursive(base.transform, "ActiveAIcon").GetComponent<dfTextureSprite>();
		AbilityBEquipSlot = GameUtils.FindChildOfTransformRecursive(base.transform, "ActiveBIcon").GetComponent<dfTextureSprite>();
		AbilityCEquipSlot = GameUtils.FindChildOfTransformRecursive(base.transform, "ActiveCIcon").GetComponent<dfTextureSprite>();
		// All three slots share one drop handler, which tells the slots apart by comparing the
		// sender against each slot sprite.
		AbilityAEquipSlot.DragDrop += OnDropAbilityOnSlot;
		AbilityBEquipSlot.DragDrop += OnDropAbilityOnSlot;
		AbilityCEquipSlot.DragDrop += OnDropAbilityOnSlot;
		AbilityATooltipData = AbilityAEquipSlot.GetComponent<ActiveAbilityToolTipData>();
		AbilityBTooltipData = AbilityBEquipSlot.GetComponent<ActiveAbilityToolTipData>();
		AbilityCTooltipData = AbilityCEquipSlot.GetComponent<ActiveAbilityToolTipData>();
		AbilityASlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(AbilityAEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
		AbilityASlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(AbilityAEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
		AbilityBSlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(AbilityBEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
		AbilityBSlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(AbilityBEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
		AbilityCSlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(AbilityCEquipSlot.transform.parent, "SelectedOverlay").GetComponent<dfSprite>();
		AbilityCSlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(AbilityCEquipSlot.transform.parent, "NormalOverlay").GetComponent<dfSprite>();
		AbilityASlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(AbilityAEquipSlot.transform.parent, "DraggingIconAbilitySlotVFX").GetComponent<UIParticleSystem>();
		AbilityBSlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(AbilityBEquipSlot.transform.parent, "DraggingIconAbilitySlotVFX").GetComponent<UIParticleSystem>();
		AbilityCSlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(AbilityCEquipSlot.transform.parent, "DraggingIconAbilitySlotVFX").GetComponent<UIParticleSystem>();
		AbilityASlotParticleHighlight.ParticleOpacity = 0f;
		AbilityBSlotParticleHighlight.ParticleOpacity = 0f;
		AbilityCSlotParticleHighlight.ParticleOpacity = 0f;
		IroncastPortrait = GameUtils.FindChildOfTransformRecursive(base.transform, "IroncastPortrait").GetComponent<dfTextureSprite>();
		AbilityASlotHighlightedOverlaySprite.IsVisible = false;
		AbilityBSlotHighlightedOverlaySprite.IsVisible = false;
		AbilityCSlotHighlightedOverlaySprite.IsVisible = false;
		AbilityASlotHighlightedNormalSprite.IsVisible = true;
		AbilityBSlotHighlightedNormalSprite.IsVisible = true;
		AbilityCSlotHighlightedNormalSprite.IsVisible = true;
		ScrollPanel.ScrollPositionChanged += ScrollPanel_ScrollPositionChanged;
		AbilitiesEquipable = new List<AbilityDefinition>();
		ScrollListItems = new List<ItemElements>();
		// Three rows are stacked at Height * i, so with a row height of 40 they sit at y = 0, 40
		// and 80.
		for (int i = 0; i < 3; i++)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ItemPanel.gameObject);
			gameObject.name = string.Format("{0}({1})", ItemPanel.name, i);
			// The clone is parented both at transform level and through AddControl so the UI
			// hierarchy registers it under the same parent as the template.
			gameObject.transform.parent = ItemPanel.transform.parent;
			dfPanel component = gameObject.GetComponent<dfPanel>();
			ItemPanel.Parent.AddControl(component);
			float x = 0f;
			float y = component.Height * (float)i;
			component.RelativePosition = new Vector3(x, y, component.Position.z);
			ItemElements itemElements = new ItemElements();
			itemElements.MainPanel = component;
			itemElements.PanelButton = GameUtils.FindChildOfTransformRecursive(component.transform, "Button").GetComponent<dfButton>();
			itemElements.AbilityName = GameUtils.FindChildOfTransformRecursive(component.transform, "NameText").GetComponent<dfLabel>();
			itemElements.AbilityNameWithNewRosette = GameUtils.FindChildOfTransformRecursive(component.transform, "NameTextWithNewRosette").GetComponent<dfLabel>();
			itemElements.AbilityType = GameUtils.FindChildOfTransformRecursive(component.transform, "AbilityType").GetComponent<dfLabel>();
			itemElements.AbilityIcon = GameUtils.FindChildOfTransformRecursive(component.transform, "AbilityIcon").GetComponent<dfTextureSprite>();
			itemElements.ToolTipData = GameUtils.FindChildOfTransformRecursive(component.transform, "Button").GetComponent<ActiveAbilityToolTipData>();
			itemElements.NewItemRosette = GameUtils.FindChildOfTransformRecursive(component.transform, "NewActiveAbilityRosette").GetComponent<dfSprite>();
			itemElements.ItemIndex = i;
			itemElements.ButtonOriginalPos = itemElements.PanelButton.RelativePosition;
			itemElements.SpriteOriginalPos = itemElements.AbilityIcon.RelativePosition;
			itemElements.ButtonAndSpriteParent = itemElements.PanelButton.Parent;
			itemElements.ButtonOriginalPosOnDialogControl = Vector2.zero;
			itemElements.SpriteOriginalPosOnDialogControl = Vector2.zero;
			itemElements.PanelButton.MouseMove += ItemButtonMouseMove;
			itemElements.PanelButton.MouseDown += ItemButtonMouseDown;
			itemElements.PanelButton.DragStart += ItemButtonDragStart;
			itemElements.PanelButton.DragEnd += ItemButtonDragEnd;
			// The row panel gets the drag handlers too, so a drag started on the panel background
			// is routed to the same logic as one started on the button.
			itemElements.MainPanel.DragStart += ItemButtonDragStart;
			itemElements.MainPanel.DragEnd += ItemButtonDragEnd;
			itemElements.MainPanel.MouseWheel += ItemButtonMouseWheel;
			ScrollListItems.Add(itemElements);
		}
		ItemPanel.gameObject.SetActive(false);
	}

	private void OnDropAbilityOnSlot(dfControl control, dfDragEventArgs dragEvent)
	{
		// Data is the ItemElements set in ItemButtonDragStart, so ItemIndex here is the row's
		// index at the moment the drag began.
		ItemElements itemElements = (ItemElements)dragEvent.Data;
		bool wasEquipped = false;
		// Dropping an ability already held by another slot swaps: e.g. with A=X and B=Y, dropping
		// Y on A sets B to X and then A to Y.
		if (control == AbilityAEquipSlot)
		{
			if (AbilityBEquipped == AbilitiesEquipable[itemElements.ItemIndex])
			{
				AbilityBEquipped = AbilityAEquipped;
			}
			else if (AbilityCEquipped == AbilitiesEquipable[itemElements.ItemIndex])
			{
				AbilityCEquipped = AbilityAEquipped;
			}
			AbilityAEquipped = AbilitiesEquipable[itemElements.ItemIndex];
			SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
			wasEquipped = true;
		}
		else if (control == AbilityBEquipSlot)
		{
			if (AbilityAEquipped == AbilitiesEquipable[itemElements.ItemIndex])
			{
				AbilityAEquipped = AbilityBEquipped;
			}
			else if (AbilityCEquipped == AbilitiesEquipable[itemElements.ItemIndex])
			{
				AbilityCEquipped = AbilityBEquipped;
			}
			AbilityBEquipped = AbilitiesEquipable[itemElements.ItemIndex];
			SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
			wasEquipped = true;
		}
		else if (control == AbilityCEquipSlot)
		{
			if (AbilityAEquipped == AbilitiesEquipable[itemElements.ItemIndex])
			{
				AbilityAEquipped = AbilityCEquipped;
			}
			else if (AbilityBEquipped == AbilitiesEquipable[itemElements.ItemIndex])
			{
				AbilityBEquipped = AbilityCEquipped;
			}
			AbilityCEquipped = AbilitiesEquipable[itemElements.ItemIndex];
			SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
			wasEquipped = true;
		}
		if (wasEquipped)
		{
			// Putting the controls straight at their drag-panel rest position makes UpdateDialog's
			// snap-back distance zero, so they are reparented into the row on the next frame
			// without an animated return.
			itemElements.PanelButton.RelativePosition = itemElements.ButtonOriginalPosOnDialogControl;
			itemElements.AbilityIcon.RelativePosition = itemElements.SpriteOriginalPosOnDialogControl;
		}
		// The drop is reported as CancelledNoTarget and marked used; the equip itself is already
		// applied through the fields above.
		dragEvent.State = dfDragDropState.CancelledNoTarget;
		dragEvent.Use();
		// Rebuilding refreshes the "equipped" suffix and backing sprite of every visible row.
		RebuildScrollAreaContents();
	}

	private void ItemButtonDragStart(dfControl control, dfDragEventArgs dragEvent)
	{
		ItemElements itemElements = null;
		for (int i = 0; i < ScrollListItems.Count; i++)
		{
			// Rows whose button is hidden show no ability, so a drag started on them finds no
			// match and is ignored.
			if ((ScrollListItems[i].PanelButton == control || ScrollListItems[i].MainPanel == control) && ScrollListItems[i].PanelButton.IsVisible)
			{
				itemElements = ScrollListItems[i];
				break;
			}
		}
		if (itemElements == null)
		{
			return;
		}
		// Picking up an ability clears its "new" mark, so the rebuild at the end shows the plain
		// name label without the rosette.
		PlayerCampaignData.Instance.NewActiveAbilities.Remove(AbilitiesEquipable[itemElements.ItemIndex]);
		AbilityASlotHighlightedOverlaySprite.IsVisible = true;
		AbilityBSlotHighlightedOverlaySprite.IsVisible = true;
		AbilityCSlotHighlightedOverlaySprite.IsVisible = true;
		AbilityASlotHighlightedNormalSprite.IsVisible = false;
		AbilityBSlotHighlightedNormalSprite.IsVisible = false;
		AbilityCSlotHighlightedNormalSprite.IsVisible = false;
		// Passing the row as drag data is what lets OnDropAbilityOnSlot find which ability was
		// dropped.
		dragEvent.Data = itemElements;
		dragEvent.State = dfDragDropState.Dragging;
		dragEvent.Use();
		ItemCurrentlyBeenDragged = new DraggedItemData();
		ItemCurrentlyBeenDragged.ButtonBeenDragged = itemElements.PanelButton;
		ItemCurrentlyBeenDragged.SpriteBeenDragged = itemElements.AbilityIcon;
		// Moving the icon and button onto DragAttachPanel lets them travel outside the scroll
		// panel; the positions read just after this are relative to that panel.
		DragAttachPanel.AddControl(ItemCurrentlyBeenDragged.SpriteBeenDragged);
		DragAttachPanel.AddControl(ItemCurrentlyBeenDragged.ButtonBeenDragged);
		itemElements.ButtonOriginalPosOnDialogControl = ItemCurrentlyBeenDragged.ButtonBeenDragged.RelativePosition;
		itemElements.SpriteOriginalPosOnDialogControl = ItemCurrentlyBeenDragged.SpriteBeenDragged.RelativePosition;
		// Non-interactive controls stay out of mouse hits while under the cursor, so the slot
		// beneath can receive the drop.
		ItemCurrentlyBeenDragged.SpriteBeenDragged.IsInteractive = false;
		ItemCurrentlyBeenDragged.ButtonBeenDragged.IsInteractive = false;
		ItemCurrentlyBeenDragged.SpriteBeenDragged.BringToFront();
		ItemCurrentlyBeenDragged.ButtonBeenDragged.BringToFront();
		SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIPickUpItemToEquip);
		// Hover tooltips on slots and rows are suspended for the whole drag and restored in
		// ItemButtonDragEnd.
		AbilityATooltipData.ActivateToolTipOnHover = false;
		AbilityBTooltipData.ActivateToolTipOnHover = false;
		AbilityCTooltipData.ActivateToolTipOnHover = false;
		for (int j = 0; j < ScrollListItems.Count; j++)
		{
			ScrollListItems[j].ToolTipData.ActivateToolTipOnHover = false;
		}
		RebuildScrollAreaContents();
	}

	private void ItemButtonDragEnd(dfControl control, dfDragEventArgs dragEvent)
	{
		// Restores the idle slot overlays and interactivity but leaves the controls on
		// DragAttachPanel; UpdateDialog handles returning them to the row.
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
		for (int i = 0; i < ScrollListItems.Count; i++)
		{
			ScrollListItems[i].ToolTipData.ActivateToolTipOnHover = true;
		}
		dragEvent.Use();
	}

	private void ItemButtonMouseWheel(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Consumes wheel events whenever any row's button is still parented to DragAttachPanel,
		// i.e. during a drag or while a released item is still animating back.
		for (int i = 0; i < ScrollListItems.Count; i++)
		{
			if (ScrollListItems[i].PanelButton.Parent == DragAttachPanel)
			{
				mouseEvent.Use();
				break;
			}
		}
	}

	private void ItemButtonMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Mouse presses and moves on item buttons are marked used here.
		mouseEvent.Use();
	}

	private void ItemButtonMouseMove(dfControl control, dfMouseEventArgs mouseEvent)
	{
		mouseEvent.Use();
	}

	private void ScrollPanel_ScrollPositionChanged(dfControl control, Vector2 value)
	{
		// Only the difference from the last applied position is passed on; prevScrollValue.x is
		// synced here, while y is advanced in OnScrollAreaMove.
		OnScrollAreaMove(value - prevScrollValue);
		prevScrollValue.x = value.x;
	}

	protected override void UpdateDialog()
	{
		// Each slot shows its ability's icon and tooltip when the implicit bool conversion of the
		// slot field is true, otherwise the unequipped icon and no tooltip data.
		if ((bool)AbilityAEquipped)
		{
			AbilityAEquipSlot.Texture = AbilityAEquipped.AbilityIcon;
			AbilityATooltipData.AbilityData = AbilityAEquipped;
		}
		else
		{
			AbilityAEquipSlot.Texture = UnequippedAbilityIcon;
			AbilityATooltipData.AbilityData = null;
		}
		if ((bool)AbilityBEquipped)
		{
			AbilityBEquipSlot.Texture = AbilityBEquipped.AbilityIcon;
			AbilityBTooltipData.AbilityData = AbilityBEquipped;
		}
		else
		{
			AbilityBEquipSlot.Texture = UnequippedAbilityIcon;
			AbilityBTooltipData.AbilityData = null;
		}
		if ((bool)AbilityCEquipped)
		{
			AbilityCEquipSlot.Texture = AbilityCEquipped.AbilityIcon;
			AbilityCTooltipData.AbilityData = AbilityCEquipped;
		}
		else
		{
			AbilityCEquipSlot.Texture = UnequippedAbilityIcon;
			AbilityCTooltipData.AbilityData = null;
		}
		// Particle opacity moves by 8 per second, clamped to 0..1, so it goes from 0 to full in
		// 0.125 s while a drag is active and back down after.
		if (ItemCurrentlyBeenDragged != null)
		{
			AbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8f);
			AbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8f);
			AbilityCSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8f);
		}
		else
		{
			AbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8f);
			AbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8f);
			AbilityCSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(AbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8f);
		}
		for (int i = 0; i < ScrollListItems.Count; i++)
		{
			Vector2 vector;
			Vector2 vector2;
			// The dragged row's button and icon track the mouse: the mouse position in GUI space
			// minus half the control's scaled size puts the control's centre under the cursor.
			if (ItemCurrentlyBeenDragged != null && ScrollListItems[i].PanelButton == ItemCurrentlyBeenDragged.ButtonBeenDragged)
			{
				vector = ScrollListItems[i].PanelButton.GetManager().ScreenToGui((Vector2)Input.mousePosition) - new Vector2(ScrollListItems[i].PanelButton.Width * 0.5f * ScrollListItems[i].PanelButton.transform.lossyScale.x, ScrollListItems[i].PanelButton.Height * 0.5f * ScrollListItems[i].PanelButton.transform.lossyScale.y);
				vector2 = ScrollListItems[i].AbilityIcon.GetManager().ScreenToGui((Vector2)Input.mousePosition) - new Vector2(ScrollListItems[i].AbilityIcon.Width * 0.5f * ScrollListItems[i].AbilityIcon.transform.lossyScale.x, ScrollListItems[i].AbilityIcon.Height * 0.5f * ScrollListItems[i].AbilityIcon.transform.lossyScale.y);
			}
			else
			{
				vector = ScrollListItems[i].ButtonOriginalPos;
				vector2 = ScrollListItems[i].SpriteOriginalPos;
				// A released item still on DragAttachPanel first glides toward its drag-panel rest
				// position; once within a squared distance of 50 (about 7 units) it is reparented
				// into its row and placed at its in-row position.
				if (ScrollListItems[i].PanelButton.Parent == DragAttachPanel)
				{
					Vector2 vector3 = ScrollListItems[i].ButtonOriginalPosOnDialogControl - new Vector2(ScrollListItems[i].PanelButton.RelativePosition.x, ScrollListItems[i].PanelButton.RelativePosition.y);
					if (vector3.sqrMagnitude < 50f)
					{
						ScrollListItems[i].ButtonAndSpriteParent.AddControl(ScrollListItems[i].PanelButton);
						ScrollListItems[i].ButtonAndSpriteParent.AddControl(ScrollListItems[i].AbilityIcon);
						ScrollListItems[i].PanelButton.RelativePosition = ScrollListItems[i].ButtonOriginalPos;
						ScrollListItems[i].AbilityIcon.RelativePosition = ScrollListItems[i].SpriteOriginalPos;
					}
					else
					{
						vector = ScrollListItems[i].ButtonOriginalPosOnDialogControl;
						vector2 = ScrollListItems[i].SpriteOriginalPosOnDialogControl;
					}
				}
			}
			// Each frame closes a fraction 15 * deltaTime of the remaining distance, e.g. 0.24 of
			// it at deltaTime 0.016, giving an eased approach.
			ScrollListItems[i].PanelButton.RelativePosition = Vector2.Lerp(ScrollListItems[i].PanelButton.RelativePosition, vector, 15f * GlobalSystemsUpdater.ClampedDeltaTime);
			ScrollListItems[i].AbilityIcon.RelativePosition = Vector2.Lerp(ScrollListItems[i].AbilityIcon.RelativePosition, vector2, 15f * GlobalSystemsUpdater.ClampedDeltaTime);
		}
	}

	protected override void OnBeforeShowDialog()
	{
		AbilitiesEquipable.Clear();
		for (int i = 0; i < PlayerCampaignData.Instance.CurrentlyOwnedAbilities.Count; i++)
		{
			// Abilities that are not Active, and the one in equipped entry 0, are excluded, so
			// entry 0 can never be offered or moved by this dialog.
			if (PlayerCampaignData.Instance.CurrentlyOwnedAbilities[i].AbilityType == AbilityDefinition.AbilityTypes.Active && PlayerCampaignData.Instance.CurrentlyOwnedAbilities[i] != PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[0])
			{
				AbilitiesEquipable.Add(PlayerCampaignData.Instance.CurrentlyOwnedAbilities[i]);
			}
		}
		// string.Compare with no comparison type orders names using the current culture.
		AbilitiesEquipable.Sort((AbilityDefinition x, AbilityDefinition y) => string.Compare(x.AbilityName, y.AbilityName));
		AbilityAEquipped = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[1];
		AbilityBEquipped = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[2];
		AbilityCEquipped = PlayerCampaignData.Instance.PlayerMechData.Mech_EquippedActiveAbilities[3];
		ResetScrollPanel();
		SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuIn);
		IroncastPortrait.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_Chassis.MechIcon;
	}

	/// <summary>
	/// Changes to slots are written only when saveChanges is set, but "new" marks are cleared
	/// whenever any exist, and a single save covers either case.
	/// </summary>
	protected override void OnBeforeHideDialog(bool saveChanges)
	{
		bool writeChanges = false;
		if (saveChanges)
		{
			// Slots A, B and C go back to entries 1, 2 and 3, matching how OnBeforeShowDialog read
			// them.
			PlayerCampaignData.Instance.PlayerMechData.SetNewActiveAbility(AbilityAEquipped, 1);
			PlayerCampaignData.Instance.PlayerMechData.SetNewActiveAbility(AbilityBEquipped, 2);
			PlayerCampaignData.Instance.PlayerMechData.SetNewActiveAbility(AbilityCEquipped, 3);
			writeChanges = true;
		}
		if (PlayerCampaignData.Instance.NewActiveAbilities.Count > 0)
		{
			writeChanges = true;
			PlayerCampaignData.Instance.NewActiveAbilities.Clear();
		}
		if (writeChanges)
		{
			SaveSystem.Instance.SaveCampaignData();
		}
		SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuOut);
	}

	private void ResetScrollPanel()
	{
		// Scrolling back to the top and zeroing prevScrollValue keeps the next scroll delta
		// measured from zero, matching rows reset to indices 0, 1 and 2.
		ScrollPanel.ScrollPosition = Vector2.zero;
		prevScrollValue = Vector2.zero;
		for (int i = 0; i < ScrollListItems.Count; i++)
		{
			// Rows are spaced by the template's height, the same spacing used when they were
			// spawned.
			ScrollListItems[i].MainPanel.RelativePosition = new Vector3(ScrollListItems[i].MainPanel.RelativePosition.x, ItemPanel.Height * (float)i, ScrollListItems[i].MainPanel.RelativePosition.z);
			ScrollListItems[i].ItemIndex = i;
		}
		RebuildScrollAreaContents();
		SetScrollAreaSize();
	}

	private void RebuildScrollAreaContents()
	{
		for (int i = 0; i < ScrollListItems.Count; i++)
		{
			SetUpAbilityItem(ScrollListItems[i]);
		}
		// RebuildScrollAreaContents also resizes the scroll area, so each list change updates the
		// scrollable height.
		SetScrollAreaSize();
	}

	private void SetScrollAreaSize()
	{
		int count = AbilitiesEquipable.Count;
		// Scrollable height is the full list height, never less than the panel: e.g. 5 abilities
		// at height 40 give 200 against a 150 panel, while 2 give 80, so 150 is used.
		float y = Mathf.Max((float)count * ItemPanel.Height, ScrollPanel.Size.y);
		ScrollPanel.ScrollAreaOverride = new Vector2(ScrollPanel.ScrollAreaOverride.x, y);
	}

	private void OnScrollAreaMove(Vector2 posChange)
	{
		// Horizontal-only changes are ignored, leaving rows and indices unchanged.
		if (posChange.y == 0f)
		{
			return;
		}
		bool scrollUp = posChange.y < 0f;
		float distanceMoving = Mathf.Abs(posChange.y);
		// Only whole ScrollWheelAmount steps are applied: with a step of 20 and a change of 45,
		// two steps run, prevScrollValue.y moves by 40 and the 5 left over count toward the next
		// event.
		while (distanceMoving >= ScrollPanel.ScrollWheelAmount)
		{
			for (int i = 0; i < ScrollListItems.Count; i++)
			{
				// Every row moves by one step in the scroll direction and its ItemIndex shifts by
				// one, down the list when scrolling down and up when scrolling up.
				ScrollListItems[i].MainPanel.RelativePosition = new Vector3(ScrollListItems[i].MainPanel.RelativePosition.x, ScrollListItems[i].MainPanel.RelativePosition.y + ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y), ScrollListItems[i].MainPanel.RelativePosition.z);
				ScrollListItems[i].ItemIndex += ((!scrollUp) ? 1 : (-1));
			}
			distanceMoving -= ScrollPanel.ScrollWheelAmount;
			prevScrollValue.y += ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y);
		}
		RebuildScrollAreaContents();
	}

	private void SetUpAbilityItem(ItemElements itemToPopulate)
	{
		// Indices below zero or past the list end show an empty row with the normal backing and no
		// tooltip data.
		if (itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= AbilitiesEquipable.Count)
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
		itemToPopulate.AbilityName.IsVisible = true;
		itemToPopulate.AbilityType.IsVisible = true;
		itemToPopulate.AbilityIcon.IsVisible = true;
		AbilityDefinition abilityDefinition = AbilitiesEquipable[itemToPopulate.ItemIndex];
		// Abilities still in NewActiveAbilities use the alternate name label and show the rosette;
		// ItemButtonDragStart removes an ability from that set.
		if (PlayerCampaignData.Instance.NewActiveAbilities.Contains(abilityDefinition))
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
		itemToPopulate.ToolTipData.AbilityData = abilityDefinition;
		bool isEquipped = abilityDefinition == AbilityAEquipped || abilityDefinition == AbilityBEquipped || abilityDefinition == AbilityCEquipped;
		// The format always inserts a space, so an unequipped name ends with a trailing space,
		// while an equipped one gets the localised equipped text in brackets after it.
		itemToPopulate.AbilityName.Text = string.Format("{0} {1}", abilityDefinition.AbilityName, (!isEquipped) ? string.Empty : ("(" + EquippedLocText.GetLocalisedString() + ")"));
		itemToPopulate.AbilityNameWithNewRosette.Text = itemToPopulate.AbilityName.Text;
		itemToPopulate.AbilityType.Text = ActiveAbilityTypeLocText.GetLocalisedString();
		// The backing sprite marks abilities held in any of the three slots, matching the suffix
		// on the name.
		itemToPopulate.MainPanel.BackgroundSprite = ((!isEquipped) ? NormalAbilityBackingName : EquippedAbilityBackingName);
		itemToPopulate.AbilityIcon.Texture = abilityDefinition.AbilityIcon;
	}
}
