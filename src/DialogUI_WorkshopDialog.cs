/*
 * Runs a workshop dialog where the player spends scrap on subsystem blueprints (projectile
 * weapons, energy weapons, shields, movement systems) or on repeatable mech stat upgrades. Each
 * time the dialog is shown, the unlocked but unowned blueprints are copied out of
 * PlayerCampaignData, split into one list per tab and sorted. A fixed set of row panels cloned
 * from a hidden template is then filled from the open tab's list. Scrolling moves those same
 * panels and shifts each row's ItemIndex, so a few panels show any number of entries, and every
 * refill goes through RebuildScrollAreaContents. A clicked row's ItemIndex becomes the selection;
 * UpdateDialog prices it on the buy button, and OnBuySelectedItemButtonClicked charges for it,
 * saves and removes it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//! @class DialogUI_WorkshopDialog
//! @brief This class controls all of the elements and all of the gameplay mechanics of the workshop dialog, including spawning upgrades and equipment the player can buy
public class DialogUI_WorkshopDialog : DialogUIBase
{
    #region Script Inspector Members
    /// <summary>
    /// Number of row panels cloned from the template. Only these rows exist; scrolling reuses them
    /// by changing their ItemIndex instead of creating one panel per entry.
    /// </summary>
    private const int NumItemRowsToSpawn = 3;
    /// <summary>
    /// Colour for rare item names and for the rarity/type label of rare items. It is turned into
    /// hex with GameUtils.ColorToHex and inserted into [color #...] markup.
    /// </summary>
    public Color RateItemTextColor;
    /// <summary>
    /// Sprite name given to MainPanel.BackgroundSprite for common entries, empty placeholder rows
    /// and unselected upgrade rows.
    /// </summary>
    public string CommonItemBackingName;
    /// <summary>
    /// Sprite name given to MainPanel.BackgroundSprite for rare entries that are not selected.
    /// </summary>
    public string RareItemBackingName;
    /// <summary>
    /// Sprite name that replaces the rarity backing on whichever row's ItemIndex equals
    /// CurrentlySelectedItemIndex.
    /// </summary>
    public string SelectedItemBackingName;

    /// <summary>
    /// Icons for the five mech upgrade rows. SetUpUpgradeItem assigns them to MechUpgradeIcon by
    /// upgrade type; EquipmentIcon stays hidden on those rows.
    /// </summary>
    public Texture HealthUpgradeIcon;
    public Texture EnergyUpgradeIcon;
    public Texture AmmoUpgradeIcon;
    public Texture CoolantUpgradeIcon;
    public Texture RepairUpgradeIcon;
    #endregion
    //! @brief This is an enum of the currently available equipment tabs
    public enum EquipmentTabID
    {
        /// <summary>
        /// EnergyWeapon is the first member, so it is the enum's default value and the open tab
        /// until SetOpenEquipmentTab picks another.
        /// </summary>
        EnergyWeapon,
        ProjectileWeapon,
        Evasion,
        Shield,
        /// <summary>
        /// Unlike the other tabs, MechUpgrades has no list behind it. Its rows come from
        /// MechData.MechUpgradeType values and can be bought again and again.
        /// </summary>
        MechUpgrades
    }

    // The current tab will display all information corresponding to the tab that is currently open
    private EquipmentTabID CurrentOpenEquipmentTab
    {
        // Every switch on this value decides which buildable list, setup method, cost rule and row
        // count apply, so all of them must stay in step when a tab is added.
        get;
        set;
    }

    //! @brief This class groups console labels that are related to each other into one object to clean up the code
    private class ItemElements
    {
        // Main Panel to set the background sprite on
        public dfPanel MainPanel;
        //Item Background for the Tooltip
        public dfSprite ItemFrame;
        // Text labels
        public dfLabel EquipmentName;
        /// <summary>
        /// Second name label, shown in place of EquipmentName while the new-blueprint rosette is
        /// visible. Both labels are always given the same text.
        /// </summary>
        public dfLabel EquipmentNameWithNewRosette;
        /// <summary>
        /// Manufacturer label. Blank rows and upgrade rows hide it.
        /// </summary>
        public dfLabel EquipmentManifacturer;
        /// <summary>
        /// Shows the localized type text wrapped in [color #...] markup, white for common entries
        /// and RateItemTextColor for rare ones.
        /// </summary>
        public dfLabel RarityAndTypeLabel;
        /// <summary>
        /// Caption of the single headline stat. Its text changes per tab: average damage, max
        /// defense, damage reduction, max evasion or an upgrade stat.
        /// </summary>
        public dfLabel KeyStatLabel;
        /// <summary>
        /// Value for KeyStatLabel, formatted as a plain number, a percentage or a "+" amount
        /// depending on the tab.
        /// </summary>
        public dfLabel KeyStatValue;
        public dfLabel CostLabel;
        public dfLabel CostValue;
        /// <summary>
        /// Shown only for entries the player already owns, in place of the cost labels.
        /// </summary>
        public dfLabel InInventoryLabel;
        /// <summary>
        /// Click target for selecting the row. Every clone shares one handler, which finds the row
        /// by comparing this reference.
        /// </summary>
        public dfButton BackgroundItemButton;
        /// <summary>
        /// Blueprint icon for equipment rows. Mech upgrade rows hide it and use MechUpgradeIcon
        /// instead.
        /// </summary>
        public dfTextureSprite EquipmentIcon;
        //Tooltip data for the item
        public WeaponToolTipData WeaponToolTipData;
        /// <summary>
        /// All three tooltip data components come from the same ItemFrame child. Each setup call
        /// hands real data to at most one of them and passes null to the others.
        /// </summary>
        public ShieldToolTipData ShieldToolTipData;
        /// <summary>
        /// Gets a movement definition only on the Evasion tab; on every other tab it is passed
        /// null.
        /// </summary>
        public MovementToolTipData MovementToolTipData;
        // Particles to show if its an extremely rare item
        public UIParticleSystem RareItemParticleSystem;
        /// <summary>
        /// Visible only while the entry shown by this row is in PlayerCampaignData.NewBlueprints.
        /// </summary>
        public dfSprite NewItemRosette;
        /// <summary>
        /// Shown only on mech upgrade rows, where it holds one of the upgrade icon textures.
        /// </summary>
        public dfTextureSprite MechUpgradeIcon;
        // Index in list of items we will display, to make sure scrolling goes properly
        public int ItemIndex;
    }

    // List to hold all the console text  labels we generate that will end up being scrolled
    private List<ItemElements> ScrollListItems;

    // Method to init the Equipment Upgrade dialog to a given tab
    public void SetOpenEquipmentTab(EquipmentTabID newEquipmentSlot)
    {
        // Selects the tab. The highlights below make exactly one tab button show as highlighted.
        CurrentOpenEquipmentTab = newEquipmentSlot;

        ProjectileWeaponTabHightlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.ProjectileWeapon;
        EnergyWeaponTabHightlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.EnergyWeapon;
        ShieldTabHightlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.Shield;
        EvasionTabHightlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.Evasion;
        MechUpgradeTabHighlight.IsVisible = CurrentOpenEquipmentTab == EquipmentTabID.MechUpgrades;
        
        // A selection is an index into the previous tab's list or upgrade enum, so it is cleared
        // before the new tab's rows are built.
        CurrentlySelectedItemIndex = -1;
        // Scrolls back to the top, resets every row's ItemIndex to its slot number and refills the
        // rows from the new tab.
        ResetScrollPanel();
    }

    /// <summary>
    /// Count of new blueprints taken when the dialog is shown. OnBeforeHideDialog uses it to decide
    /// whether a save is needed after clearing the list.
    /// </summary>
    private int numNewBlueprints;

    /// <summary>
    /// Template row. It is hidden once the clones exist, but its Height still sets row spacing and
    /// scroll area size.
    /// </summary>
    private dfControl ItemPanel;
    /// <summary>
    /// Scroll container that the cloned rows sit in. Its ScrollPositionChanged event drives the row
    /// recycling, and its ScrollAreaOverride height is set from the entry count.
    /// </summary>
    private dfScrollPanel ScrollPanel;
    private dfButton ProjectileWeaponTabButton;
    private dfButton EnergyWeaponTabButton;
    private dfButton ShieldTabButton;
    private dfButton EvasionTabButton;
    private dfButton MechUpgradeTabButton;
    private dfControl ProjectileWeaponTabHightlight;
    private dfControl EnergyWeaponTabHightlight;
    private dfControl ShieldTabHightlight;
    private dfControl EvasionTabHightlight;
    private dfControl MechUpgradeTabHighlight;
    /// <summary>
    /// Tab "new" markers, updated by UpdateTabRosettes. The mech upgrade tab has no rosette.
    /// </summary>
    private dfControl ProjectileWeaponRosette;
    private dfControl EnergyWeaponTabRosette;
    private dfControl ShieldTabRosette;
    private dfControl EvasionTabRosette;

    /// <summary>
    /// Per-tab lists of buildable blueprints, refilled and sorted in OnBeforeShowDialog. Row
    /// ItemIndex values and CurrentlySelectedItemIndex are positions in the list of the open tab.
    /// </summary>
    private List<WeaponSubsystemDefinition> ProjectileWeaponsBuildable;
    private List<WeaponSubsystemDefinition> EnergyWeaponsBuildable;
    /// <summary>
    /// Holds both energy shields and armour. SetUpShieldItem tells them apart by ShieldSystemType.
    /// </summary>
    private List<ShieldSubsystemDefinition> ShieldsBuildable;
    private List<MovementSubsystemDefinition> MovementSysBuildable;

    /// <summary>
    /// Enabled and labelled in UpdateDialog according to the selection and the player's scrap. Its
    /// click leads to OnBuySelectedItemButtonClicked.
    /// </summary>
    private dfButton BuyButton;

    /// <summary>
    /// Shows the player mech chassis icon, refreshed each time the dialog is shown.
    /// </summary>
    private dfTextureSprite IroncastPortrait;

    /// <summary>
    /// Scroll position already applied to the rows. x is copied directly, while y only advances in
    /// whole ScrollWheelAmount steps inside OnScrollAreaMove, so any leftover part of a step is
    /// carried into the next scroll event.
    /// </summary>
    private Vector2 prevScrollValue = Vector2.zero;

    /// <summary>
    /// -1 means nothing is selected. Otherwise it is a position in the open tab's buildable list,
    /// or the numeric value of a MechData.MechUpgradeType on the upgrades tab.
    /// </summary>
    private int CurrentlySelectedItemIndex;

    /// <summary>
    /// Localized text handles created in InitDialogSpecific. Their strings are looked up with
    /// GetLocalisedString each time a row or the buy button is filled.
    /// </summary>
    private L11nId CommonProjectileWeaponLocText;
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

    private L11nId HangerWorkshopUpgradeTypeTextLocText;
    private L11nId HangerWorkshopHealthUpgradeNameLocText;
    private L11nId HangerWorkshopHealthUpgradeStatIncreaseTextLocText;
    private L11nId HangerWorkshopEnergyUpgradeNameLocText;
    private L11nId HangerWorkshopEnergyUpgradeStatIncreaseTextLocText;
    private L11nId HangerWorkshopAmmoUpgradeNameLocText;
    private L11nId HangerWorkshopAmmoUpgradeStatIncreaseTextLocText;
    private L11nId HangerWorkshopCoolantUpgradeNameLocText;
    private L11nId HangerWorkshopCoolantUpgradeStatIncreaseTextLocText;
    private L11nId HangerWorkshopRepairUpgradeNameLocText;
    private L11nId HangerWorkshopRepairUpgradeStatIncreaseTextLocText;
    private L11nId HangerWorkshopBuyScrapButtonTextLocText;
    /// <summary>
    /// Buy button text used when a selection costs more scrap than the player has.
    /// </summary>
    private L11nId HangerWorkshopNotEnoughScrapButtonTextLocText;
    /// <summary>
    /// Buy button text used when nothing is selected.
    /// </summary>
    private L11nId HangerWorkshopSelectASystemButtonTextLocText;

    //! @brief This function initializes and prepares the equipment to buy, upgrades to choose from, and sets up the buy button
    protected override void InitDialogSpecific()
    {
        //Fill in localized text
        CommonProjectileWeaponLocText = new L11nId("CommonProjectileWeaponType");
        // Each L11nId is built from a fixed key, and the text is only fetched later when rows are
        // filled.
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

        HangerWorkshopUpgradeTypeTextLocText = new L11nId("HangerWorkshopUpgradeTypeText");
        HangerWorkshopHealthUpgradeNameLocText = new L11nId("HangerWorkshopHealthUpgradeName");
        HangerWorkshopHealthUpgradeStatIncreaseTextLocText = new L11nId("HangerWorkshopHealthUpgradeStatIncreaseText");
        HangerWorkshopEnergyUpgradeNameLocText = new L11nId("HangerWorkshopEnergyUpgradeName");
        HangerWorkshopEnergyUpgradeStatIncreaseTextLocText = new L11nId("HangerWorkshopEnergyUpgradeStatIncreaseText");
        HangerWorkshopAmmoUpgradeNameLocText = new L11nId("HangerWorkshopAmmoUpgradeName");
        HangerWorkshopAmmoUpgradeStatIncreaseTextLocText = new L11nId("HangerWorkshopAmmoUpgradeStatIncreaseText");
        HangerWorkshopCoolantUpgradeNameLocText = new L11nId("HangerWorkshopCoolantUpgradeName");
        HangerWorkshopCoolantUpgradeStatIncreaseTextLocText = new L11nId("HangerWorkshopCoolantUpgradeStatIncreaseText");
        HangerWorkshopRepairUpgradeNameLocText = new L11nId("HangerWorkshopRepairUpgradeName");
        HangerWorkshopRepairUpgradeStatIncreaseTextLocText = new L11nId("HangerWorkshopRepairUpgradeStatIncreaseText");
        HangerWorkshopBuyScrapButtonTextLocText = new L11nId("HangerWorkshopBuyScrapButtonText");
        HangerWorkshopNotEnoughScrapButtonTextLocText = new L11nId("HangerWorkshopNotEnoughScrapButtonText");
        HangerWorkshopSelectASystemButtonTextLocText = new L11nId("HangerWorkshopSelectASystemButtonText");

        // Find the Item panel that acts as a template for our scroll list. Then find the scroll panel
        ItemPanel = GameUtils.FindChildOfTransformRecursive(transform, "InventoryWeapon").GetComponent<dfControl>();
        // Each lookup searches the dialog's children recursively by object name, so the prefab
        // must keep these names for the fields to be found.
        ScrollPanel = GameUtils.FindChildOfTransformRecursive(transform, "ItemSelectionPanel").GetComponent<dfScrollPanel>();
        ProjectileWeaponTabButton = GameUtils.FindChildOfTransformRecursive(transform, "ProjectileWeaponsTabButton").GetComponent<dfButton>();
        EnergyWeaponTabButton = GameUtils.FindChildOfTransformRecursive(transform, "EnergyWeaponsTabButton").GetComponent<dfButton>();
        ShieldTabButton = GameUtils.FindChildOfTransformRecursive(transform, "ShieldsTabButton").GetComponent<dfButton>();
        EvasionTabButton = GameUtils.FindChildOfTransformRecursive(transform, "EvasionSystemsTabButton").GetComponent<dfButton>();
        MechUpgradeTabButton = GameUtils.FindChildOfTransformRecursive(transform, "MechUpgradesTabButton").GetComponent<dfButton>();
        // Each highlight is searched for only under its own tab button's transform. That lets all
        // five share the child name "ButtonHighlight" without finding each other's.
        ProjectileWeaponTabHightlight = GameUtils.FindChildOfTransformRecursive(ProjectileWeaponTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        EnergyWeaponTabHightlight = GameUtils.FindChildOfTransformRecursive(EnergyWeaponTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        ShieldTabHightlight = GameUtils.FindChildOfTransformRecursive(ShieldTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        EvasionTabHightlight = GameUtils.FindChildOfTransformRecursive(EvasionTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();
        MechUpgradeTabHighlight = GameUtils.FindChildOfTransformRecursive(MechUpgradeTabButton.transform, "ButtonHighlight").GetComponent<dfControl>();

        // Rosettes are also searched for only inside their own tab button.
        ProjectileWeaponRosette = GameUtils.FindChildOfTransformRecursive(ProjectileWeaponTabButton.transform, "NewProjectileWeaponRosette").GetComponent<dfControl>();
        EnergyWeaponTabRosette = GameUtils.FindChildOfTransformRecursive(EnergyWeaponTabButton.transform, "NewEnergyWeaponRosette").GetComponent<dfControl>();
        ShieldTabRosette = GameUtils.FindChildOfTransformRecursive(ShieldTabButton.transform, "NewShieldRosette").GetComponent<dfControl>();
        EvasionTabRosette = GameUtils.FindChildOfTransformRecursive(EvasionTabButton.transform, "NewEvasionRosette").GetComponent<dfControl>();

        BuyButton = GameUtils.FindChildOfTransformRecursive(transform, "BuyButton").GetComponent<dfButton>();
        // A mouse click on the buy button is routed to OnBuySelectedItemButtonClicked through
        // BuyButton_Click.
        BuyButton.Click += BuyButton_Click;
        // Portrait texture is set later in OnBeforeShowDialog, not here.
        IroncastPortrait = GameUtils.FindChildOfTransformRecursive(transform, "IroncastPortrait").GetComponent<dfTextureSprite>();
        // Keep the recycled item panels in step with the scroll position
        ScrollPanel.ScrollPositionChanged += ScrollPanel_ScrollPositionChanged;

        // Create the lists of buildable systems. A fixed number of item rows is spawned and recycled while scrolling
        ProjectileWeaponsBuildable = new List<WeaponSubsystemDefinition>();
        // The lists start empty here. OnBeforeShowDialog fills them before any row is drawn.
        EnergyWeaponsBuildable = new List<WeaponSubsystemDefinition>();
        ShieldsBuildable = new List<ShieldSubsystemDefinition>();
        MovementSysBuildable = new List<MovementSubsystemDefinition>();

        // Holds one ItemElements per cloned row, in slot order. Later code loops over it to fill,
        // move or hit-test rows.
        ScrollListItems = new List<ItemElements>();


        // With NumItemRowsToSpawn at 3 and a template Height of 80, the clones are placed at y =
        // 0, 80 and 160.
        for (int i = 0; i < NumItemRowsToSpawn; ++i)
        {
            // Create a copy of the item prototype. Set its name and parent transform accordingly
            GameObject newItemElement = (GameObject)Instantiate(ItemPanel.gameObject);
            // Clones are named after the template with their slot number in brackets, for example
            // a template named X gives X(0), X(1) and X(2).
            newItemElement.name = string.Format("{0}({1})", ItemPanel.name, i);
            // The clone's transform gets the template's parent, and the next step registers it as
            // a control of that same parent so it lays out and scrolls with the other rows.
            newItemElement.transform.parent = ItemPanel.transform.parent;

            // Get the dfPanel panel component of the object and add it to the scroll panel. Then set its position accordingly
            dfPanel itemComponent = newItemElement.GetComponent<dfPanel>();
            ItemPanel.Parent.AddControl(itemComponent);

            float x = 0;
            float y = itemComponent.Height * i;
            // x is set to 0 and the clone keeps its own z; only the vertical slot offset changes.
            itemComponent.RelativePosition = new Vector3(x, y, itemComponent.Position.z);

            // Create the item structure and add it to the list. Make sure to initialize the individual elements by getting
            // the appropriate components recursively
            ItemElements elem = new ItemElements();
            elem.MainPanel = itemComponent;
            // Child controls are found by name inside this clone only, so each ItemElements refers
            // to its own copies and not to the template's.
            elem.ItemFrame = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "ItemFrame").GetComponent<dfSprite>();
            elem.EquipmentName = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "NameText").GetComponent<dfLabel>();
            elem.EquipmentNameWithNewRosette = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "NameTextWithNewRosette").GetComponent<dfLabel>();
            elem.EquipmentManifacturer = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "ManufacturerText").GetComponent<dfLabel>();
            elem.RarityAndTypeLabel = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "WeaponTypeAndRarity").GetComponent<dfLabel>();
            elem.BackgroundItemButton = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "BackgroundItemButton").GetComponent<dfButton>();
            elem.KeyStatLabel = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "KeyStatLabel").GetComponent<dfLabel>();
            elem.KeyStatValue = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "KeyStat").GetComponent<dfLabel>();
            elem.CostLabel = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "CostLabel").GetComponent<dfLabel>();
            elem.CostValue = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "CostAmount").GetComponent<dfLabel>();
            elem.InInventoryLabel = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "InInventoryLabel").GetComponent<dfLabel>();
            elem.EquipmentIcon = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "SystemIcon").GetComponent<dfTextureSprite>();
            // WeaponToolTipData, ShieldToolTipData and MovementToolTipData are all read from the
            // ItemFrame child, so that one object must carry all three components.
            elem.WeaponToolTipData = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "ItemFrame").GetComponent<WeaponToolTipData>();
            elem.ShieldToolTipData = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "ItemFrame").GetComponent<ShieldToolTipData>();
            elem.MovementToolTipData = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "ItemFrame").GetComponent<MovementToolTipData>();
            elem.RareItemParticleSystem = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "RareSystemIconParticle").GetComponent<UIParticleSystem>();
            elem.NewItemRosette = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "NewBlueprintItemRosette").GetComponent<dfSprite>();
            elem.MechUpgradeIcon = GameUtils.FindChildOfTransformRecursive(itemComponent.transform, "MechUpgradeIcon").GetComponent<dfTextureSprite>();
            // Before any scrolling, slot i shows entry i. OnScrollAreaMove and ResetScrollPanel
            // change this later.
            elem.ItemIndex = i;
            
            // All rows share one click handler. It tells them apart by comparing the clicked
            // control with each row's button.
            elem.BackgroundItemButton.Click += BackgroundItemButton_Click;

            // Rows are added in slot order, which ResetScrollPanel relies on when it puts row i
            // back at Height * i.
            ScrollListItems.Add(elem);
        }

        // Disable the base item, since it is just a template
        ItemPanel.gameObject.SetActive(false);
    }

    //! @brief This is bound to the BuyButton click event. It buys the currently selected item
    //! @param control The control (dfButton) element that the mouse event needs to trigger on
    //! @param mouseEvent Reference to the mouse event data
    void BuyButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Forwards the click to the public buy method, which can also be called directly.
        OnBuySelectedItemButtonClicked();
    }

    //! @brief This is bound to the BackgroundItemButton_Click mouse event. It sets the item structure selected and opens the corresponding tooltip for the object being clicked
    //! @param control The control (dfButton) element that the mouse event needs to trigger on
    //! @param mouseEvent Reference to the mouse event data
    void BackgroundItemButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Scans the rows for the one whose button was clicked. Only that row changes the selection
        // and the new-blueprint list.
        for (int i = 0; i < ScrollListItems.Count; i++)
        {
            if (ScrollListItems[i].BackgroundItemButton == control)
            {
                // Stores the data index the row is showing now, not its slot, so the selection
                // stays on the same entry while rows are recycled by scrolling.
                CurrentlySelectedItemIndex = ScrollListItems[i].ItemIndex;
                //remove the new blueprint marker of the selected item
                ScriptableObject item = null;
                // Finds the clicked blueprint so its "new" marker can be cleared. On the upgrades
                // tab the default branch leaves item null and nothing is removed.
                switch (CurrentOpenEquipmentTab)
                {
                    case EquipmentTabID.EnergyWeapon:
                        // ItemIndex can be used directly here because blank rows hide their
                        // BackgroundItemButton, so only rows inside the list's range can be
                        // clicked.
                        item = EnergyWeaponsBuildable[CurrentlySelectedItemIndex];
                        break;
                    case EquipmentTabID.ProjectileWeapon:
                        item = ProjectileWeaponsBuildable[CurrentlySelectedItemIndex];
                        break;
                    case EquipmentTabID.Shield:
                        item = ShieldsBuildable[CurrentlySelectedItemIndex];
                        break;
                    case EquipmentTabID.Evasion:
                        item = MovementSysBuildable[CurrentlySelectedItemIndex];
                        break;
                    default:
                        break;
                }
                
                if (item != null)
                {
                    // Taking the blueprint out of NewBlueprints hides its row rosette on the next
                    // rebuild and may clear the tab rosette.
                    PlayerCampaignData.Instance.NewBlueprints.Remove(item);
                }
                

                // The tab rosettes are worked out again from what is left in NewBlueprints.
                UpdateTabRosettes();
            }
        }
        // Runs once after the scan so every row picks up the selected backing sprite and the
        // changed rosette state.
        RebuildScrollAreaContents();

    }

    //! @brief Whenever the scroll area is scrolled manually update the positions of the panels. Then update the prev scroll value
    //! @param control The control (dfScrollPanel) element whose scroll position changed
    //! @param value The new scroll position
    private void ScrollPanel_ScrollPositionChanged(dfControl control, Vector2 value)
    {
        // Passes only the change since the last applied position. For example, with
        // prevScrollValue.y at 100 and a new value of 250, OnScrollAreaMove gets a y change of
        // 150.
        OnScrollAreaMove(value - prevScrollValue);
        // Only x is copied here. y is advanced inside OnScrollAreaMove by whole steps, so if the
        // step size is 100 and the change is 150, y becomes 200 and the remaining 50 adds on to
        // the next change.
        prevScrollValue.x = value.x;
    }
    //! @brief Whenever the dialog is updated, this will set the condition of the BuyButton based off of the item being selected and if the player can actually afford it
    protected override void UpdateDialog()
    {
        // Without a selection the button is disabled and asks the player to select a system.
        if (CurrentlySelectedItemIndex != -1)
        {
            // cost stays 0 if the open tab matches no case.
            int cost = 0;
            switch (CurrentOpenEquipmentTab)
            {
                case EquipmentTabID.EnergyWeapon:
                    cost = EnergyWeaponsBuildable[CurrentlySelectedItemIndex].ScrapCostToBuild;
                    break;
                case EquipmentTabID.ProjectileWeapon:
                    cost = ProjectileWeaponsBuildable[CurrentlySelectedItemIndex].ScrapCostToBuild;
                    break;
                case EquipmentTabID.Shield:
                    cost = ShieldsBuildable[CurrentlySelectedItemIndex].ScrapCostToBuild;
                    break;
                case EquipmentTabID.Evasion:
                    cost = MovementSysBuildable[CurrentlySelectedItemIndex].ScrapCostToBuild;
                    break;
                case EquipmentTabID.MechUpgrades:
                    // The selection index is cast straight to MechData.MechUpgradeType, so upgrade
                    // row n maps to the enum value numbered n. The price rises with the number of
                    // that upgrade already bought.
                    cost = GetScrapCostOfMechUpdate((MechData.MechUpgradeType)CurrentlySelectedItemIndex);
                    break;
            }
            // Equal scrap is enough. With 150 scrap and a cost of 150 the button is enabled; with
            // 149 it is disabled and shows the not-enough text.
            if (PlayerCampaignData.Instance.CurrentScrap >= cost)
            {
                BuyButton.IsEnabled = true;
                // The localized format string gets the scrap sprite markup plus the cost as its
                // first argument, for example "[sprite ScrapIcon]200".
                BuyButton.Text = string.Format(HangerWorkshopBuyScrapButtonTextLocText.GetLocalisedString(), "[sprite ScrapIcon]" + cost.ToString());
            }
            else
            {
                BuyButton.IsEnabled = false;
                // Not-enough text replaces the whole label, so the price is not shown in this
                // case.
                BuyButton.Text = HangerWorkshopNotEnoughScrapButtonTextLocText.GetLocalisedString();
            }
        }
        else
        {
            BuyButton.IsEnabled = false;
            BuyButton.Text = HangerWorkshopSelectASystemButtonTextLocText.GetLocalisedString() ;
        }
    }

    //! @brief Before showing the dialog, play a menu in sfx, update the data to be shown for the selected upgrades, and update the item conditions 
    protected override void OnBeforeShowDialog()
    {
        // The lists are rebuilt from campaign data on every show, which picks up blueprints
        // unlocked or bought since the last time.
        ProjectileWeaponsBuildable.Clear();
        EnergyWeaponsBuildable.Clear();
        ShieldsBuildable.Clear();
        MovementSysBuildable.Clear();

        // Copies the unlocked weapon blueprint list, so the RemoveAll calls below change only this
        // local list and not the campaign data.
        List<WeaponSubsystemDefinition> weaponsToRemove = new List<WeaponSubsystemDefinition>(PlayerCampaignData.Instance.CurentlyUnlockedWeaponBlueprintsToBuildList);

        List<ShieldSubsystemDefinition> shieldsToRemove = new List<ShieldSubsystemDefinition>(PlayerCampaignData.Instance.CurentlyUnlockedShieldBlueprintsToBuildList);
        List<MovementSubsystemDefinition> movementToRemove = new List<MovementSubsystemDefinition>(PlayerCampaignData.Instance.CurentlyUnlockedMovementBlueprintsToBuildList);

        // Drops every blueprint the player already owns, leaving only the ones still for sale.
        weaponsToRemove.RemoveAll(x => PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Contains(x));

        shieldsToRemove.RemoveAll(x => PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList.Contains(x));

        movementToRemove.RemoveAll(x => PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList.Contains(x));

        // Sorts each remaining weapon into the energy or projectile list by WeaponType. A weapon
        // type other than these two would land in neither list.
        for (int i = 0; i < weaponsToRemove.Count; i++)
        {
            switch (weaponsToRemove[i].WeaponType)
            {
                case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
                    EnergyWeaponsBuildable.Add(weaponsToRemove[i]);
                    break;
                case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
                    ProjectileWeaponsBuildable.Add(weaponsToRemove[i]);
                    break;
            }
        }
        // Shields and movement systems each have a single tab, so every remaining entry is added
        // as it is.
        for (int i = 0; i < shieldsToRemove.Count; i++)
        {
            ShieldsBuildable.Add(shieldsToRemove[i]);
        }   
        for (int i = 0; i < movementToRemove.Count; i++)
        {
            MovementSysBuildable.Add(movementToRemove[i]);
        }

        // Sort these based on rarity - then based on name
        Dictionary<WeaponSubsystemDefinition.WeaponSubsystemRarity, int> weaponRarityOrder = new Dictionary<WeaponSubsystemDefinition.WeaponSubsystemRarity, int>
        {
            { WeaponSubsystemDefinition.WeaponSubsystemRarity.Rare, 0 },
            { WeaponSubsystemDefinition.WeaponSubsystemRarity.Common, 1 },
        };
        // Sort order: entries not owned come first (false sorts before true), then rare before
        // common as mapped by weaponRarityOrder, then by name. A rarity missing from the
        // dictionary would throw on lookup. ToList replaces the field with a new list.
        ProjectileWeaponsBuildable = ProjectileWeaponsBuildable
            .OrderBy(x => PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Contains(x))
            .ThenBy(x => weaponRarityOrder[x.WeaponRarity])
            .ThenBy(y => y.WeaponSystemName)
            .ToList();
        // Same three-key ordering as the projectile list, applied to energy weapons.
        EnergyWeaponsBuildable = EnergyWeaponsBuildable
            .OrderBy(x => PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Contains(x))
            .ThenBy(x => weaponRarityOrder[x.WeaponRarity])
            .ThenBy(y => y.WeaponSystemName)
            .ToList();

        // Gives Rare the key 0 and Common the key 1, so rare shields sort ahead of common ones.
        Dictionary<ShieldSubsystemDefinition.ShieldSubsystemRarity, int> shieldRarityOrder = new Dictionary<ShieldSubsystemDefinition.ShieldSubsystemRarity, int>
        {
            { ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare, 0 },
            { ShieldSubsystemDefinition.ShieldSubsystemRarity.Common, 1 },
        };
        // Shields and armour share this list, so they are ordered together by owned state, rarity
        // and ShieldSystemName.
        ShieldsBuildable = ShieldsBuildable
            .OrderBy(x => PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList.Contains(x))
            .ThenBy(x => shieldRarityOrder[x.ShieldRarity])
            .ThenBy(y => y.ShieldSystemName)
            .ToList();

        // Gives Rare the key 0 and Common the key 1 for movement systems, as for weapons and
        // shields.
        Dictionary<MovementSubsystemDefinition.MovementSubsystemRarity, int> movementRarityOrder = new Dictionary<MovementSubsystemDefinition.MovementSubsystemRarity, int>
        {
            { MovementSubsystemDefinition.MovementSubsystemRarity.Rare, 0 },
            { MovementSubsystemDefinition.MovementSubsystemRarity.Common, 1 },
        };
        // Orders movement systems by owned state, then rarity, then MovementSystemName.
        MovementSysBuildable = MovementSysBuildable
            .OrderBy(x => PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList.Contains(x))
            .ThenBy(x => movementRarityOrder[x.MovementRarity])
            .ThenBy(y => y.MovementSystemName)
            .ToList();

        // Must run after the lists are rebuilt, because it fills the rows and sizes the scroll
        // area from the new counts.
        ResetScrollPanel();

        SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuIn);
        // Shows the chassis icon of the player's current mech.
        IroncastPortrait.Texture = PlayerCampaignData.Instance.PlayerMechData.Mech_Chassis.MechIcon;
        // pass data about currently equiped items to tool tip elements
        for (int i = 0; i < ScrollListItems.Count; i++)
        {
            // Each row's tooltip components are given the player's current equipment, both weapon
            // slots plus shield and movement, every time the dialog is shown.
            ScrollListItems[i].WeaponToolTipData.SetEquippedWeaponAData(PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition);
            ScrollListItems[i].WeaponToolTipData.SetEquippedWeaponBData(PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition);
            ScrollListItems[i].ShieldToolTipData.SetEquippedShieldData(PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_Definition);
            ScrollListItems[i].MovementToolTipData.SetEquippedMovementData(PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_Definition);
        }

        // Saved before any rows are clicked, so clicks that remove entries from NewBlueprints do
        // not change this number.
        numNewBlueprints = PlayerCampaignData.Instance.NewBlueprints.Count;

        // Sets the tab markers for whatever NewBlueprints holds as the dialog opens.
        UpdateTabRosettes();
    }

    //! @brief Method to varify if player has new blueprints. Provides player notification of new blue prints via the UI tab rosettes
    void UpdateTabRosettes()
    {

        // One flag per tab that has a rosette. Each starts false and is set if any new blueprint
        // belongs to that tab.
        bool newWeaponProjecile = false;
        bool newWeaponEnergy = false;
        bool newShield = false;
        bool newMovement = false;


        // Looks at every new blueprint. The result depends only on which tabs have at least one,
        // not on how many each has.
        for (int i = 0; i < PlayerCampaignData.Instance.NewBlueprints.Count; i++)
        {

            //Weapon
            if (PlayerCampaignData.Instance.NewBlueprints[i].GetType() == typeof(WeaponSubsystemDefinition))
            {
                // The checks compare exact runtime types with GetType() == typeof(...), so an
                // instance of a derived class would match none of the branches.
                WeaponSubsystemDefinition weaponDefinition = PlayerCampaignData.Instance.NewBlueprints[i] as WeaponSubsystemDefinition;
                switch (weaponDefinition.WeaponType)
                {
                    case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
                        newWeaponProjecile = true;
                        break; 
                    case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
                        newWeaponEnergy = true;
                        break; 
                }
            }

            //Shield
            else if (PlayerCampaignData.Instance.NewBlueprints[i].GetType() == typeof(ShieldSubsystemDefinition))
            {
                // Any new shield definition marks the shield tab, whether it is an energy shield
                // or armour.
                newShield = true;
            }

            //Movement
            else if (PlayerCampaignData.Instance.NewBlueprints[i].GetType() == typeof(MovementSubsystemDefinition))
            {
                // Any new movement definition marks the evasion tab.
                newMovement = true;
            }
        }
        // Each rosette's visibility is set to its flag, so a tab with no new blueprints left hides
        // its marker.
        ProjectileWeaponRosette.IsVisible = newWeaponProjecile;
        EnergyWeaponTabRosette.IsVisible  = newWeaponEnergy;
        ShieldTabRosette.IsVisible = newShield;
        EvasionTabRosette.IsVisible = newMovement;
    }

    //! @brief Before hiding the dialog, play a sound, clear all new blueprints, and save campaign accordingly
    protected override void OnBeforeHideDialog(bool saveChanges)
    {
        // Plays the menu closing sound before the new-blueprint list is cleared and saved.
        SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuOut);

        PlayerCampaignData.Instance.NewBlueprints.Clear(); // On menu close, we can assume player reviewed and thus does not hold any new blueprints
        // The list was just cleared, so Count is 0 here and the campaign is saved only when
        // numNewBlueprints was nonzero at show time.
        if(numNewBlueprints != PlayerCampaignData.Instance.NewBlueprints.Count)
        {
            SaveSystem.Instance.SaveCampaignData();
        }
        
    }

    //! @brief Helper method for determining the total cost of a mech upgrade depending on upgrade type
    //! @param upgradeType Reference to the upgrade type
    //! @return int of the cost of the specified upgrade
    int GetScrapCostOfMechUpdate(MechData.MechUpgradeType upgradeType)
    {
        // Stays 0 for an upgrade type not covered by the cases.
        int returnValue = 0;

        switch(upgradeType)
        {
            case MechData.MechUpgradeType.MechMaxHealthUpgrade:
                // Cost is base plus increase times upgrades already bought. With a base of 100, an
                // increase of 50 and 2 health upgrades owned, the next one costs 100 + 50 * 2 =
                // 200.
                returnValue = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxHealthUpgradeBaseScrapCost + CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxHealthUpgradeCostIncreaseAfterEachPurchase * PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxHealthUpgrades;
                break;
            case MechData.MechUpgradeType.MechMaxEnergyUpgrade:
                // Same linear rule using the energy settings and the number of energy upgrades
                // owned.
                returnValue = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxEnergyUpgradeBaseScrapCost + CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxEnergyUpgradeCostIncreaseAfterEachPurchase * PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxEnergyUpgrades;
                break;
            case MechData.MechUpgradeType.MechMaxAmmoUpgrade:
                // Same linear rule using the ammo settings and the number of ammo upgrades owned.
                returnValue = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxAmmoUpgradeBaseScrapCost + CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxAmmoUpgradeCostIncreaseAfterEachPurchase * PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxAmmoUpgrades;
                break;
            case MechData.MechUpgradeType.MechMaxCoolantStorage:
                // Same linear rule using the coolant settings and the number of coolant upgrades
                // owned.
                returnValue = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxCoolantUpgradeBaseScrapCost + CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxCoolantUpgradeCostIncreaseAfterEachPurchase * PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxCoolantUpgrades;
                break;
            case MechData.MechUpgradeType.MechMaxRepairStorage:
                // Same linear rule using the repair settings and the number of repair upgrades
                // owned.
                returnValue = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxRepairUpgradeBaseScrapCost + CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxRepairUpgradeCostIncreaseAfterEachPurchase * PlayerCampaignData.Instance.PlayerMechData.Mech_NumMaxRepairUpgrades;
                break;
        }

        return returnValue;
    }

    //! @brief Helper function to be called whenever we need to move the scroll area back to 0, for example when the tab is changed
    void ResetScrollPanel()
    {
        // The scroll position and prevScrollValue are zeroed together. If only one were reset, the
        // next scroll event would see a false change and shift the rows.
        ScrollPanel.ScrollPosition = Vector2.zero;
        prevScrollValue = Vector2.zero;
        for (int i = 0; i < ScrollListItems.Count; i++)
        {
            // Puts row i back at template Height * i and keeps its x and z, so the rows stack from
            // the top as they did when first spawned.
            ScrollListItems[i].MainPanel.RelativePosition = new Vector3(ScrollListItems[i].MainPanel.RelativePosition.x, ItemPanel.Height * i, ScrollListItems[i].MainPanel.RelativePosition.z);
            // Slot i shows entry i again, matching the zeroed scroll position.
            ScrollListItems[i].ItemIndex = i;
        }
        // Fills the rows for the reset indices and the open tab.
        RebuildScrollAreaContents();
        SetScrollAreaSize();
    }

    //! @brief Helper method that rebuilds the scroll area contents. Typically used when new items are unlocked or changed or even when the upgrades refresh
    void RebuildScrollAreaContents()
    {

        // Each row is filled by the setup method for the open tab. That method decides from the
        // row's ItemIndex whether the row shows an entry or a blank placeholder.
        for (int i = 0; i < ScrollListItems.Count; i++)
        {
            switch (CurrentOpenEquipmentTab)
            {
                case EquipmentTabID.EnergyWeapon:
                    SetUpWeaponItem(ScrollListItems[i], EnergyWeaponsBuildable);
                    break;
                case EquipmentTabID.ProjectileWeapon:
                    SetUpWeaponItem(ScrollListItems[i], ProjectileWeaponsBuildable);
                    break;
                case EquipmentTabID.Shield:
                    SetUpShieldItem(ScrollListItems[i], ShieldsBuildable);
                    break;
                case EquipmentTabID.Evasion:
                    SetUpMovementItem(ScrollListItems[i], MovementSysBuildable);
                    break;
                case EquipmentTabID.MechUpgrades:
                    // ItemIndex is cast to an upgrade type even when it is out of range.
                    // SetUpUpgradeItem checks the index before the upgrade type is used.
                    SetUpUpgradeItem(ScrollListItems[i], (MechData.MechUpgradeType)ScrollListItems[i].ItemIndex);
                    break;
            }
        }
        // Called on every rebuild so the scroll range shrinks after a purchase removes an entry.
        SetScrollAreaSize();
    }

    //! @brief Helper function to adjust the size of the scroll window depending on which elememnt is being set
    void SetScrollAreaSize()
    {
        // Stays 0 for a tab with no case, which leaves the scroll area at the panel's own height.
        int numItems = 0;
        switch (CurrentOpenEquipmentTab)
        {
            case EquipmentTabID.EnergyWeapon:
                numItems = EnergyWeaponsBuildable.Count;
                break;
            case EquipmentTabID.ProjectileWeapon:
                numItems = ProjectileWeaponsBuildable.Count;
                break;
            case EquipmentTabID.Shield:
                numItems = ShieldsBuildable.Count;
                break;
            case EquipmentTabID.Evasion:
                numItems = MovementSysBuildable.Count;
                break;
            case EquipmentTabID.MechUpgrades:
                // Five upgrade rows. This must match the bound of 5 in SetUpUpgradeItem.
                numItems = 5;
                break;
        }

        // The content is never shorter than the visible panel. With 7 entries of height 100 in a
        // 300-high panel the area is 700; with 2 entries it stays 300.
        float newScrollAreaHeight = Mathf.Max(numItems * ItemPanel.Height, ScrollPanel.Size.y);
        // Only the height is overridden; the existing width of the override is kept.
        ScrollPanel.ScrollAreaOverride = new Vector2(ScrollPanel.ScrollAreaOverride.x, newScrollAreaHeight);
    }

    void OnScrollAreaMove(Vector2 posChange)
    {
        // A change with no vertical part, or one that only moved x, leaves the rows as they are.
        if (posChange.y == 0)
        {
            return;
        }

        // A negative y change means scrolling toward the top, which lowers each row's ItemIndex.
        bool isScrollingUp = posChange.y < 0;
        // Counts how much vertical movement is still to be turned into whole steps.
        float executionCount = Mathf.Abs(posChange.y);
        // Works in whole ScrollWheelAmount steps. With a step of 100 and a change of +250, two
        // steps run, every row moves down 200 and gains 2 on ItemIndex, and 50 is left for later.
        while (executionCount >= ScrollPanel.ScrollWheelAmount)
        {
            for (int i = 0; i < ScrollListItems.Count; i++)
            {
                // Each row is moved by one step in the scroll direction inside the scrolled
                // content, so the rows follow the view instead of scrolling out of it.
                ScrollListItems[i].MainPanel.RelativePosition = new Vector3(ScrollListItems[i].MainPanel.RelativePosition.x,
                    ScrollListItems[i].MainPanel.RelativePosition.y + (ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y)),
                    ScrollListItems[i].MainPanel.RelativePosition.z);
                // While the panels move one step, each one's data index moves by one entry, so the
                // rows show the next or previous entries.
                ScrollListItems[i].ItemIndex += isScrollingUp ? -1 : 1;
            }
            // Reduces the movement still to be applied by one step.
            executionCount -= ScrollPanel.ScrollWheelAmount;
            // prevScrollValue.y advances by exactly the amount applied, so any part of a step that
            // was not applied stays in the difference the next event computes.
            prevScrollValue.y += ScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y);
        }

        // Refills every row for its new ItemIndex, turning rows that moved past either end of the
        // list into blank placeholders.
        RebuildScrollAreaContents();
    }

    //! @brief Helper method that sets up the data presented with weapon items - such as icons, upgrades, cost, rarity, and more
    void SetUpWeaponItem(ItemElements itemToPopulate, List<WeaponSubsystemDefinition> weaponList)
    {
        // Out-of-range indices occur when the list has fewer entries than there are rows, or when
        // recycling moves a row past either end. Such rows become dimmed blanks whose button
        // cannot be seen or clicked.
        if (itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= weaponList.Count)
        {
            itemToPopulate.MainPanel.BackgroundSprite = CommonItemBackingName;
            itemToPopulate.ItemFrame.IsVisible = false;
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.EquipmentManifacturer.IsVisible = false;
            itemToPopulate.RarityAndTypeLabel.IsVisible = false;
            itemToPopulate.KeyStatLabel.IsVisible = false;
            itemToPopulate.KeyStatValue.IsVisible = false;
            itemToPopulate.CostLabel.IsVisible = false;
            itemToPopulate.CostValue.IsVisible = false;
            itemToPopulate.InInventoryLabel.IsVisible = false;
            itemToPopulate.BackgroundItemButton.IsVisible = false;
            itemToPopulate.EquipmentIcon.IsVisible = false;
            // Rare particles are hidden by opacity rather than by visibility.
            itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;
            itemToPopulate.NewItemRosette.IsVisible = false;
            itemToPopulate.MechUpgradeIcon.IsVisible = false;
            itemToPopulate.MainPanel.Opacity = 0.65f;
            // Clears all three tooltip components so a blank row does not keep an earlier row's
            // tooltip.
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
        }
        else
        {
            // Shows the controls every weapon row uses. The name labels and cost labels are set
            // further down, depending on ownership and new-blueprint state.
            itemToPopulate.ItemFrame.IsVisible = true;
            itemToPopulate.EquipmentManifacturer.IsVisible = true;
            itemToPopulate.RarityAndTypeLabel.IsVisible = true;
            itemToPopulate.KeyStatLabel.IsVisible = true;
            itemToPopulate.KeyStatValue.IsVisible = true;
            itemToPopulate.BackgroundItemButton.IsVisible = true;
            itemToPopulate.EquipmentIcon.IsVisible = true;
            // Hidden in case this recycled row last showed a mech upgrade.
            itemToPopulate.MechUpgradeIcon.IsVisible = false;

            // Safe to index here because the range check above has already passed.
            WeaponSubsystemDefinition weapon = weaponList[itemToPopulate.ItemIndex];

            // The weapon tooltip gets this weapon; the shield and movement tooltips are cleared.
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(weapon);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);

            // The manufacturer name is written straight into the label.
            itemToPopulate.EquipmentManifacturer.Text = weapon.WeaponManufacturerName;

            // Don't show cost if already bought
            if (PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Contains(weapon))
            {
                // Owned entries are dimmed, their button component is turned off, and "in
                // inventory" replaces the price.
                itemToPopulate.MainPanel.Opacity = 0.65f;
                itemToPopulate.BackgroundItemButton.enabled = false;
                itemToPopulate.CostLabel.IsVisible = false;
                itemToPopulate.CostValue.IsVisible = false;
                itemToPopulate.InInventoryLabel.IsVisible = true;
            }
            else
            {
                // Entries still for sale are at full opacity, clickable and show their cost.
                itemToPopulate.MainPanel.Opacity = 1.0f;
                itemToPopulate.BackgroundItemButton.enabled = true;
                itemToPopulate.CostLabel.IsVisible = true;
                itemToPopulate.CostValue.IsVisible = true;
                itemToPopulate.InInventoryLabel.IsVisible = false;
            }

            // New blueprints show the name label that leaves room for the rosette, together with
            // the rosette itself.
            if(PlayerCampaignData.Instance.NewBlueprints.Contains(weapon))
            {
                itemToPopulate.EquipmentName.IsVisible = false;
                itemToPopulate.EquipmentNameWithNewRosette.IsVisible = true;
                itemToPopulate.NewItemRosette.IsVisible = true;
            }
            else
            {
                itemToPopulate.EquipmentName.IsVisible = true;
                itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
                itemToPopulate.NewItemRosette.IsVisible = false;
            }

            // Filled by the rarity switch below. If the rarity matches no case they stay empty, so
            // the label gets empty colour markup and the backing sprite is empty unless the row is
            // selected.
            string rarityColoration = string.Empty;
            string typeName = string.Empty;
            string rarityColor = string.Empty;
            switch (weapon.WeaponRarity)
            {
                case WeaponSubsystemDefinition.WeaponSubsystemRarity.Common:
                    // Common names are plain text. The rosette version of the name label always
                    // gets the same text.
                    itemToPopulate.EquipmentName.Text = weapon.WeaponSystemName;
                    itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;
                    switch (weapon.WeaponType)
                    {
                        case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
                            typeName = CommonEnergyWeaponLocText.GetLocalisedString();
                            break;
                        case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
                            typeName = CommonProjectileWeaponLocText.GetLocalisedString();
                            break;
                    }
                    // Hex value used later in the rarity/type label markup.
                    rarityColor = "FFFFFF"; // White
                    rarityColoration = CommonItemBackingName;
                    itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;
                    break;
                case WeaponSubsystemDefinition.WeaponSubsystemRarity.Rare:
                    // Rare names are wrapped in colour markup using the hex form of
                    // RateItemTextColor.
                    itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}[/color]", GameUtils.ColorToHex(RateItemTextColor), weapon.WeaponSystemName);
                    itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;
                    switch (weapon.WeaponType)
                    {
                        case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
                            typeName = RareEnergyWeaponLocText.GetLocalisedString();
                            break;
                        case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
                            typeName = RareProjectileWeaponLocText.GetLocalisedString();
                            break;
                    }
                    // The rarity/type label uses the same colour as the rare name.
                    rarityColor = GameUtils.ColorToHex(RateItemTextColor);
                    rarityColoration = RareItemBackingName;
                    // Full particle opacity marks rare entries; common entries set it to 0.
                    itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1.0f;
                    break;
            }
            // The selected backing wins over the rarity backing. This is a comparison of data
            // index, so it follows the entry and not the panel as rows scroll.
            itemToPopulate.MainPanel.BackgroundSprite = CurrentlySelectedItemIndex == itemToPopulate.ItemIndex ? SelectedItemBackingName : rarityColoration;
            // For example, a common energy weapon gives "[color #FFFFFF]" + the
            // CommonEnergyWeaponType text + "[/color]".
            itemToPopulate.RarityAndTypeLabel.Text = string.Format("[color #{0}]{1}[/color]", rarityColor, typeName);
            
            itemToPopulate.EquipmentIcon.Texture = weapon.WeaponBlueprintIcon;
            itemToPopulate.KeyStatLabel.Text = AverageDamageLocText.GetLocalisedString();
            // Each average uses integer division, so fractions are dropped. DamagePerShot 5..8
            // gives (5 + 8) / 2 = 6.
            int averageSingleTargetDamage = (weapon.DamagePerShot.MinVal + weapon.DamagePerShot.MaxVal) / 2;
            int averageAllTargetsDamage = (weapon.DamagePerShotToAllAreas.MinVal + weapon.DamagePerShotToAllAreas.MaxVal) / 2;
            int averageNumShots = (weapon.NumberOfShots.MinVal + weapon.NumberOfShots.MaxVal) / 2;
            // With an average single-target damage of 6, an all-areas average of 1 and an average
            // of 2 shots, the value shown is (6 + 4 * 1) * 2 = 20.
            itemToPopulate.KeyStatValue.Text = string.Format("{0}", (averageSingleTargetDamage + 4 * averageAllTargetsDamage) * averageNumShots);
            // Cost text starts with the scrap sprite markup. It is set even for owned entries,
            // whose cost labels are hidden.
            itemToPopulate.CostValue.Text = string.Format("[sprite ScrapIcon]{0}", weapon.ScrapCostToBuild);
        }
    }

    //! @brief Helper method that sets up the data presented with shield items - such as icons, upgrades, cost, rarity, and more
    void SetUpShieldItem(ItemElements itemToPopulate, List<ShieldSubsystemDefinition> shieldList)
    {
        // Same blank-row handling as weapon rows, used when ItemIndex is outside the shield list.
        if (itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= shieldList.Count)
        {
            itemToPopulate.MainPanel.BackgroundSprite = CommonItemBackingName;
            itemToPopulate.ItemFrame.IsVisible = false;
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.EquipmentManifacturer.IsVisible = false;
            itemToPopulate.RarityAndTypeLabel.IsVisible = false;
            itemToPopulate.KeyStatLabel.IsVisible = false;
            itemToPopulate.KeyStatValue.IsVisible = false;
            itemToPopulate.CostLabel.IsVisible = false;
            itemToPopulate.CostValue.IsVisible = false;
            itemToPopulate.InInventoryLabel.IsVisible = false;
            itemToPopulate.BackgroundItemButton.IsVisible = false;
            itemToPopulate.EquipmentIcon.IsVisible = false;
            itemToPopulate.MainPanel.Opacity = 0.65f;
            itemToPopulate.NewItemRosette.IsVisible = false;
            itemToPopulate.MechUpgradeIcon.IsVisible = false;
            itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
        }
        else
        {
            itemToPopulate.ItemFrame.IsVisible = true;
            itemToPopulate.EquipmentManifacturer.IsVisible = true;
            itemToPopulate.RarityAndTypeLabel.IsVisible = true;
            itemToPopulate.KeyStatLabel.IsVisible = true;
            itemToPopulate.KeyStatValue.IsVisible = true;
            itemToPopulate.BackgroundItemButton.IsVisible = true;
            itemToPopulate.EquipmentIcon.IsVisible = true;
            itemToPopulate.MechUpgradeIcon.IsVisible = false;

            // The range check above guarantees this index is valid.
            ShieldSubsystemDefinition shield = shieldList[itemToPopulate.ItemIndex];

            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            // Only the shield tooltip gets this definition; the weapon and movement tooltips are
            // cleared.
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(shield);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);

            itemToPopulate.EquipmentManifacturer.Text = shield.ShieldManufacturerName;

            // Don't show cost if already bought
            if (PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList.Contains(shield))
            {
                // Owned shields are dimmed and disabled and show the in-inventory label instead of
                // a price, as weapons do.
                itemToPopulate.MainPanel.Opacity = 0.65f;
                itemToPopulate.BackgroundItemButton.enabled = false;
                itemToPopulate.CostLabel.IsVisible = false;
                itemToPopulate.CostValue.IsVisible = false;
                itemToPopulate.InInventoryLabel.IsVisible = true;
            }
            else
            {
                itemToPopulate.MainPanel.Opacity = 1.0f;
                itemToPopulate.BackgroundItemButton.enabled = true;
                itemToPopulate.CostLabel.IsVisible = true;
                itemToPopulate.CostValue.IsVisible = true;
                itemToPopulate.InInventoryLabel.IsVisible = false;
            }

            // A new shield blueprint shows the rosette name label and rosette; otherwise the plain
            // name label is shown.
            if (PlayerCampaignData.Instance.NewBlueprints.Contains(shield))
            {
                itemToPopulate.EquipmentName.IsVisible = false;
                itemToPopulate.EquipmentNameWithNewRosette.IsVisible = true;
                itemToPopulate.NewItemRosette.IsVisible = true;
            }
            else
            {
                itemToPopulate.EquipmentName.IsVisible = true;
                itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
                itemToPopulate.NewItemRosette.IsVisible = false;
            }

            string rarityColoration = string.Empty;
            string typeName = string.Empty;
            string rarityColor = string.Empty;
            // The first switch sets only the name, colours and particles. The type text is chosen
            // below because it depends on both the shield type and the rarity.
            switch (shield.ShieldRarity)
            {
                case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
                    itemToPopulate.EquipmentName.Text = shield.ShieldSystemName;
                    itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;
                    rarityColor = "FFFFFF"; // White
                    rarityColoration = CommonItemBackingName;
                    itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;
                    break;
                case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
                    itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}[/color]", GameUtils.ColorToHex(RateItemTextColor), shield.ShieldSystemName);
                    itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;
                    rarityColor = GameUtils.ColorToHex(RateItemTextColor);
                    rarityColoration = RareItemBackingName;
                    itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1.0f;
                    break;
            }

            // Energy shields and armour have different type texts and different headline stats.
            // Any other shield type leaves typeName, KeyStatLabel and KeyStatValue as they were.
            switch (shield.ShieldSystemType)
            {
                case ShieldSubsystemDefinition.ShieldType.EnergyShield:
                    switch (shield.ShieldRarity)
                    {
                        case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
                            typeName = CommonShieldLocText.GetLocalisedString();
                            break;
                        case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
                            typeName = RareShieldLocText.GetLocalisedString();
                            break;
                    }
                    itemToPopulate.KeyStatLabel.Text = MaxDefenseLocText.GetLocalisedString();
                    int maxValue = 0;
                    // Takes the largest of the first NumShieldLevels values, starting from 0.
                    // Levels 10, 25 and 18 show 25, and if every value is negative 0 is shown.
                    for (int i = 0; i < shield.NumShieldLevels; ++i)
                    {
                        maxValue = Mathf.Max(maxValue, shield.ShieldValueAtLevel[i]);
                    }
                    itemToPopulate.KeyStatValue.Text = string.Format("{0}", maxValue);
                    break;
                case ShieldSubsystemDefinition.ShieldType.Armor:
                    switch (shield.ShieldRarity)
                    {
                        case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
                            typeName = CommonArmourLocText.GetLocalisedString();
                            break;
                        case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
                            typeName = RareArmourLocText.GetLocalisedString();
                            break;
                    }
                    itemToPopulate.KeyStatLabel.Text = DamageReductionLocText.GetLocalisedString();
                    // Armour shows its percentage rating with a "%" sign, for example 15 gives
                    // "15%".
                    itemToPopulate.KeyStatValue.Text = string.Format("{0}%", shield.ArmorPercentageRating);
                    break;
            }

            // The selected backing wins over the rarity backing, compared by data index as on
            // weapon rows.
            itemToPopulate.MainPanel.BackgroundSprite = CurrentlySelectedItemIndex == itemToPopulate.ItemIndex ? SelectedItemBackingName : rarityColoration;
            itemToPopulate.RarityAndTypeLabel.Text = string.Format("[color #{0}]{1}[/color]", rarityColor, typeName);
            
            itemToPopulate.EquipmentIcon.Texture = shield.ShieldBlueprintIcon;
            // Shield icon and scrap cost are set last, after the type-dependent key stat.
            itemToPopulate.CostValue.Text = string.Format("[sprite ScrapIcon]{0}", shield.ScrapCostToBuild);
        }
    }

    //! @brief Helper method that sets up the data presented with movement items - such as icons, upgrades, cost, rarity, and more
    void SetUpMovementItem(ItemElements itemToPopulate, List<MovementSubsystemDefinition> movementList)
    {
        // Same blank-row handling as the other equipment tabs, for indices outside the movement
        // list.
        if (itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= movementList.Count)
        {
            itemToPopulate.MainPanel.BackgroundSprite = CommonItemBackingName;
            itemToPopulate.ItemFrame.IsVisible = false;
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.EquipmentManifacturer.IsVisible = false;
            itemToPopulate.RarityAndTypeLabel.IsVisible = false;
            itemToPopulate.KeyStatLabel.IsVisible = false;
            itemToPopulate.KeyStatValue.IsVisible = false;
            itemToPopulate.CostLabel.IsVisible = false;
            itemToPopulate.CostValue.IsVisible = false;
            itemToPopulate.InInventoryLabel.IsVisible = false;
            itemToPopulate.BackgroundItemButton.IsVisible = false;
            itemToPopulate.EquipmentIcon.IsVisible = false;
            itemToPopulate.MainPanel.Opacity = 0.65f;
            itemToPopulate.NewItemRosette.IsVisible = false;
            itemToPopulate.MechUpgradeIcon.IsVisible = false;
            itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
        }
        else
        {
            itemToPopulate.ItemFrame.IsVisible = true;
            itemToPopulate.EquipmentManifacturer.IsVisible = true;
            itemToPopulate.RarityAndTypeLabel.IsVisible = true;
            itemToPopulate.KeyStatLabel.IsVisible = true;
            itemToPopulate.KeyStatValue.IsVisible = true;
            itemToPopulate.BackgroundItemButton.IsVisible = true;
            itemToPopulate.EquipmentIcon.IsVisible = true;
            itemToPopulate.MechUpgradeIcon.IsVisible = false;

            MovementSubsystemDefinition movement = movementList[itemToPopulate.ItemIndex];

            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            // Only the movement tooltip gets this definition.
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(movement);

            itemToPopulate.EquipmentManifacturer.Text = movement.MovementManufacturerName;


            // Don't show cost if already bought
            if (PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList.Contains(movement))
            {
                itemToPopulate.MainPanel.Opacity = 0.65f;
                itemToPopulate.BackgroundItemButton.enabled = false;
                itemToPopulate.CostLabel.IsVisible = false;
                itemToPopulate.CostValue.IsVisible = false;
                itemToPopulate.InInventoryLabel.IsVisible = true;
            }
            else
            {
                itemToPopulate.MainPanel.Opacity = 1.0f;
                itemToPopulate.BackgroundItemButton.enabled = true;
                itemToPopulate.CostLabel.IsVisible = true;
                itemToPopulate.CostValue.IsVisible = true;
                itemToPopulate.InInventoryLabel.IsVisible = false;
            }

            // A new movement blueprint shows the rosette variant of the name label.
            if (PlayerCampaignData.Instance.NewBlueprints.Contains(movement))
            {
                itemToPopulate.EquipmentName.IsVisible = false;
                itemToPopulate.EquipmentNameWithNewRosette.IsVisible = true;
                itemToPopulate.NewItemRosette.IsVisible = true;
            }
            else
            {
                itemToPopulate.EquipmentName.IsVisible = true;
                itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
                itemToPopulate.NewItemRosette.IsVisible = false;
            }
            string rarityColoration = string.Empty;
            string typeName = string.Empty;
            string rarityColor = string.Empty;
            switch(movement.MovementRarity)
            {
                case MovementSubsystemDefinition.MovementSubsystemRarity.Common:
                    itemToPopulate.EquipmentName.Text = movement.MovementSystemName;
                    itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;
                    // Movement systems have one type text per rarity, with no further split by
                    // kind.
                    typeName = CommonDriveLocText.GetLocalisedString();
                    rarityColor = "FFFFFF"; // White
                    rarityColoration = CommonItemBackingName;
                    itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;
                    break;
                case MovementSubsystemDefinition.MovementSubsystemRarity.Rare:
                    itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}[/color]", GameUtils.ColorToHex(RateItemTextColor), movement.MovementSystemName);
                    itemToPopulate.EquipmentNameWithNewRosette.Text = itemToPopulate.EquipmentName.Text;
                    typeName = RareDriveLocText.GetLocalisedString();
                    rarityColor = GameUtils.ColorToHex(RateItemTextColor);
                    rarityColoration = RareItemBackingName;
                    itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1.0f;
                    break;
            }
            // The selected backing is used when the data index matches; otherwise the rarity
            // backing.
            itemToPopulate.MainPanel.BackgroundSprite = CurrentlySelectedItemIndex == itemToPopulate.ItemIndex ? SelectedItemBackingName : rarityColoration;
            itemToPopulate.RarityAndTypeLabel.Text = string.Format("[color #{0}]{1}[/color]", rarityColor, typeName);
            

            itemToPopulate.KeyStatLabel.Text = MaxEvasionLocText.GetLocalisedString();
            int maxValue = 0;
            // Largest evasion percentage over the first NumMovementLevels levels, starting from 0.
            // Levels 5, 12 and 9 display "12%".
            for (int i = 0; i < movement.NumMovementLevels; ++i)
            {
                maxValue = Mathf.Max(maxValue, movement.EvasionPercentageAtLevel[i]);
            }
            itemToPopulate.KeyStatValue.Text = string.Format("{0}%", maxValue);

            itemToPopulate.EquipmentIcon.Texture = movement.MovementBlueprintIcon;
            // Cost text uses the same scrap sprite markup as the other rows.
            itemToPopulate.CostValue.Text = string.Format("[sprite ScrapIcon]{0}", movement.ScrapCostToBuild);
        }
    }

    //! @brief Helper method that sets up the data presented with m,ech upgrade items - such as icons, upgrades, cost, names, and more
    void SetUpUpgradeItem(ItemElements itemToPopulate, MechData.MechUpgradeType upgradeToShow)
    {

        // There are five upgrade rows, indices 0 to 4. Any other index becomes a blank row before
        // the cast upgrade type is used.
        if (itemToPopulate.ItemIndex < 0 || itemToPopulate.ItemIndex >= 5)
        {
            itemToPopulate.MainPanel.BackgroundSprite = CommonItemBackingName;
            itemToPopulate.ItemFrame.IsVisible = false;
            itemToPopulate.EquipmentName.IsVisible = false;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.EquipmentManifacturer.IsVisible = false;
            itemToPopulate.RarityAndTypeLabel.IsVisible = false;
            itemToPopulate.KeyStatLabel.IsVisible = false;
            itemToPopulate.KeyStatValue.IsVisible = false;
            itemToPopulate.CostLabel.IsVisible = false;
            itemToPopulate.CostValue.IsVisible = false;
            itemToPopulate.InInventoryLabel.IsVisible = false;
            itemToPopulate.BackgroundItemButton.IsVisible = false;
            itemToPopulate.EquipmentIcon.IsVisible = false;
            itemToPopulate.MainPanel.Opacity = 0.65f;
            itemToPopulate.NewItemRosette.IsVisible = false;
            itemToPopulate.MechUpgradeIcon.IsVisible = false;
            itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
        }
        else
        {
            // Upgrade rows hide ItemFrame, the child that carries the tooltip components.
            itemToPopulate.ItemFrame.IsVisible = false;
            itemToPopulate.EquipmentManifacturer.IsVisible = true;
            itemToPopulate.RarityAndTypeLabel.IsVisible = true;
            itemToPopulate.KeyStatLabel.IsVisible = true;
            itemToPopulate.KeyStatValue.IsVisible = true;
            itemToPopulate.BackgroundItemButton.IsVisible = true;
            itemToPopulate.EquipmentIcon.IsVisible = false; //upgrades have different icons

            // All three tooltips are cleared, so upgrade rows show no equipment tooltip.
            itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
            itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
            itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);

            itemToPopulate.EquipmentManifacturer.IsVisible = false;  //no manafacturer text for upgrades

            // Upgrades are never owned, so these rows are always full opacity, clickable and
            // priced, and never show the new-blueprint rosette.
            itemToPopulate.MainPanel.Opacity = 1.0f;
            itemToPopulate.BackgroundItemButton.enabled = true;
            itemToPopulate.CostLabel.IsVisible = true;
            itemToPopulate.CostValue.IsVisible = true;
            itemToPopulate.InInventoryLabel.IsVisible = false;

            itemToPopulate.EquipmentName.IsVisible = true;
            itemToPopulate.EquipmentNameWithNewRosette.IsVisible = false;
            itemToPopulate.NewItemRosette.IsVisible = false;

            itemToPopulate.MechUpgradeIcon.IsVisible = true;

            // The price comes from how many of this upgrade have already been bought, so it goes
            // up after each purchase.
            int upgradeCost = GetScrapCostOfMechUpdate(upgradeToShow);
            // Stays 0, shown as "+0", for an upgrade type with no case.
            int upgradeAmountGained = 0;

            switch (upgradeToShow)
            {
                case MechData.MechUpgradeType.MechMaxHealthUpgrade:
                    itemToPopulate.EquipmentName.Text = HangerWorkshopHealthUpgradeNameLocText.GetLocalisedString();
                    itemToPopulate.KeyStatLabel.Text = HangerWorkshopHealthUpgradeStatIncreaseTextLocText.GetLocalisedString();
                    itemToPopulate.MechUpgradeIcon.Texture = HealthUpgradeIcon;
                    upgradeAmountGained = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxHealthUpgradeAmountGained;
                    break;

                case MechData.MechUpgradeType.MechMaxEnergyUpgrade:
                    itemToPopulate.EquipmentName.Text = HangerWorkshopEnergyUpgradeNameLocText.GetLocalisedString();
                    itemToPopulate.KeyStatLabel.Text = HangerWorkshopEnergyUpgradeStatIncreaseTextLocText.GetLocalisedString();
                    itemToPopulate.MechUpgradeIcon.Texture = EnergyUpgradeIcon;
                    upgradeAmountGained = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxEnergyUpgradeAmountGained;
                    break;

                case MechData.MechUpgradeType.MechMaxAmmoUpgrade:
                    itemToPopulate.EquipmentName.Text = HangerWorkshopAmmoUpgradeNameLocText.GetLocalisedString();
                    itemToPopulate.KeyStatLabel.Text = HangerWorkshopAmmoUpgradeStatIncreaseTextLocText.GetLocalisedString();
                    itemToPopulate.MechUpgradeIcon.Texture = AmmoUpgradeIcon;
                    upgradeAmountGained = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxAmmoUpgradeAmountGained;
                    break;

                case MechData.MechUpgradeType.MechMaxCoolantStorage:
                    itemToPopulate.EquipmentName.Text = HangerWorkshopCoolantUpgradeNameLocText.GetLocalisedString();
                    itemToPopulate.KeyStatLabel.Text = HangerWorkshopCoolantUpgradeStatIncreaseTextLocText.GetLocalisedString();
                    itemToPopulate.MechUpgradeIcon.Texture = CoolantUpgradeIcon;
                    upgradeAmountGained = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxCoolantUpgradeAmountGained;
                    break;

                case MechData.MechUpgradeType.MechMaxRepairStorage:
                    itemToPopulate.EquipmentName.Text = HangerWorkshopRepairUpgradeNameLocText.GetLocalisedString();
                    itemToPopulate.KeyStatLabel.Text = HangerWorkshopRepairUpgradeStatIncreaseTextLocText.GetLocalisedString();
                    itemToPopulate.MechUpgradeIcon.Texture = RepairUpgradeIcon;
                    upgradeAmountGained = CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxRepairUpgradeAmountGained;
                    break;
            }
            // Shows the settings' gain amount with a plus sign, for example 25 becomes "+25".
            itemToPopulate.KeyStatValue.Text = string.Format("+{0}", upgradeAmountGained);
            itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;

            // Upgrade rows have no rarity, so an unselected row always uses the common backing.
            itemToPopulate.MainPanel.BackgroundSprite = CurrentlySelectedItemIndex == itemToPopulate.ItemIndex ? SelectedItemBackingName : CommonItemBackingName;
            // Every upgrade row shows the same white type label.
            itemToPopulate.RarityAndTypeLabel.Text = string.Format("[color #FFFFFF]{0}[/color]", HangerWorkshopUpgradeTypeTextLocText.GetLocalisedString());

            // Shows the price for the current upgrade count, so the label changes after each
            // purchase once the rows are rebuilt.
            itemToPopulate.CostValue.Text = string.Format("[sprite ScrapIcon]{0}", upgradeCost);
        }

    }
    #region Button Functions
    //! @brief Sets open equipment tab to Projectile Weapon, as projectile weapon tab button as been clicked
    public void OnProjectileWeaponTabButton()
    {
        // Changing tabs clears the selection and scrolls the new tab back to the top.
        SetOpenEquipmentTab(EquipmentTabID.ProjectileWeapon);
    }

    //! @brief Sets open equipment tab to Energy Weapon, as energy weapon tab button as been clicked
    public void OnEnergyWeaponTabButton()
    {
        // Opens the energy weapon list from the top with nothing selected.
        SetOpenEquipmentTab(EquipmentTabID.EnergyWeapon);
    }

    //! @brief Sets open equipment tab to Shield, as shield tab button as been clicked
    public void OnShieldTabButton()
    {
        // Opens the shield list, which holds both energy shields and armour.
        SetOpenEquipmentTab(EquipmentTabID.Shield);
    }

    //! @brief Sets open equipment tab to Energy Evasion Systems, as evasion tab button as been clicked
    public void OnEvasionTabButton()
    {
        // Opens the movement system list, shown on the evasion tab.
        SetOpenEquipmentTab(EquipmentTabID.Evasion);
    }

    //! @brief Sets open equipment tab to Mech Upgrades, as Mech Upgrades tab button as been clicked
    public void OnMechUpgradeTabButton()
    {
        // Opens the five repeatable upgrade rows, which are built from MechUpgradeType values
        // rather than from a list.
        SetOpenEquipmentTab(EquipmentTabID.MechUpgrades);
    }

    //! @brief On buy selected item button, this coverts the upgrade or item selected into possesed item in player campaign and removes scrap based off of item cost
    public void OnBuySelectedItemButtonClicked()
    {
        // Nothing happens without a selection. UpdateDialog keeps the button disabled in that
        // case.
        if (CurrentlySelectedItemIndex != -1)
        {
            int scrapCostOfItem = 0;
            switch (CurrentOpenEquipmentTab)
            {
                case EquipmentTabID.EnergyWeapon:
                    // The blueprint is given to the player and its cost read before RemoveAt.
                    // After removal the same index would point to the next entry.
                    PlayerCampaignData.Instance.AddNewWeaponSubsystemForPlayer(EnergyWeaponsBuildable[CurrentlySelectedItemIndex]);
                    scrapCostOfItem = EnergyWeaponsBuildable[CurrentlySelectedItemIndex].ScrapCostToBuild;
                    // Removing the entry moves every later entry up one place, so rows show
                    // shifted entries after the rebuild and the scroll area gets shorter.
                    EnergyWeaponsBuildable.RemoveAt(CurrentlySelectedItemIndex);
                    break;
                case EquipmentTabID.ProjectileWeapon:
                    PlayerCampaignData.Instance.AddNewWeaponSubsystemForPlayer(ProjectileWeaponsBuildable[CurrentlySelectedItemIndex]);
                    scrapCostOfItem = ProjectileWeaponsBuildable[CurrentlySelectedItemIndex].ScrapCostToBuild;
                    ProjectileWeaponsBuildable.RemoveAt(CurrentlySelectedItemIndex);
                    break;
                case EquipmentTabID.Shield:
                    PlayerCampaignData.Instance.AddNewShieldSubsystemForPlayer(ShieldsBuildable[CurrentlySelectedItemIndex]);
                    scrapCostOfItem = ShieldsBuildable[CurrentlySelectedItemIndex].ScrapCostToBuild;
                    ShieldsBuildable.RemoveAt(CurrentlySelectedItemIndex);
                    break;
                case EquipmentTabID.Evasion:
                    PlayerCampaignData.Instance.AddNewMovementSubsystemForPlayer(MovementSysBuildable[CurrentlySelectedItemIndex]);
                    scrapCostOfItem = MovementSysBuildable[CurrentlySelectedItemIndex].ScrapCostToBuild;
                    MovementSysBuildable.RemoveAt(CurrentlySelectedItemIndex);
                    break;
                case EquipmentTabID.MechUpgrades:
                    // The cost is read before GiveMechUpgrade, because the price depends on the
                    // upgrade count that GiveMechUpgrade is given the chance to change.
                    scrapCostOfItem = GetScrapCostOfMechUpdate((MechData.MechUpgradeType)CurrentlySelectedItemIndex);
                    PlayerCampaignData.Instance.PlayerMechData.GiveMechUpgrade((MechData.MechUpgradeType)CurrentlySelectedItemIndex);
                    break;
            }
            // Scrap is taken with no check here. The affordability check is in UpdateDialog, which
            // enables the button.
            PlayerCampaignData.Instance.CurrentScrap -= scrapCostOfItem;
            // Cleared because the selected index no longer refers to the bought item once the list
            // has shifted.
            CurrentlySelectedItemIndex = -1;
            // Saves the purchase and the new scrap total right away.
            SaveSystem.Instance.SaveCampaignData();
            // Refills the rows to show the shortened list or the new upgrade price, and resizes
            // the scroll area.
            RebuildScrollAreaContents();
        }
    }
    #endregion
}
