/*
 * Runs an equip screen where the player drags owned items from a tabbed list onto four slots: two
 * weapon slots, one shield slot and one evasion slot. OnBeforeShowDialog copies the owned items
 * into four sorted per-tab lists and copies the mech's current fitting into working fields. Drops
 * change only those working fields, and OnBeforeHideDialog writes them back and saves when told to
 * keep changes or when the new-item list had entries. The list is virtualized: three row panels
 * are reused, each holding an ItemIndex into the open tab's list, and scrolling moves the rows and
 * shifts those indices before the SetUp functions refill them. UpdateDialog runs each frame to
 * refresh slot icons and tooltips, fade the slot particles, and glide dragged buttons toward the
 * cursor or back to their row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// UI dialog that lets the player choose the equipment their mech has fitted
/// It shows a tabbed, scrollable list of the owned items of each equipment type, which the player drags onto the mech's equipment slots
/// </summary>
public class DialogUI_SystemSelectDialog : DialogUIBase {
    // The possible tab IDs this dialog contains, which represent each of the 4 different types of equipment that a player can equip
    public enum EquipmentTabID { EnergyWeapon, ProjectileWeapon, Evasion, Shield }
    // The EquipmentTabID variable that specifies the current type of equipment/system the player is trying to manage
    private EquipmentTabID CurrentOpenEquipmentTab { get; set; }

    // The number of item rows we have in the scroll area that show the player all equipable equipement they have that matches the selected tab
    private const int NumItemRowsToSpawn = 3;

    //****Inspector Assigned Members****
    public Color RateItemTextColor;
    /// <summary>
    /// Sprite names used as a row's MainPanel background, one each for common rows, rare rows and
    /// rows whose item is currently fitted. The fitted sprite overrides the rarity sprite.
    /// RateItemTextColor above is turned into a hex colour tag for the names and type lines of rare
    /// items.
    /// </summary>
    public string CommonItemBackingName, RareItemBackingName, EquippedItemBackingName;

    //The elements used to show information per item row in the scroll area of the dialog
    private class ItemElements{
        /// <summary>
        /// The row's root panel, cloned from the ItemPanel template. OnScrollAreaMove and
        /// ResetScrollPanel move it, and its background sprite shows rarity or fitted state.
        /// </summary>
        public dfPanel MainPanel;
        public dfButton PanelButton;
        /// <summary>
        /// EquipmentName and EquipmentNameWithNewRosette always get the same text. Only one is
        /// visible at a time: the rosette version shows, with NewItemRosette, while the item is
        /// listed in NewEquipment.
        /// </summary>
        public dfLabel EquipmentName;
        public dfLabel EquipmentNameWithNewRosette;
        public dfLabel EquipmentManifacturer;
        public dfLabel RarityAndTypeLabel;
        public dfLabel KeyStatLabel;    //The label for the stat we want to show to the player for the item(for weapons and shields it's the displayed stat,for evasion it's the Key stat)
        public dfLabel KeyStatValue;    //The value of the stat we want to show to the player for the item(for weapons and shields it's the displayed stat,for evasion it's the Key stat)
        public dfTextureSprite EquipmentIcon;
        /// <summary>
        /// All three tooltip components are read from the row's Button object. The SetUp function
        /// for the open tab fills the matching one and passes null to the other two, so hovering
        /// shows only the relevant tooltip.
        /// </summary>
        public WeaponToolTipData WeaponToolTipData;
        public ShieldToolTipData ShieldToolTipData;
        public MovementToolTipData MovementToolTipData;
        public UIParticleSystem RareItemParticleSystem;
        public dfSprite NewItemRosette;
        /// <summary>
        /// Index into the open tab's list that this row shows. It can be negative or past the end,
        /// in which case the row is drawn blank. ResetScrollPanel sets it to the row number, and
        /// OnScrollAreaMove shifts it by one per scroll step.
        /// </summary>
        public int ItemIndex;
        /// <summary>
        /// Rest positions of the button and icon inside ButtonAndSpriteParent, captured once at
        /// init. UpdateDialog eases the controls back to these when the row is not being dragged.
        /// </summary>
        public Vector2 ButtonOriginalPos;
        public Vector2 SpriteOriginalPos;
        /// <summary>
        /// Both stay zero until the first drag. ItemButtonDragStart fills them, and they are only
        /// meaningful while the controls are parented to DragAttachPanel.
        /// </summary>
        public Vector2 ButtonOriginalPosOnDialogControl;    //The original position the button control and the Sprite control had on this area, so we can snap them back if put into the wrong equipment slot
        public Vector2 SpriteOriginalPosOnDialogControl;    //The original position the button control and the Sprite control had on this area, so we can snap them back if put into the wrong equipment slot
        /// <summary>
        /// Captured before any drag moves the controls, so UpdateDialog can give both the button
        /// and the icon back to it when they return.
        /// </summary>
        public dfControl ButtonAndSpriteParent;               //The control they were both attached to
    }

    //An array of item elements which we will use as the visible area of the scrollarea
    private List<ItemElements> ScrollListItems;

    //A temp panel for the drag/drop operations
    private dfPanel DragAttachPanel;

    /// <summary>
    /// Holds the button and icon of the row being dragged. ItemCurrentlyBeenDragged is non-null
    /// only between ItemButtonDragStart and ItemButtonDragEnd. UpdateDialog checks it to decide
    /// whether a row follows the cursor and whether slot particles fade in.
    /// </summary>
    private class DraggedItemData{
        public dfButton ButtonBeenDragged;
        public dfTextureSprite SpriteBeenDragged;
    }
    private DraggedItemData ItemCurrentlyBeenDragged;

    //The list of items we will show in the scroll area for Equiping the current Weaponsystem
    private List<WeaponSubsystemDefinition> ProjectileWeaponsEquipable;
    /// <summary>
    /// The per-tab lists are rebuilt and sorted in OnBeforeShowDialog. A row's ItemIndex points
    /// into whichever list matches CurrentOpenEquipmentTab, so the drag and drop handlers must
    /// index the same list the rows were filled from.
    /// </summary>
    private List<WeaponSubsystemDefinition> EnergyWeaponsEquipable;
    private List<ShieldSubsystemDefinition> ShieldsEquipable;
    private List<MovementSubsystemDefinition> MovementSysEquipable;

    //The scroll panel we will be using to hold the items equipable items
    private dfControl ItemPanel;
    /// <summary>
    /// The ScrollPanel's ScrollPosition drives row recycling through
    /// ScrollPanel_ScrollPositionChanged. SetScrollAreaSize sets its ScrollAreaOverride so the
    /// scroll range covers the whole list rather than the three rows. ItemPanel is the row
    /// template; it is deactivated after cloning but its Height is still read.
    /// </summary>
    private dfScrollPanel ScrollPanel;

    //The buttons through which we will manage what Weapons, shields, and evasion equipment is equipped
    //Represent the tab headers
    private dfButton ProjectileWeaponTabButton;
    /// <summary>
    /// In the shown code, the tab buttons are used only during init, to locate each tab's highlight
    /// and rosette children. Tab clicks reach the public On...TabButton callbacks at the end of the
    /// class.
    /// </summary>
    private dfButton EnergyWeaponTabButton;
    private dfButton ShieldTabButton;
    private dfButton EvasionTabButton;
    //The sprites we will use to represent the weapons currently equipped
    private dfTextureSprite WeaponAEquipSlot;
    /// <summary>
    /// The four slot sprites are the drop targets. All of them share OnDropEquipmentOnSlot, which
    /// tells them apart by comparing the sender against these fields.
    /// </summary>
    private dfTextureSprite WeaponBEquipSlot;
    private dfTextureSprite ShieldEquipSlot;
    private dfTextureSprite EvasionEquipSlot;
    //Data used to populate the tooltip widget that shows relevant info when we hover over the equip slot sprites
    private WeaponToolTipData WeaponAToolTipData;
    /// <summary>
    /// UpdateDialog refreshes this slot tooltip data every frame from the working fitting.
    /// ItemButtonDragStart switches it off for the length of a drag.
    /// </summary>
    private WeaponToolTipData WeaponBToolTipData;
    private ShieldToolTipData ShieldToolTipData;
    private MovementToolTipData EvasionToolTipData;

    //Overlay images on each equipment slot, toggled while dragging to show which slots accept the dragged item
    private dfSprite WeaponASlotHighlightedOverlaySprite;
    /// <summary>
    /// Each slot has three overlays. Normal shows at rest. During a drag, Selected shows on the
    /// slots that accept the open tab's type and Disabled shows on the rest. Init and
    /// ItemButtonDragEnd set the rest state, and ItemButtonDragStart sets the drag state.
    /// </summary>
    private dfSprite WeaponASlotHighlightedNormalSprite;
    private dfSprite WeaponASlotHighlightedDisabledSprite;
    private dfSprite WeaponBSlotHighlightedOverlaySprite;
    private dfSprite WeaponBSlotHighlightedNormalSprite;
    private dfSprite WeaponBSlotHighlightedDisabledSprite;
    private dfSprite ShieldSlotHighlightedOverlaySprite;
    private dfSprite ShieldSlotHighlightedNormalSprite;
    private dfSprite ShieldSlotHighlightedDisabledSprite;
    private dfSprite EvasionSlotHighlightedOverlaySprite;
    private dfSprite EvasionSlotHighlightedNormalSprite;
    private dfSprite EvasionSlotHighlightedDisabledSprite;
    //Particle systems on the equiped weapons slot area to indicate we're dragging a weapon from an item list to an equip slot
    private UIParticleSystem WeaponAbilityASlotParticleHighlight;
    /// <summary>
    /// The opacity of these particle systems starts at 0 after init. UpdateDialog raises it at 8
    /// per second on accepting slots during a drag and lowers it otherwise, always clamped to 0..1.
    /// </summary>
    private UIParticleSystem WeaponAbilityBSlotParticleHighlight;
    private UIParticleSystem ShieldAbilitySlotParticleHighlight;
    private UIParticleSystem EvasionAbilitySlotParticleHighlight;
    
    //Blob we use to highlight the currently selected tab
    private dfControl ProjectileWeaponTabHightlight;
    /// <summary>
    /// The highlights mark the open tab, and SetOpenEquipmentTab keeps exactly one of them visible.
    /// The rosettes are set by UpdateTabRosettes from what NewEquipment holds.
    /// </summary>
    private dfControl EnergyWeaponTabHightlight;
    private dfControl ShieldTabHightlight;
    private dfControl EvasionTabHightlight;
    private dfControl ProjectileWeaponRosette;
    private dfControl EnergyWeaponTabRosette;
    private dfControl ShieldTabRosette;
    private dfControl EvasionTabRosette;

    //The data for the Mech that is currently equipped
    private WeaponSubsystemDefinition WeaponAEquipped;
    /// <summary>
    /// Working copy of the fitting. It is loaded from PlayerMechData on show and written back only
    /// on hide when saving. Slots A and B can each hold a weapon from either weapon tab.
    /// UpdateDialog reads all four of these every frame, so none may be null while the dialog runs.
    /// </summary>
    private WeaponSubsystemDefinition WeaponBEquipped;
    private ShieldSubsystemDefinition ShieldEquipped;
    private MovementSubsystemDefinition MovementSysEquipped;

    //Control that displays the mech Portrait for the currently equipped mech
    private dfTextureSprite IroncastPortrait;

    //The L11n IS that hold the possible types of weapons
    private L11nId CommonProjectileWeaponLocText;
    /// <summary>
    /// These IDs are created once in InitDialogSpecific and turned into text with
    /// GetLocalisedString each time a row is filled.
    /// </summary>
    private L11nId CommonEnergyWeaponLocText;
    private L11nId CommonShieldLocText;
    private L11nId CommonArmourLocText;
    private L11nId CommonDriveLocText;
    private L11nId RareProjectileWeaponLocText;
    private L11nId RareEnergyWeaponLocText;
    private L11nId RareShieldLocText;
    private L11nId RareArmourLocText;
    private L11nId RareDriveLocText;
    private L11nId AverageDamageLocText;
    private L11nId MaxDefenseLocText;
    private L11nId DamageReductionLocText;
    private L11nId MaxEvasionLocText;
    private L11nId EquippedLocText;

    /// <summary>
    /// NewEquipment.Count taken when the dialog opens. OnBeforeHideDialog compares it with the list
    /// after clearing it, so any non-zero snapshot forces a save.
    /// </summary>
    private int numNewEquipment;

    //*****************************************

    //Function that sets what tab the UI should be displaying. controls which items are shown in the scroll area using off EquipmentTabID
    public void SetOpenEquipmentTab(EquipmentTabID newEquipmentSlot) {
        // Until this is first called, CurrentOpenEquipmentTab holds the enum default,
        // EnergyWeapon. The highlight lines below compare against the value just stored, so
        // exactly one tab is marked.
        CurrentOpenEquipmentTab = newEquipmentSlot;

        ProjectileWeaponTabHightlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.ProjectileWeapon;
        EnergyWeaponTabHightlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.EnergyWeapon;
        ShieldTabHightlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.Shield;
        EvasionTabHightlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.Evasion;
        // The reset is needed because row ItemIndex values and scroll extent still refer to the
        // previous tab's list. ResetScrollPanel puts the indices back at 0..2, refills every row
        // from the new list and resizes the scroll area.
        ResetScrollPanel();
    }

    //Initialization function for the dialog
    protected override void InitDialogSpecific() {
        //Establish the L11n IDs we will use in localisation
        CommonProjectileWeaponLocText = new L11nId("CommonProjectileWeaponType");
        CommonEnergyWeaponLocText = new L11nId("CommonEnergyWeaponType");
        CommonShieldLocText = new L11nId("CommonShieldType");
        CommonArmourLocText = new L11nId("CommonArmourType");
        CommonDriveLocText = new L11nId("CommonDrivesType");
        RareProjectileWeaponLocText = new L11nId("RareProjectileWeaponType");
        RareEnergyWeaponLocText = new L11nId("RareEnergyWeaponType");
        RareShieldLocText = new L11nId("RareShieldType");
        RareArmourLocText = new L11nId("RareArmour");
        RareDriveLocText = new L11nId("RareDriveType");
        AverageDamageLocText = new L11nId("AverageDamageText");
        MaxDefenseLocText = new L11nId("ShieldMaxDefenseTitle");
        DamageReductionLocText = new L11nId("DamageReductionText");
        MaxEvasionLocText = new L11nId("MaxEvasionText");
        EquippedLocText = new L11nId("HangerEquippedText");

        //Assign our controls to the right places in the object hierarchy
        DragAttachPanel = GameObject.Find("DragAttachPanel").GetComponent<dfPanel>();
        // ItemPanel is the row template cloned below. DragAttachPanel, just above, is found by a
        // global scene search rather than under this dialog, so it must exist in the scene when
        // init runs.
        ItemPanel = GameUtils.FindChildOfTransformRecursive(transform, "InventoryWeapon").GetComponent<dfControl>();
        ScrollPanel = GameUtils.FindChildOfTransformRecursive(transform, "ItemSelectionPanel").GetComponent<dfScrollPanel>();

        ProjectileWeaponTabButton = GameUtils.FindChildOfTransformRecursive(transform, "ProjectileWeaponsTabButton").GetComponent<dfButton>();
        EnergyWeaponTabButton = GameUtils.FindChildOfTransformRecursive(transform, "EnergyWeaponsTabButton").GetComponent<dfButton>();
        ShieldTabButton = GameUtils.FindChildOfTransformRecursive(transform, "ShieldsTabButton").GetComponent<dfButton>();
        EvasionTabButton = GameUtils.FindChildOfTransformRecursive(transform, "EvasionSystemsTabButton").GetComponent<dfButton>();

        // Each tab's highlight and rosette are searched for only under that tab's own button.
        ProjectileWeaponTabHightlight = GameUtils.FindChildOfTransformRecursive(ProjectileWeaponTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        EnergyWeaponTabHightlight = GameUtils.FindChildOfTransformRecursive(EnergyWeaponTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        ShieldTabHightlight = GameUtils.FindChildOfTransformRecursive(ShieldTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        EvasionTabHightlight = GameUtils.FindChildOfTransformRecursive(EvasionTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();

        ProjectileWeaponRosette = GameUtils.FindChildOfTransformRecursive(ProjectileWeaponTabButton.transform, "NewProjectileWeaponRosette").GetComponent<dfControl>();
        EnergyWeaponTabRosette = GameUtils.FindChildOfTransformRecursive(EnergyWeaponTabButton.transform, "NewEnergyRosette").GetComponent<dfControl>();
        ShieldTabRosette = GameUtils.FindChildOfTransformRecursive(ShieldTabButton.transform, "NewShieldsRosette").GetComponent<dfControl>();
        EvasionTabRosette = GameUtils.FindChildOfTransformRecursive(EvasionTabButton.transform, "NewEvasionRosette").GetComponent<dfControl>();

        WeaponAEquipSlot = GameUtils.FindChildOfTransformRecursive(transform, "WeaponSystemA").GetComponent<dfTextureSprite>();
        WeaponBEquipSlot = GameUtils.FindChildOfTransformRecursive(transform, "WeaponSystemB").GetComponent<dfTextureSprite>();
        ShieldEquipSlot = GameUtils.FindChildOfTransformRecursive(transform, "ShieldSystem").GetComponent<dfTextureSprite>();
        EvasionEquipSlot = GameUtils.FindChildOfTransformRecursive(transform, "EvasionSystem").GetComponent<dfTextureSprite>();
        // All four slots send drops to one handler. Which slot was hit is decided by reference
        // equality with these fields.
        WeaponAEquipSlot.DragDrop+= OnDropEquipmentOnSlot;
        WeaponBEquipSlot.DragDrop += OnDropEquipmentOnSlot;
        ShieldEquipSlot.DragDrop += OnDropEquipmentOnSlot;
        EvasionEquipSlot.DragDrop += OnDropEquipmentOnSlot;
        
        // Each slot's tooltip component sits on the slot object itself: weapon tooltips on A and
        // B, shield and movement tooltips on the other two.
        WeaponAToolTipData = WeaponAEquipSlot.GetComponent<WeaponToolTipData>();
        WeaponBToolTipData = WeaponBEquipSlot.GetComponent<WeaponToolTipData>();
        ShieldToolTipData = ShieldEquipSlot.GetComponent<ShieldToolTipData>();
        EvasionToolTipData = EvasionEquipSlot.GetComponent<MovementToolTipData>();

        WeaponASlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(WeaponAEquipSlot.transform, "SelectedOverlay").GetComponent<dfSprite>();
        WeaponASlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(WeaponAEquipSlot.transform, "NormalOverlay").GetComponent<dfSprite>();
        WeaponASlotHighlightedDisabledSprite = GameUtils.FindChildOfTransformRecursive(WeaponAEquipSlot.transform, "DisabledOverlay").GetComponent<dfSprite>();
        WeaponBSlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(WeaponBEquipSlot.transform, "SelectedOverlay").GetComponent<dfSprite>();
        WeaponBSlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(WeaponBEquipSlot.transform, "NormalOverlay").GetComponent<dfSprite>();
        WeaponBSlotHighlightedDisabledSprite = GameUtils.FindChildOfTransformRecursive(WeaponBEquipSlot.transform, "DisabledOverlay").GetComponent<dfSprite>();
        ShieldSlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(ShieldEquipSlot.transform, "SelectedOverlay").GetComponent<dfSprite>();
        ShieldSlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(ShieldEquipSlot.transform, "NormalOverlay").GetComponent<dfSprite>();
        ShieldSlotHighlightedDisabledSprite = GameUtils.FindChildOfTransformRecursive(ShieldEquipSlot.transform, "DisabledOverlay").GetComponent<dfSprite>();
        EvasionSlotHighlightedOverlaySprite = GameUtils.FindChildOfTransformRecursive(EvasionEquipSlot.transform, "SelectedOverlay").GetComponent<dfSprite>();
        EvasionSlotHighlightedNormalSprite = GameUtils.FindChildOfTransformRecursive(EvasionEquipSlot.transform, "NormalOverlay").GetComponent<dfSprite>();
        EvasionSlotHighlightedDisabledSprite = GameUtils.FindChildOfTransformRecursive(EvasionEquipSlot.transform, "DisabledOverlay").GetComponent<dfSprite>();

        IroncastPortrait = GameUtils.FindChildOfTransformRecursive(transform, "IroncastPortrait").GetComponent<dfTextureSprite>();

        WeaponAbilityASlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(WeaponAEquipSlot.transform, "DraggingIconSystemSlotVFX").GetComponent<UIParticleSystem>();
        WeaponAbilityBSlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(WeaponBEquipSlot.transform, "DraggingIconSystemSlotVFX").GetComponent<UIParticleSystem>();
        ShieldAbilitySlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(ShieldEquipSlot.transform, "DraggingIconSystemSlotVFX").GetComponent<UIParticleSystem>();
        EvasionAbilitySlotParticleHighlight = GameUtils.FindChildOfTransformRecursive(EvasionEquipSlot.transform, "DraggingIconSystemSlotVFX").GetComponent<UIParticleSystem>();
        // The particle highlights start invisible. UpdateDialog is the only place that raises
        // their opacity, and only during a drag.
        WeaponAbilityASlotParticleHighlight.ParticleOpacity = 0;
        WeaponAbilityBSlotParticleHighlight.ParticleOpacity = 0;
        ShieldAbilitySlotParticleHighlight.ParticleOpacity = 0;
        EvasionAbilitySlotParticleHighlight.ParticleOpacity = 0;

        //Disable all special highlights
        WeaponASlotHighlightedOverlaySprite.IsVisible = false;
        // This is the at-rest overlay state: Normal on, Selected and Disabled off.
        // ItemButtonDragEnd restores the same combination.
        WeaponBSlotHighlightedOverlaySprite.IsVisible = false;
        ShieldSlotHighlightedOverlaySprite.IsVisible = false;
        EvasionSlotHighlightedOverlaySprite.IsVisible = false;
        WeaponASlotHighlightedDisabledSprite.IsVisible = false;
        WeaponBSlotHighlightedDisabledSprite.IsVisible = false;
        ShieldSlotHighlightedDisabledSprite.IsVisible = false;
        EvasionSlotHighlightedDisabledSprite.IsVisible = false;
        WeaponASlotHighlightedNormalSprite.IsVisible = true;
        WeaponBSlotHighlightedNormalSprite.IsVisible = true;
        ShieldSlotHighlightedNormalSprite.IsVisible = true;
        EvasionSlotHighlightedNormalSprite.IsVisible = true;
        
        //Subscribe to the scroll event
        ScrollPanel.ScrollPositionChanged += ScrollPanel_ScrollPositionChanged;

        //Initialize the lists we will use to generate our drag and droppable items
        ProjectileWeaponsEquipable = new List<WeaponSubsystemDefinition>();
        // The lists are created empty here and refilled on every show.
        EnergyWeaponsEquipable = new List<WeaponSubsystemDefinition>();
        ShieldsEquipable = new List<ShieldSubsystemDefinition>();
        MovementSysEquipable = new List<MovementSubsystemDefinition>();

        // Builds NumItemRowsToSpawn (3) reusable rows. The whole list is shown through these rows
        // by changing each row's ItemIndex, not by creating one row per item.
        ScrollListItems = new List<ItemElements>();
        for (int i = 0; i < NumItemRowsToSpawn; i++) {
            // Each row is a clone of the template, placed under the template's parent and
            // registered as a control of that parent so it lays out like the template.
            GameObject newItem = (GameObject)Instantiate(ItemPanel.gameObject);
            newItem.name = string.Format("{0}({1})", ItemPanel.name, i);
            newItem.transform.parent = ItemPanel.transform.parent;

            dfPanel newItemPanel = newItem.GetComponent<dfPanel>();
            ItemPanel.Parent.AddControl(newItemPanel);
            const float xOffsetFromTopLeft = 0;
            // Stacks the rows top to bottom, with row i at y = Height*i. For example, with rows 80
            // high the rows sit at 0, 80 and 160.
            var yOffsetFromTopLeft = newItemPanel.Height*i;
            newItemPanel.RelativePosition = new Vector3(xOffsetFromTopLeft, yOffsetFromTopLeft, newItemPanel.Position.z);

            ItemElements newItemElements = new ItemElements();
            newItemElements.MainPanel = newItemPanel;
            // Child controls are found by name inside the clone, so each row keeps references to
            // its own copies.
            newItemElements.PanelButton = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "Button").GetComponent<dfButton>();
            newItemElements.EquipmentName = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "NameText").GetComponent<dfLabel>();
            newItemElements.EquipmentNameWithNewRosette = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "NameTextWithNewRosette").GetComponent<dfLabel>();
            newItemElements.EquipmentManifacturer = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "ManufacturerText").GetComponent<dfLabel>();
            newItemElements.RarityAndTypeLabel = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "WeaponTypeAndRarity").GetComponent<dfLabel>();
            newItemElements.KeyStatLabel = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "KeyStatLabel").GetComponent<dfLabel>();
            newItemElements.KeyStatValue = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "KeyStat").GetComponent<dfLabel>();
            newItemElements.EquipmentIcon = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "SystemIcon").GetComponent<dfTextureSprite>();
            // All three tooltip types are read from the same Button child.
            newItemElements.WeaponToolTipData = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "Button").GetComponent<WeaponToolTipData>();
            newItemElements.ShieldToolTipData = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "Button").GetComponent<ShieldToolTipData>();
            newItemElements.MovementToolTipData = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "Button").GetComponent<MovementToolTipData>();
            newItemElements.RareItemParticleSystem = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "RareSystemIconParticle").GetComponent<UIParticleSystem>();
            newItemElements.NewItemRosette = GameUtils.FindChildOfTransformRecursive(newItemPanel.transform, "NewSystemItemRosette").GetComponent<dfSprite>();
            newItemElements.ItemIndex = i;
            // Rest positions are recorded relative to the button's and icon's parent, before any
            // drag moves them elsewhere.
            newItemElements.ButtonOriginalPos = newItemElements.PanelButton.RelativePosition;
            newItemElements.SpriteOriginalPos = newItemElements.EquipmentIcon.RelativePosition;
            newItemElements.ButtonAndSpriteParent = newItemElements.PanelButton.Parent;
            // These remain zero until ItemButtonDragStart records the positions after reparenting.
            newItemElements.ButtonOriginalPosOnDialogControl = Vector2.zero;
            newItemElements.SpriteOriginalPosOnDialogControl = Vector2.zero;

            // Presses and moves on a row's button are marked used. Drag start and end are hooked
            // on both the button and the panel so a drag can begin from either. The wheel handler
            // is hooked on the panel only.
            newItemElements.PanelButton.MouseMove+= ItemButtonMouseMove;
            newItemElements.PanelButton.MouseDown+= ItemButtonMouseDown;
            newItemElements.PanelButton.DragStart+= ItemButtonDragStart;
            newItemElements.PanelButton.DragEnd+= ItemButtonDragEnd;
            newItemElements.MainPanel.DragStart += ItemButtonDragStart;
            newItemElements.MainPanel.DragEnd += ItemButtonDragEnd;
            newItemElements.MainPanel.MouseWheel += ItemButtonMouseWheel;

            ScrollListItems.Add(newItemElements);
        }
        // The template is deactivated after cloning, but ResetScrollPanel and SetScrollAreaSize
        // still read ItemPanel.Height.
        ItemPanel.gameObject.SetActive(false);
    }

    //Function that gets called when something is dropped on an equipment slot
    private void OnDropEquipmentOnSlot(dfControl control, dfDragEventArgs dragEvent)
    {
        // Data was set to the row's ItemElements in ItemButtonDragStart. Its ItemIndex is read
        // against the list of the tab open now, which is the list the row was filled from.
        ItemElements itemDropped = (ItemElements) dragEvent.Data;

        bool equipped = false;
        // A drop counts only if the slot accepts the open tab's type. Weapon tabs accept A or B,
        // Shield accepts only the shield slot and Evasion accepts only the evasion slot. Any other
        // pairing leaves the fitting unchanged, and the item glides back in UpdateDialog.
        switch (CurrentOpenEquipmentTab)
        {
            case EquipmentTabID.ProjectileWeapon:
                if (control == WeaponAEquipSlot)
                {
                    // If the dropped weapon already sits in B, B takes A's old weapon, so the
                    // slots swap rather than both holding one item. For example, with A=x and B=y,
                    // dropping y on A gives A=y and B=x.
                    if (WeaponBEquipped == ProjectileWeaponsEquipable[itemDropped.ItemIndex])
                    {
                        WeaponBEquipped = WeaponAEquipped;
                    }
                    WeaponAEquipped = ProjectileWeaponsEquipable[itemDropped.ItemIndex];
                    SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
                    equipped = true;
                }
                else if (control == WeaponBEquipSlot)
                {
                    // Mirror of the rule above. If the weapon is already in A, A takes B's old
                    // weapon before B receives the dropped one.
                    if (WeaponAEquipped == ProjectileWeaponsEquipable[itemDropped.ItemIndex])
                    {
                        WeaponAEquipped = WeaponBEquipped;
                    }
                    WeaponBEquipped = ProjectileWeaponsEquipable[itemDropped.ItemIndex];
                    SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
                    equipped = true;
                }
                break;

            case EquipmentTabID.EnergyWeapon:
                if (control == WeaponAEquipSlot)
                {
                    // The same swap rule as the projectile case, applied to the energy list.
                    if (WeaponBEquipped == EnergyWeaponsEquipable[itemDropped.ItemIndex])
                    {
                        WeaponBEquipped = WeaponAEquipped;
                    }
                    WeaponAEquipped = EnergyWeaponsEquipable[itemDropped.ItemIndex];
                    SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
                    equipped = true;
                }
                else if (control == WeaponBEquipSlot)
                {
                    if (WeaponAEquipped == EnergyWeaponsEquipable[itemDropped.ItemIndex])
                    {
                        WeaponAEquipped = WeaponBEquipped;
                    }
                    WeaponBEquipped = EnergyWeaponsEquipable[itemDropped.ItemIndex];
                    SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
                    equipped = true;
                }
                break;

            case EquipmentTabID.Shield:
                if (control == ShieldEquipSlot)
                {
                    // There is only one shield slot, so the previous shield is simply replaced.
                    ShieldEquipped = ShieldsEquipable[itemDropped.ItemIndex];
                    SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
                    equipped = true;
                }
                break;

            case EquipmentTabID.Evasion:
                if (control == EvasionEquipSlot)
                {
                    // There is only one evasion slot, so the previous movement system is simply
                    // replaced.
                    MovementSysEquipped = MovementSysEquipable[itemDropped.ItemIndex];
                    SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIDropItemOnEquipSlot);
                    equipped = true;
                }
                break;
        }

        if (equipped)
        {
            // On an accepted drop, the button and icon snap straight to their recorded positions
            // under DragAttachPanel. UpdateDialog then finds them within reach and hands them back
            // to their row in the same frame. A rejected drop skips this, and the controls glide
            // there first.
            itemDropped.PanelButton.RelativePosition = itemDropped.ButtonOriginalPosOnDialogControl;
            itemDropped.EquipmentIcon.RelativePosition = itemDropped.SpriteOriginalPosOnDialogControl;
        }

        // The drag is closed as cancelled even when it succeeds, and the event is marked used. The
        // rebuild afterwards refreshes the Equipped labels and backgrounds for the new fitting.
        dragEvent.State = dfDragDropState.CancelledNoTarget;
        dragEvent.Use();

        RebuildScrollAreaContents();
    }
    //Function that updates the rosette on each tab button iff a new item that matches that tab type is acquired
    private void UpdateTabRosettes(){
        // All rosettes are cleared first, then each NewEquipment entry turns on its tab's rosette.
        // A tab with no new items therefore ends hidden, and duplicate entries change nothing.
        ProjectileWeaponRosette.IsVisible = false;
        EnergyWeaponTabRosette.IsVisible = false;
        ShieldTabRosette.IsVisible = false;
        EvasionTabRosette.IsVisible = false;

        for (int i = 0; i < PlayerCampaignData.Instance.NewEquipment.Count; i++){
            // Entries are matched by exact runtime type through GetType, so an entry of a derived
            // type lights no rosette. Weapons are then split by WeaponType, and other weapon types
            // light none.
            if (PlayerCampaignData.Instance.NewEquipment[i].GetType() == typeof (WeaponSubsystemDefinition)){
                WeaponSubsystemDefinition currentIteratedSystem = (WeaponSubsystemDefinition) PlayerCampaignData.Instance.NewEquipment[i];
                if (currentIteratedSystem.WeaponType == WeaponSubsystemDefinition.WeaponSubsystemType.Projectile){
                    ProjectileWeaponRosette.IsVisible = true;
                }else if(currentIteratedSystem.WeaponType == WeaponSubsystemDefinition.WeaponSubsystemType.Energy){
                    EnergyWeaponTabRosette.IsVisible = true;
                }
            }else if(PlayerCampaignData.Instance.NewEquipment[i].GetType() == typeof (ShieldSubsystemDefinition)){
                ShieldTabRosette.IsVisible = true;
            }else if(PlayerCampaignData.Instance.NewEquipment[i].GetType() == typeof (MovementSubsystemDefinition)){
                EvasionTabRosette.IsVisible = true;
            }
        }
    }

    //Functions that gets calls when we start and end the dragging operation
    private void ItemButtonDragStart(dfControl control, dfDragEventArgs dragEvent) {
        // Finds the row whose button or panel raised the event, skipping rows whose button is
        // hidden because they show no item. If no row matches, the event is left untouched and
        // nothing is dragged.
        ItemElements dataBeenDragged = null;
        for (int i = 0; i < ScrollListItems.Count; i++) {
            if (ScrollListItems[i].PanelButton == control || ScrollListItems[i].MainPanel == control) {
                if (ScrollListItems[i].PanelButton.IsVisible) {
                    dataBeenDragged = ScrollListItems[i];
                    break;
                }
            }
        }
        if (dataBeenDragged == null) {
            return;
        }
        
        
        //Toggle the off the highlights and establish everything we need to move the button control and the sprite along with the mouse
        WeaponASlotHighlightedNormalSprite.IsVisible = false;
        // Leaves the rest state. The switch then marks the open tab's slots as Selected and every
        // other slot as Disabled.
        WeaponBSlotHighlightedNormalSprite.IsVisible = false;
        ShieldSlotHighlightedNormalSprite.IsVisible = false;
        EvasionSlotHighlightedNormalSprite.IsVisible = false;

        switch (CurrentOpenEquipmentTab){
            case EquipmentTabID.ProjectileWeapon:
                WeaponASlotHighlightedOverlaySprite.IsVisible = true;
                WeaponBSlotHighlightedOverlaySprite.IsVisible = true;
                ShieldSlotHighlightedDisabledSprite.IsVisible = true;
                EvasionSlotHighlightedDisabledSprite.IsVisible = true;

                // Touching an item counts as seeing it, so it is removed from NewEquipment.
                // UpdateTabRosettes and RebuildScrollAreaContents at the end of this method then
                // drop its row and tab rosettes.
                PlayerCampaignData.Instance.NewEquipment.Remove(ProjectileWeaponsEquipable[dataBeenDragged.ItemIndex]);
                break;

            case EquipmentTabID.EnergyWeapon:
                WeaponASlotHighlightedOverlaySprite.IsVisible = true;
                WeaponBSlotHighlightedOverlaySprite.IsVisible = true;
                ShieldSlotHighlightedDisabledSprite.IsVisible = true;
                EvasionSlotHighlightedDisabledSprite.IsVisible = true;
                PlayerCampaignData.Instance.NewEquipment.Remove(EnergyWeaponsEquipable[dataBeenDragged.ItemIndex]);
                break;

            case EquipmentTabID.Shield:
                ShieldSlotHighlightedOverlaySprite.IsVisible = true;
                WeaponASlotHighlightedDisabledSprite.IsVisible = true;
                WeaponBSlotHighlightedDisabledSprite.IsVisible = true;
                EvasionSlotHighlightedDisabledSprite.IsVisible = true;
                PlayerCampaignData.Instance.NewEquipment.Remove(ShieldsEquipable[dataBeenDragged.ItemIndex]);
                break;

            case EquipmentTabID.Evasion:
                EvasionSlotHighlightedOverlaySprite.IsVisible = true;
                WeaponASlotHighlightedDisabledSprite.IsVisible = true;
                WeaponBSlotHighlightedDisabledSprite.IsVisible = true;
                ShieldSlotHighlightedDisabledSprite.IsVisible = true;
                PlayerCampaignData.Instance.NewEquipment.Remove(MovementSysEquipable[dataBeenDragged.ItemIndex]);
                break;
        }
        
        // The row itself travels as the drag data, so OnDropEquipmentOnSlot can read its
        // ItemIndex.
        dragEvent.Data = dataBeenDragged;
        dragEvent.State = dfDragDropState.Dragging;
        dragEvent.Use();

        ItemCurrentlyBeenDragged = new DraggedItemData();
        ItemCurrentlyBeenDragged.ButtonBeenDragged = dataBeenDragged.PanelButton;
        ItemCurrentlyBeenDragged.SpriteBeenDragged = dataBeenDragged.EquipmentIcon;

        // Moves the icon and button under DragAttachPanel, and BringToFront below raises them. The
        // positions read right after the move are their positions inside that panel, which become
        // the return target after the drop.
        DragAttachPanel.AddControl(ItemCurrentlyBeenDragged.SpriteBeenDragged);
        DragAttachPanel.AddControl(ItemCurrentlyBeenDragged.ButtonBeenDragged);

        dataBeenDragged.ButtonOriginalPosOnDialogControl = ItemCurrentlyBeenDragged.ButtonBeenDragged.RelativePosition;
        dataBeenDragged.SpriteOriginalPosOnDialogControl = ItemCurrentlyBeenDragged.SpriteBeenDragged.RelativePosition;
        // Both controls are made non-interactive for the length of the drag. ItemButtonDragEnd
        // turns them back on.
        ItemCurrentlyBeenDragged.SpriteBeenDragged.IsInteractive = false;
        ItemCurrentlyBeenDragged.ButtonBeenDragged.IsInteractive = false;
        ItemCurrentlyBeenDragged.SpriteBeenDragged.BringToFront();
        ItemCurrentlyBeenDragged.ButtonBeenDragged.BringToFront();
        SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIPickUpItemToEquip);

        //Disable all tooltips while we're dragging something(We can still get them to trigger but it looks ugly as hell)
        WeaponAToolTipData.ActivateToolTipOnHover = false;
        WeaponBToolTipData.ActivateToolTipOnHover = false;
        ShieldToolTipData.ActivateToolTipOnHover = false;
        EvasionToolTipData.ActivateToolTipOnHover = false;
        // Every row's tooltips are switched off, including rows that are currently blank.
        for (int i = 0; i < ScrollListItems.Count; i++){
            ScrollListItems[i].WeaponToolTipData.ActivateToolTipOnHover = false;
            ScrollListItems[i].ShieldToolTipData.ActivateToolTipOnHover = false;
            ScrollListItems[i].MovementToolTipData.ActivateToolTipOnHover = false;
        }

        // Refreshes the tab rosettes and row rosettes after the NewEquipment removal above.
        UpdateTabRosettes();

        RebuildScrollAreaContents();
    }
    /// <summary>
    /// Restores the rest overlay state, makes the dragged controls interactive again and re-enables
    /// every tooltip. It expects ItemCurrentlyBeenDragged to have been set by ItemButtonDragStart.
    /// Clearing that field is what makes UpdateDialog start moving the button and icon back.
    /// </summary>
    private void ItemButtonDragEnd(dfControl control, dfDragEventArgs dragEvent) {        
        WeaponASlotHighlightedOverlaySprite.IsVisible = false;
        WeaponBSlotHighlightedOverlaySprite.IsVisible = false;
        ShieldSlotHighlightedOverlaySprite.IsVisible = false;
        EvasionSlotHighlightedOverlaySprite.IsVisible = false;
        WeaponASlotHighlightedDisabledSprite.IsVisible = false;
        WeaponBSlotHighlightedDisabledSprite.IsVisible = false;
        ShieldSlotHighlightedDisabledSprite.IsVisible = false;
        EvasionSlotHighlightedDisabledSprite.IsVisible = false;
        WeaponASlotHighlightedNormalSprite.IsVisible = true;
        WeaponBSlotHighlightedNormalSprite.IsVisible = true;
        ShieldSlotHighlightedNormalSprite.IsVisible = true;
        EvasionSlotHighlightedNormalSprite.IsVisible = true;

        ItemCurrentlyBeenDragged.SpriteBeenDragged.IsInteractive = true;
        ItemCurrentlyBeenDragged.ButtonBeenDragged.IsInteractive = true;
        ItemCurrentlyBeenDragged = null;

        //Re-enable all tooltips now that the dragging has finished
        WeaponAToolTipData.ActivateToolTipOnHover = true;
        WeaponBToolTipData.ActivateToolTipOnHover = true;
        ShieldToolTipData.ActivateToolTipOnHover = true;
        EvasionToolTipData.ActivateToolTipOnHover = true;
        for (int i = 0; i < ScrollListItems.Count; i++) {
            ScrollListItems[i].WeaponToolTipData.ActivateToolTipOnHover = true;
            ScrollListItems[i].ShieldToolTipData.ActivateToolTipOnHover = true;
            ScrollListItems[i].MovementToolTipData.ActivateToolTipOnHover = true;
        }

        dragEvent.Use();//We need to use it to signal to the system that an item has been dropped
    }

    //Functions called when we need to interact with the buttons of the item rows
    private void ItemButtonMouseDown(dfControl control, dfMouseEventArgs mouseEvent) {
        // Marks presses on a row's button as used.
        mouseEvent.Use();
    }
    private void ItemButtonMouseMove(dfControl control, dfMouseEventArgs mouseEvent) {
        mouseEvent.Use();
    }
    /// <summary>
    /// Uses the wheel event only while some row's button is still parented to DragAttachPanel, that
    /// is, during a drag or while it is returning. Otherwise the event is left alone so the list
    /// scrolls normally.
    /// </summary>
    private void ItemButtonMouseWheel(dfControl control, dfMouseEventArgs mouseEvent) {
        for (int i = 0; i < ScrollListItems.Count; i++) {
            if (ScrollListItems[i].PanelButton.Parent == DragAttachPanel) {
                mouseEvent.Use();
                break;
            }
        }
    }

    //Function called when the scroll position changes
    private void ScrollPanel_ScrollPositionChanged(dfControl control, Vector2 value) {
        // Passes OnScrollAreaMove the change since the last handled position. Only x is copied
        // here; OnScrollAreaMove advances prevScrollValue.y in whole steps, so any leftover below
        // one step carries into the next difference.
        OnScrollAreaMove(value - prevScrollValue);
        prevScrollValue.x = value.x;
    }

    //Per-frame update function
    protected override void UpdateDialog() {
        // Slot icons and tooltips are refreshed every frame from the working fields, so a drop
        // shows at once. This requires all four fitted definitions to be non-null.
        WeaponAEquipSlot.Texture = WeaponAEquipped.WeaponIcon;
        WeaponBEquipSlot.Texture = WeaponBEquipped.WeaponIcon;
        ShieldEquipSlot.Texture = ShieldEquipped.ShieldIcon;
        EvasionEquipSlot.Texture = MovementSysEquipped.MovementIcon;

        WeaponAToolTipData.SetTooltipDataAsUnequippedWeapon(WeaponAEquipped);
        WeaponBToolTipData.SetTooltipDataAsUnequippedWeapon(WeaponBEquipped);
        ShieldToolTipData.SetTooltipDataAsUnequippedShield(ShieldEquipped);
        EvasionToolTipData.SetTooltipDataAsUnequippedMovement(MovementSysEquipped);

        //Toggle the particle systems
        if (ItemCurrentlyBeenDragged!=null){
            switch (CurrentOpenEquipmentTab){
                case EquipmentTabID.EnergyWeapon:
                case EquipmentTabID.ProjectileWeapon:
                    WeaponAbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityASlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime*8);
                    WeaponAbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityBSlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime*8);
                    ShieldAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(ShieldAbilitySlotParticleHighlight.ParticleOpacity- GlobalSystemsUpdater.ClampedDeltaTime*8);
                    EvasionAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(EvasionAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime*8);
                    break;

                case EquipmentTabID.Shield:
                    ShieldAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(ShieldAbilitySlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8);
                    WeaponAbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
                    WeaponAbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityBSlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
                    EvasionAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(EvasionAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
                    break;

                case EquipmentTabID.Evasion:
                    EvasionAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(EvasionAbilitySlotParticleHighlight.ParticleOpacity + GlobalSystemsUpdater.ClampedDeltaTime * 8);
                    WeaponAbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
                    WeaponAbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityBSlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
                    ShieldAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(ShieldAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
                    break;
            }
        }else{
            // With nothing being dragged, every slot particle fades out at the same rate.
            WeaponAbilityASlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityASlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
            WeaponAbilityBSlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(WeaponAbilityBSlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
            ShieldAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(ShieldAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
            EvasionAbilitySlotParticleHighlight.ParticleOpacity = Mathf.Clamp01(EvasionAbilitySlotParticleHighlight.ParticleOpacity - GlobalSystemsUpdater.ClampedDeltaTime * 8);
        }

        for (int i = 0; i < ScrollListItems.Count; i++)
        {
            // Every row's tooltip receives the current fitting each frame, including the drop just
            // made.
            ScrollListItems[i].WeaponToolTipData.SetEquippedWeaponAData(WeaponAEquipped);
            ScrollListItems[i].WeaponToolTipData.SetEquippedWeaponBData(WeaponBEquipped);
            ScrollListItems[i].ShieldToolTipData.SetEquippedShieldData(ShieldEquipped);
            ScrollListItems[i].MovementToolTipData.SetEquippedMovementData(MovementSysEquipped);

            Vector2 buttonMoveTargetRelativePos;
            Vector2 spriteMoveTargetRelativePos;

            //If we're currently dragging the button, move the button to the mouse position
            if (ItemCurrentlyBeenDragged != null && ScrollListItems[i].PanelButton == ItemCurrentlyBeenDragged.ButtonBeenDragged) {
                // The target centres the control on the cursor: the mouse in GUI coordinates minus
                // half the control's size, scaled by lossyScale. For example, a 100 by 40 button
                // at scale 1 with the cursor at (500,300) targets (450,280).
                buttonMoveTargetRelativePos = ScrollListItems[i].PanelButton.GetManager().ScreenToGui(Input.mousePosition) -
                    new Vector2(
                        ScrollListItems[i].PanelButton.Width * 0.5f * ScrollListItems[i].PanelButton.transform.lossyScale.x,
                        ScrollListItems[i].PanelButton.Height * 0.5f * ScrollListItems[i].PanelButton.transform.lossyScale.y);
                spriteMoveTargetRelativePos = ScrollListItems[i].EquipmentIcon.GetManager().ScreenToGui(Input.mousePosition) -
                  new Vector2(
                      ScrollListItems[i].EquipmentIcon.Width * 0.5f * ScrollListItems[i].EquipmentIcon.transform.lossyScale.x,
                      ScrollListItems[i].EquipmentIcon.Height * 0.5f * ScrollListItems[i].EquipmentIcon.transform.lossyScale.y);
            } else {
                // When the row is not being dragged, the target is its rest spot inside the row,
                // unless the button is still under DragAttachPanel.
                buttonMoveTargetRelativePos = ScrollListItems[i].ButtonOriginalPos;
                spriteMoveTargetRelativePos = ScrollListItems[i].SpriteOriginalPos;
                //If the button has an attached parent, and we are close to the original position with it, attach to its original parent
                if (ScrollListItems[i].PanelButton.Parent == DragAttachPanel) {
                    // While detached, the button heads for its start position in DragAttachPanel
                    // and is reattached once its squared distance is under 50, about 7.07 units.
                    // Button and icon then jump to their rest spots in the row.
                    Vector2 distFromOriginalPosOnDialogControl = ScrollListItems[i].ButtonOriginalPosOnDialogControl - new Vector2(ScrollListItems[i].PanelButton.RelativePosition.x, ScrollListItems[i].PanelButton.RelativePosition.y);
                    if (distFromOriginalPosOnDialogControl.sqrMagnitude < 50) {
                        ScrollListItems[i].ButtonAndSpriteParent.AddControl(ScrollListItems[i].PanelButton);
                        ScrollListItems[i].ButtonAndSpriteParent.AddControl(ScrollListItems[i].EquipmentIcon);

                        ScrollListItems[i].PanelButton.RelativePosition = ScrollListItems[i].ButtonOriginalPos;
                        ScrollListItems[i].EquipmentIcon.RelativePosition = ScrollListItems[i].SpriteOriginalPos;
                    } else {
                        buttonMoveTargetRelativePos = ScrollListItems[i].ButtonOriginalPosOnDialogControl;
                        spriteMoveTargetRelativePos = ScrollListItems[i].SpriteOriginalPosOnDialogControl;
                    }
                }
            }

            // Eases each control toward its target by 15 times ClampedDeltaTime of the remaining
            // gap per frame. At a delta of 0.02 that is 30 percent; Vector2.Lerp clamps anything
            // above 1 to landing on the target.
            ScrollListItems[i].PanelButton.RelativePosition = Vector2.Lerp(ScrollListItems[i].PanelButton.RelativePosition, buttonMoveTargetRelativePos, 15 * GlobalSystemsUpdater.ClampedDeltaTime);
            ScrollListItems[i].EquipmentIcon.RelativePosition = Vector2.Lerp(ScrollListItems[i].EquipmentIcon.RelativePosition, spriteMoveTargetRelativePos, 15 * GlobalSystemsUpdater.ClampedDeltaTime);
        }
    }

    //Called before dialog is shown on screen.
    protected override void OnBeforeShowDialog() {
        // The lists are cleared and refilled from the owned items on every show, so items gained
        // since the last opening appear.
        ProjectileWeaponsEquipable.Clear();
        EnergyWeaponsEquipable.Clear();
        ShieldsEquipable.Clear();
        MovementSysEquipable.Clear();
        for (int i = 0; i < PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Count; i++) {
            // Weapons whose type is neither Energy nor Projectile go into neither list.
            switch (PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList[i].WeaponType) {
                case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
                    EnergyWeaponsEquipable.Add(PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList[i]);
                    break;
                case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
                    ProjectileWeaponsEquipable.Add(PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList[i]);
                    break;
            }
        }

        for (int i = 0; i < PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList.Count; i++) {
            ShieldsEquipable.Add(PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList[i]);
        }

        for (int i = 0; i < PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList.Count; i++) {
            MovementSysEquipable.Add(PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList[i]);
        }

        //Sort all the item lists by category, level, then rarity
        var weaponRarityOrder = new Dictionary<WeaponSubsystemDefinition.WeaponSubsystemRarity,int>() {
          { WeaponSubsystemDefinition.WeaponSubsystemRarity.Rare, 0 },
          { WeaponSubsystemDefinition.WeaponSubsystemRarity.Common, 1 },
        };

        // Sorts by ascending category, then by level with the highest first, then Rare before
        // Common. For example, two same-category weapons at levels 3 and 5 list the level 5 first,
        // and at equal level a Rare precedes a Common. Only Rare and Common are mapped, so any
        // other rarity would make the dictionary lookup throw.
        ProjectileWeaponsEquipable = ProjectileWeaponsEquipable.OrderBy(x => x.WeaponCategoryForGlobalUnlocks).ThenByDescending(x => x.WeaponSystemLevel).ThenBy(x => weaponRarityOrder[x.WeaponRarity]).ToList();
        EnergyWeaponsEquipable = EnergyWeaponsEquipable.OrderBy(x => x.WeaponCategoryForGlobalUnlocks).ThenByDescending(x => x.WeaponSystemLevel).ThenBy(x => weaponRarityOrder[x.WeaponRarity]).ToList();

        // Maps shield rarities to sort keys, with Rare first and Common second. The same lookup
        // rule applies: an unmapped rarity throws.
        var shieldRarityOrder = new Dictionary<ShieldSubsystemDefinition.ShieldSubsystemRarity,int>() {
          { ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare, 0 },
          { ShieldSubsystemDefinition.ShieldSubsystemRarity.Common, 1 },
        };
        // Maps shield types to sort keys, with energy shields before armour.
        var shieldTypeOrder = new Dictionary<ShieldSubsystemDefinition.ShieldType,int>() {
          { ShieldSubsystemDefinition.ShieldType.EnergyShield, 0 },
          { ShieldSubsystemDefinition.ShieldType.Armor, 1 },
        };
        // Shields are grouped by type first, energy shields before armour, then ordered the same
        // way as weapons within each group.
        ShieldsEquipable = ShieldsEquipable.OrderBy(x => shieldTypeOrder[x.ShieldSystemType]).ThenBy(x => x.ShieldCategoryForGlobalUnlocks).ThenByDescending(x => x.ShieldSystemLevel).ThenBy(x => shieldRarityOrder[x.ShieldRarity]).ToList();

        var movementRarityOrder = new Dictionary<MovementSubsystemDefinition.MovementSubsystemRarity, int>() {
          { MovementSubsystemDefinition.MovementSubsystemRarity.Rare, 0 },
          { MovementSubsystemDefinition.MovementSubsystemRarity.Common, 1 },
        };
        // Evasion systems use the weapon ordering: category, highest level first, then Rare before
        // Common.
        MovementSysEquipable = MovementSysEquipable.OrderBy(x => x.MovementCategoryForGlobalUnlocks).ThenByDescending(x => x.MovementSystemLevel).ThenBy(x => movementRarityOrder[x.MovementRarity]).ToList();
        
        // The working fitting comes from the mech data. Nothing is written back until
        // OnBeforeHideDialog runs with saveChanges set.
        WeaponAEquipped = PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition;
        WeaponBEquipped = PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition;
        ShieldEquipped = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_Definition;
        MovementSysEquipped = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_Definition;

        // Rebuilds the rows for whichever tab is open, with indices back at the top.
        ResetScrollPanel();

        SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuIn);

		IroncastPortrait.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_Chassis.MechIcon;

        // Snapshot that OnBeforeHideDialog uses to decide whether to save.
        numNewEquipment = PlayerCampaignData.Instance.NewEquipment.Count;

        UpdateTabRosettes();
    }
    // Called before the dialog close animation, with information on whether the player is pressing a 'Save button'
    protected override void OnBeforeHideDialog(bool saveChanges) {
        // The fitting is written back only when saving. NewEquipment is emptied either way, so
        // every item counts as seen once the dialog closes.
        bool saveCampaignData = false;

        if (saveChanges) {
            PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition = WeaponAEquipped;
            PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition = WeaponBEquipped;
            PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_Definition = ShieldEquipped;
            PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_Definition = MovementSysEquipped;
            saveCampaignData = true;
        }

        PlayerCampaignData.Instance.NewEquipment.Clear();
        
        // The list is empty at this point, so this is true whenever NewEquipment held entries at
        // show time. For example, 2 new items at opening force a save even when changes are
        // discarded.
        if (numNewEquipment != PlayerCampaignData.Instance.NewEquipment.Count)
            saveCampaignData = true;
        
        if (saveCampaignData) {
            SaveSystem.Instance.SaveCampaignData();
        }
        SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuOut);
    }

    //Function that places our scroll area back to its beginning position - set up when the tab on the dialog changes
    private void ResetScrollPanel() {
        // The scroll origin and prevScrollValue go back to zero together, so the next scroll
        // difference starts fresh. The loop then sets row i to y = ItemPanel.Height*i and
        // ItemIndex i, whatever scroll handling ran before.
        ScrollPanel.ScrollPosition = Vector2.zero;
        prevScrollValue = Vector2.zero;
        for (int i = 0; i < ScrollListItems.Count; ++i) {
            ScrollListItems[i].MainPanel.RelativePosition = new Vector3(ScrollListItems[i].MainPanel.RelativePosition.x, ItemPanel.Height * i, ScrollListItems[i].MainPanel.RelativePosition.z);
            ScrollListItems[i].ItemIndex = i;
        }
        RebuildScrollAreaContents();
        
        SetScrollAreaSize();
    }

    //Function used to re-arrange the elements in the scroll area
    private void RebuildScrollAreaContents() {
        // Each row is refilled from the open tab's list using its current ItemIndex. Rows outside
        // the list are blanked.
        for (int i = 0; i < ScrollListItems.Count; ++i)
        {
            switch (CurrentOpenEquipmentTab)
            {
                case EquipmentTabID.EnergyWeapon:
                    SetUpWeaponItem(ScrollListItems[i], EnergyWeaponsEquipable);
                    break;

                case EquipmentTabID.ProjectileWeapon:
                    SetUpWeaponItem(ScrollListItems[i], ProjectileWeaponsEquipable);
                    break;

                case EquipmentTabID.Shield:
                    SetUpShieldItem(ScrollListItems[i], ShieldsEquipable);
                    break;

                case EquipmentTabID.Evasion:
                    SetUpMovementItem(ScrollListItems[i], MovementSysEquipable);
                    break;
            }

        }
        SetScrollAreaSize();
    }

    //Function used to establish the size of the scroll area
    private void SetScrollAreaSize() {
        // Counts items in the open tab's list only. An empty list gives 0, and the panel height
        // below then sets the size.
        int numItems = 0;
        switch (CurrentOpenEquipmentTab)
        {
            case EquipmentTabID.EnergyWeapon:
                numItems = EnergyWeaponsEquipable.Count;
                break;
            case EquipmentTabID.ProjectileWeapon:
                numItems = ProjectileWeaponsEquipable.Count;
                break;
            case EquipmentTabID.Shield:
                numItems = ShieldsEquipable.Count;
                break;
            case EquipmentTabID.Evasion:
                numItems = MovementSysEquipable.Count;
                break;
        }
        //The scroll area size is the number of items times the height of a a single item
        float scrollAreaSize = Mathf.Max(numItems*ItemPanel.Height, ScrollPanel.Size.y);
        // The scroll height never drops below the panel's own height. For example, with rows 80
        // high, 5 items give 400; 2 items give 160, so a panel 240 high wins and there is nothing
        // to scroll. Only the y component is overridden.
        ScrollPanel.ScrollAreaOverride = new Vector2(ScrollPanel.ScrollAreaOverride.x, scrollAreaSize);
    }

    //Function used to re-arrange the elements in the scroll area after a scroll event
    private Vector2 prevScrollValue =Vector2.zero;
    /// <summary>
    /// Recycles rows in whole ScrollWheelAmount steps. Each step moves every row one step in the
    /// scroll direction and shifts its ItemIndex by one, then all rows are refilled. For example,
    /// with a step of 20 and a change of +45, two steps run: rows move +40, indices +2 and
    /// prevScrollValue.y +40, and the leftover 5 reappears in the next difference.
    /// </summary>
    private void OnScrollAreaMove(Vector2 posChange) {
        // A change with no vertical part, such as one in x only, ends here.
        if (posChange.y==0)
            return;

        bool scrollUp = posChange.y<0;//Scroll up will be negative, because we're moving our window "down" AKA elements "upwards" from its perspective
        float distanceMoving = Mathf.Abs(posChange.y);
        // A change smaller than one step moves no rows but still triggers the refill below.
        while (distanceMoving >= ScrollPanel.ScrollWheelAmount) {
            for (int i = 0; i < ScrollListItems.Count; ++i) {
                ScrollListItems[i].MainPanel.RelativePosition = new Vector3(ScrollListItems[i].MainPanel.RelativePosition.x, ScrollListItems[i].MainPanel.RelativePosition.y + ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y), ScrollListItems[i].MainPanel.RelativePosition.z);
                ScrollListItems[i].ItemIndex += scrollUp ? -1 : 1;                
            }

            distanceMoving -= ScrollPanel.ScrollWheelAmount;
            prevScrollValue.y += ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y);
        }
        RebuildScrollAreaContents();
    }

    //Functions that set up the type of data we need to show in the scroll area(there's a different one per type of data)
    private void SetUpWeaponItem(ItemElements itemToPopulate, List<WeaponSubsystemDefinition> weaponList) {
        //If we wouldn't show anything, make it blank so we don't duplicate items
        if (itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= weaponList.Count) {
            // Rows whose index is below 0 or at or past Count are blanked: common background,
            // every element hidden, rare particles off and all tooltips cleared, so the blank row
            // shows nothing on hover.
            itemToPopulate.MainPanel.BackgroundSprite = CommonItemBackingName;
            itemToPopulate.PanelButton.IsVisible = false;
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.EquipmentManifacturer.IsVisible = false;
            itemToPopulate.RarityAndTypeLabel.IsVisible = false;
            itemToPopulate.KeyStatLabel.IsVisible = false;
            itemToPopulate.KeyStatValue.IsVisible = false;
            itemToPopulate.EquipmentIcon.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
            itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0;
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
            return;
        }
        //Otherwise, show some items
        itemToPopulate.PanelButton.IsVisible = true;
        // The name labels are not made visible here; the NewEquipment check below picks which one
        // shows.
        itemToPopulate.EquipmentManifacturer.IsVisible = true;
        itemToPopulate.RarityAndTypeLabel.IsVisible = true;
        itemToPopulate.KeyStatLabel.IsVisible = true;
        itemToPopulate.KeyStatValue.IsVisible = true;
        itemToPopulate.EquipmentIcon.IsVisible = true;        

        WeaponSubsystemDefinition currentItem = weaponList[itemToPopulate.ItemIndex];
        // Only the weapon tooltip receives the item. The other two are given null because the
        // row's button carries all three components.
        itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(currentItem);
        itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
        itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);

        itemToPopulate.EquipmentManifacturer.Text = currentItem.WeaponManufacturerName;

        // Items still in NewEquipment show the rosette and the name label laid out with it.
        if (PlayerCampaignData.Instance.NewEquipment.Contains(currentItem)) {
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = true;
            itemToPopulate.NewItemRosette.IsVisible = true;
        }else {
            itemToPopulate.EquipmentName.IsVisible = true;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
        }

        string backgroundSprite = string.Empty;
        string equipmentType = string.Empty;
        string textColor = string.Empty;
        // Rarity chooses the name format, type text, text colour, background and rare particle.
        // Rare names are wrapped in a colour tag built from RateItemTextColor, while common type
        // lines use white.
        switch (currentItem.WeaponRarity)
        {
            case WeaponSubsystemDefinition.WeaponSubsystemRarity.Common:
                // The Equipped suffix appears when the item is the one in slot A or slot B,
                // compared by reference.
                itemToPopulate.EquipmentName.Text = string.Format("{0} {1}",
                    currentItem.WeaponSystemName, (currentItem == WeaponAEquipped || currentItem == WeaponBEquipped) ? "(" + EquippedLocText.GetLocalisedString() + ")" : string.Empty);
                itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;
                switch (currentItem.WeaponType)
                {
                    case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
                        equipmentType = CommonEnergyWeaponLocText.GetLocalisedString();
                        break;

                    case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
                        equipmentType = CommonProjectileWeaponLocText.GetLocalisedString();
                        break;
                }
                textColor = "FFFFFF";
                backgroundSprite = CommonItemBackingName;
                itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0;
                break;

            case WeaponSubsystemDefinition.WeaponSubsystemRarity.Rare:
                itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}{2}[/color]", GameUtils.ColorToHex(RateItemTextColor),
                    currentItem.WeaponSystemName, (currentItem == WeaponAEquipped || currentItem == WeaponBEquipped) ? "(" + EquippedLocText.GetLocalisedString() + ")" : string.Empty);
                itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;
                switch (currentItem.WeaponType)
                {
                    case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
                        equipmentType = RareEnergyWeaponLocText.GetLocalisedString();
                        break;

                    case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
                        equipmentType = RareProjectileWeaponLocText.GetLocalisedString();
                        break;
                }
                textColor = GameUtils.ColorToHex(RateItemTextColor);
                backgroundSprite = RareItemBackingName;
                itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1;
                break;
        }
        // A fitted item's background overrides its rarity background.
        itemToPopulate.MainPanel.BackgroundSprite = (currentItem == WeaponAEquipped || currentItem == WeaponBEquipped) ? EquippedItemBackingName : backgroundSprite;
        itemToPopulate.RarityAndTypeLabel.Text = string.Format("[color #{0}]{1}[/color]",textColor,equipmentType);
        itemToPopulate.EquipmentIcon.Texture = currentItem.WeaponIcon;
        itemToPopulate.KeyStatLabel.Text = AverageDamageLocText.GetLocalisedString();
        // The key stat is the integer average damage from CalculateAvgDamageForWeaponSystem.
        itemToPopulate.KeyStatValue.Text =string.Format("{0}",CalculateAvgDamageForWeaponSystem(currentItem));
    }
    /// <summary>
    /// Fills a row the same way as SetUpWeaponItem. Here the Equipped check compares only with
    /// ShieldEquipped, and the type line and key stat depend on ShieldSystemType.
    /// </summary>
    private void SetUpShieldItem(ItemElements itemToPopulate, List<ShieldSubsystemDefinition> shieldList) {
        //If we wouldn't show anything, make it blank so we don't duplicate items
        if (itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= shieldList.Count) {
            itemToPopulate.MainPanel.BackgroundSprite = CommonItemBackingName;
            itemToPopulate.PanelButton.IsVisible = false;
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.EquipmentManifacturer.IsVisible = false;
            itemToPopulate.RarityAndTypeLabel.IsVisible = false;
            itemToPopulate.KeyStatLabel.IsVisible = false;
            itemToPopulate.KeyStatValue.IsVisible = false;
            itemToPopulate.EquipmentIcon.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
            itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0;
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
            return;
        }
        //Otherwise, show some items
        itemToPopulate.PanelButton.IsVisible = true;
        itemToPopulate.EquipmentManifacturer.IsVisible = true;
        itemToPopulate.RarityAndTypeLabel.IsVisible = true;
        itemToPopulate.KeyStatLabel.IsVisible = true;
        itemToPopulate.KeyStatValue.IsVisible = true;
        itemToPopulate.EquipmentIcon.IsVisible = true;        

        ShieldSubsystemDefinition currentItem = shieldList[itemToPopulate.ItemIndex];
        itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
        itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(currentItem);
        itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);

        itemToPopulate.EquipmentManifacturer.Text = currentItem.ShieldManufacturerName;

        if (PlayerCampaignData.Instance.NewEquipment.Contains(currentItem)) {
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = true;
            itemToPopulate.NewItemRosette.IsVisible = true;
        }else {
            itemToPopulate.EquipmentName.IsVisible = true;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
        }

        string backgroundSprite = string.Empty;
        string equipmentType = string.Empty;
        string textColor = string.Empty;
        // Rarity sets the name, colour, background and particle; the type text is chosen
        // separately below because it also depends on the shield type.
        switch (currentItem.ShieldRarity) {
            case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
                itemToPopulate.EquipmentName.Text = string.Format("{0} {1}",
                    currentItem.ShieldSystemName, currentItem == ShieldEquipped ? "(" + EquippedLocText.GetLocalisedString() + ")" : string.Empty);
                itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;

                textColor = "FFFFFF";
                backgroundSprite = CommonItemBackingName;
                itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0;
                break;

            case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
                itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}{2}[/color]", GameUtils.ColorToHex(RateItemTextColor),
                    currentItem.ShieldSystemName, currentItem == ShieldEquipped ? "(" + EquippedLocText.GetLocalisedString() + ")" : string.Empty);
                itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;

                textColor = GameUtils.ColorToHex(RateItemTextColor);
                backgroundSprite = RareItemBackingName;
                itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1;
                break;
        }
        
        // Energy shields show the highest value in ShieldValueAtLevel. Armour shows
        // ArmorPercentageRating with a percent sign, so 25 becomes 25%.
        switch (currentItem.ShieldSystemType) {
            case ShieldSubsystemDefinition.ShieldType.EnergyShield:
                switch (currentItem.ShieldRarity) {
                    case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
                        equipmentType = CommonShieldLocText.GetLocalisedString();
                        break;

                    case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
                        equipmentType = RareShieldLocText.GetLocalisedString();
                        break;
                }
                itemToPopulate.KeyStatLabel.Text = MaxDefenseLocText.GetLocalisedString();
                itemToPopulate.KeyStatValue.Text = string.Format("{0}", CalculateMaxShieldForMovementSystem(currentItem));
                break;

            case ShieldSubsystemDefinition.ShieldType.Armor:
                switch (currentItem.ShieldRarity) {
                    case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
                        equipmentType = CommonArmourLocText.GetLocalisedString();
                        break;

                    case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
                        equipmentType = RareArmourLocText.GetLocalisedString();
                        break;
                }
                itemToPopulate.KeyStatLabel.Text = DamageReductionLocText.GetLocalisedString();
                itemToPopulate.KeyStatValue.Text = string.Format("{0}%", currentItem.ArmorPercentageRating);
                break;
        }        
        itemToPopulate.MainPanel.BackgroundSprite = (currentItem == ShieldEquipped) ? EquippedItemBackingName : backgroundSprite;
        itemToPopulate.RarityAndTypeLabel.Text = string.Format("[color #{0}]{1}[/color]", textColor, equipmentType);
        itemToPopulate.EquipmentIcon.Texture = currentItem.ShieldIcon;
    }
    /// <summary>
    /// Fills a row the same way for movement items. The type line is always a drive label, and the
    /// key stat is the best evasion percentage.
    /// </summary>
    private void SetUpMovementItem(ItemElements itemToPopulate, List<MovementSubsystemDefinition> movementList) {
        //If we wouldn't show anything, make it blank so we don't duplicate items
        if (itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= movementList.Count) {
            itemToPopulate.MainPanel.BackgroundSprite = CommonItemBackingName;
            itemToPopulate.PanelButton.IsVisible = false;
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.EquipmentManifacturer.IsVisible = false;
            itemToPopulate.RarityAndTypeLabel.IsVisible = false;
            itemToPopulate.KeyStatLabel.IsVisible = false;
            itemToPopulate.KeyStatValue.IsVisible = false;
            itemToPopulate.EquipmentIcon.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
            itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0;
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
            return;
        }
        //Otherwise, show some items
        itemToPopulate.PanelButton.IsVisible = true;
        itemToPopulate.EquipmentManifacturer.IsVisible = true;
        itemToPopulate.RarityAndTypeLabel.IsVisible = true;
        itemToPopulate.KeyStatLabel.IsVisible = true;
        itemToPopulate.KeyStatValue.IsVisible = true;
        itemToPopulate.EquipmentIcon.IsVisible = true;        

        MovementSubsystemDefinition currentItem = movementList[itemToPopulate.ItemIndex];
        itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
        itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
        itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(currentItem);

        itemToPopulate.EquipmentManifacturer.Text = currentItem.MovementManufacturerName;

        if (PlayerCampaignData.Instance.NewEquipment.Contains(currentItem)) {
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = true;
            itemToPopulate.NewItemRosette.IsVisible = true;
        }else {
            itemToPopulate.EquipmentName.IsVisible = true;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;
        }

        string backgroundSprite = string.Empty;
        string equipmentType = string.Empty;
        string textColor = string.Empty;
        // Common items get the common drive text in white; Rare items get the rare drive text in
        // the rare colour, the rare background and full particle opacity.
        switch (currentItem.MovementRarity) {
            case MovementSubsystemDefinition.MovementSubsystemRarity.Common:
                itemToPopulate.EquipmentName.Text = string.Format("{0} {1}",
                    currentItem.MovementSystemName, currentItem == MovementSysEquipped ? "(" + EquippedLocText.GetLocalisedString() + ")" : string.Empty);
                itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;

                equipmentType = CommonDriveLocText.GetLocalisedString();
                textColor = "FFFFFF";
                backgroundSprite = CommonItemBackingName;
                itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0;
                break;

            case MovementSubsystemDefinition.MovementSubsystemRarity.Rare:
                itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}{2}[/color]", GameUtils.ColorToHex(RateItemTextColor),
                    currentItem.MovementSystemName, currentItem == MovementSysEquipped ? "(" + EquippedLocText.GetLocalisedString() + ")" : string.Empty);
                itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;

                equipmentType = RareDriveLocText.GetLocalisedString();
                textColor = GameUtils.ColorToHex(RateItemTextColor);
                backgroundSprite = RareItemBackingName;
                itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1;
                break;
        }
        itemToPopulate.MainPanel.BackgroundSprite = (currentItem == MovementSysEquipped) ? EquippedItemBackingName : backgroundSprite;
        itemToPopulate.RarityAndTypeLabel.Text = string.Format("[color #{0}]{1}[/color]", textColor, equipmentType);
        itemToPopulate.KeyStatLabel.Text = MaxEvasionLocText.GetLocalisedString();
        // For example, EvasionPercentageAtLevel values of 10, 25 and 40 over three levels show as
        // 40%.
        int percentageEvasion = CalculateMaxEvasionForMovementSystem(currentItem);
        itemToPopulate.KeyStatValue.Text = string.Format("{0}%", percentageEvasion);
        itemToPopulate.EquipmentIcon.Texture = currentItem.MovementIcon;
    }

    //Utility functions to calculate the stats displayed on each item row based on the currently selected tab (for weapons we calculate the average damage per use)
    private int CalculateAvgDamageForWeaponSystem(WeaponSubsystemDefinition weaponSystem) {
        // All three averages use integer division, which truncates. For example, DamagePerShot 3–6
        // gives 4, DamagePerShotToAllAreas 1–2 gives 1 and NumberOfShots 2–3 gives 2, so the
        // result is (4 + 4*1)*2 = 16. The all-areas damage is weighted by 4.
        int avgKineticDamagePerShot = (weaponSystem.DamagePerShot.MinVal + weaponSystem.DamagePerShot.MaxVal) / 2;
        int avgAllDamagePerShot = (weaponSystem.DamagePerShotToAllAreas.MinVal + weaponSystem.DamagePerShotToAllAreas.MaxVal) / 2;
        int avgNumOfShots = (weaponSystem.NumberOfShots.MinVal + weaponSystem.NumberOfShots.MaxVal) / 2;
        return (avgKineticDamagePerShot + (4 * avgAllDamagePerShot)) * avgNumOfShots;
    }
    private int CalculateMaxShieldForMovementSystem(ShieldSubsystemDefinition shieldSystem) {
        // Scans the first NumShieldLevels entries and keeps the largest, starting from 0. Zero
        // levels, or only negative values, give 0. NumShieldLevels must not exceed the length of
        // ShieldValueAtLevel.
        int maxShield = 0;
        for (int i = 0; i < shieldSystem.NumShieldLevels; i++) {
            maxShield = Mathf.Max(maxShield, shieldSystem.ShieldValueAtLevel[i]);
        }
        return maxShield;
    }
    private int CalculateMaxEvasionForMovementSystem(MovementSubsystemDefinition movementSystem) {
        // Same scan over EvasionPercentageAtLevel: the largest of the first NumMovementLevels
        // values, with 0 as the floor and the result for no levels.
        int maxEvasion = 0;
        for (int i = 0; i < movementSystem.NumMovementLevels; i++) {
            maxEvasion = Mathf.Max(maxEvasion, movementSystem.EvasionPercentageAtLevel[i]);
        }
        return maxEvasion;
    }

    //OnClick functions for the buttons that control what tab is open at any given time
    //Callback for when we press the projectile weapon tab button
    public void OnProjectileWeaponTabButton() {
        // Each tab callback only switches the tab. SetOpenEquipmentTab handles the highlights and
        // resets the list.
        SetOpenEquipmentTab(EquipmentTabID.ProjectileWeapon);
    }
    //Callback for when we press the energy weapon tab button
    public void OnEnergyWeaponTabButton() {
        SetOpenEquipmentTab(EquipmentTabID.EnergyWeapon);
    }
    //Callback for when we press the shield tab button
    public void OnShieldTabButton() {
        SetOpenEquipmentTab(EquipmentTabID.Shield);
    }
    //Callback for when we press the evasion tab button
    public void OnEvasionTabButton() {
        SetOpenEquipmentTab(EquipmentTabID.Evasion);
    }
}
