/*
 * Holds tunable match, economy and presentation values as a Unity ScriptableObject asset, with
 * every value kept in a private serialized field and exposed through a public property that reads
 * or writes that field directly, with no range checks. The loading tip text and the credits text
 * follow one shared pattern: when their L11nId is valid the getter returns the localized string
 * and the setter both stores the raw text and writes it as the English entry for that id in
 * L11nDatabase.Current. OnEnable only guarantees that the tips list is not null; no other field is
 * repaired there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameSettings class that allows developer to adjust game mechanics as needed. All settings are serializable and exposed to the inspector.
/// </summary>
[Serializable]
public class GameSettings : ScriptableObject
{
    /// <summary>
    /// Tips array for tips on the loading screens
    /// </summary>
    [SerializeField]
    private List<LoadingTips> loadingScreenTips;

    /// <summary>
    /// Marked Serializable so that Unity can store the list of tips inside the asset; each tip
    /// pairs a plain fallback string with an optional localization id.
    /// </summary>
    [Serializable]
    public class LoadingTips
    {
        [SerializeField]
        private string loadingTipString;
        [SerializeField]
        private L11nId loadingTipL11Id;

        /// <summary>
        /// The raw string is only read back when the id is invalid, so once a valid id is assigned,
        /// the text shown comes from the localization lookup rather than from the field this setter
        /// just wrote. The setter always updates the fallback field as well, so clearing the id
        /// later still leaves the last text set.
        /// </summary>
        public string LoadingTipString { get { return L11nId.IsValid(this.loadingTipL11Id) ? this.loadingTipL11Id.GetLocalisedString() : this.loadingTipString; } set { this.loadingTipString = value; if (L11nId.IsValid(this.loadingTipL11Id)) { L11nDatabase.Current.SetStringForIdInLanguage(this.loadingTipL11Id, SystemLanguage.English, value); } } }
        /// <summary>
        /// Changing the id does not copy any text into the database; only setting LoadingTipString
        /// does that.
        /// </summary>
        public L11nId LoadingTipL11Id { get { return this.loadingTipL11Id; } set { this.loadingTipL11Id = value; } }
    }

    /// <summary>
    /// Grid dimensions default to 6 by 6, which is 36 cells; both sides are independent, so a
    /// non-square grid can be set.
    /// </summary>
    [SerializeField]
    private int gridSizeX = 6;

    [SerializeField]
    private int gridSizeY = 6;

    public int GridSizeX { get { return this.gridSizeX; } set { this.gridSizeX = value; } }
    public int GridSizeY { get { return this.gridSizeY; } set { this.gridSizeY = value; } }

    /// <summary>
    /// Per-node-type weightings. The defaults add up to 0.84 (0.20 + 0.16 + 0.20 + 0.16 + 0.01 +
    /// 0.01 + 0.10), so nothing in this class requires them to total 1.
    /// </summary>
    [SerializeField]
    private float energyNodeWeighting = 0.20f;

    [SerializeField]
    private float coolantNodeWeighting = 0.16f;

    [SerializeField]
    private float ammoNodeWeighting = 0.20f;

    [SerializeField]
    private float repairNodeWeighting = 0.16f;

    [SerializeField]
    private float linkNodeWeighting = 0.01f;

    [SerializeField]
    private float overdriveNodeWeighting = 0.01f;

    [SerializeField]
    private float scrapNodeWeighting = 0.10f;

    public float EnergyNodeWeighting { get { return this.energyNodeWeighting; } set { this.energyNodeWeighting = value; } }
    public float CoolantNodeWeighting { get { return this.coolantNodeWeighting; } set { this.coolantNodeWeighting = value; } }
    public float AmmoNodeWeighting { get { return this.ammoNodeWeighting; } set { this.ammoNodeWeighting = value; } }
    public float RepairNodeWeighting { get { return this.repairNodeWeighting; } set { this.repairNodeWeighting = value; } }
    public float LinkNodeWeighting { get { return this.linkNodeWeighting; } set { this.linkNodeWeighting = value; } }
    public float OverdriveNodeWeighting { get { return this.overdriveNodeWeighting; } set { this.overdriveNodeWeighting = value; } }
    public float ScrapNodeWeighting { get { return this.scrapNodeWeighting; } set { this.scrapNodeWeighting = value; } }

    /// <summary>
    /// Both default to 3 and are plain ints, so zero or negative values are accepted by the
    /// setters.
    /// </summary>
    [SerializeField]
    private int matchTurnLimit = 3;

    [SerializeField]
    private int minNumNodesForMatch = 3;

    public int MatchTurnLimit { get { return this.matchTurnLimit; } set { this.matchTurnLimit = value; } }
    public int MinNumNodesForMatch { get { return this.minNumNodesForMatch; } set { this.minNumNodesForMatch = value; } }

    /// <summary>
    /// A float, so fractional seconds per turn can be set.
    /// </summary>
    [SerializeField]
    private float secondsPerMatchTurn = 60f;

    public float SecondsPerMatchTurn { get { return this.secondsPerMatchTurn; } set { this.secondsPerMatchTurn = value; } }

    /// <summary>
    /// Per-node amounts for each resource type, each defaulting to 1.
    /// </summary>
    [SerializeField]
    private int amountOfEnergyPerNodeConsumed = 1;

    [SerializeField]
    private int amountOfCoolantPerNodeConsumed = 1;

    [SerializeField]
    private int amountOfAmmoPerNodeConsumed = 1;

    [SerializeField]
    private int amountOfRepairPerNodeConsumed = 1;

    [SerializeField]
    private int amountOfOverdrivePerNodeConsumed = 1;

    [SerializeField]
    private int amountOfMissionResourcePerNodeConsumed = 1;

    public int AmountOfEnergyPerNodeConsumed { get { return this.amountOfEnergyPerNodeConsumed; } set { this.amountOfEnergyPerNodeConsumed = value; } }
    public int AmountOfCoolantPerNodeConsumed { get { return this.amountOfCoolantPerNodeConsumed; } set { this.amountOfCoolantPerNodeConsumed = value; } }
    public int AmountOfAmmoPerNodeConsumed { get { return this.amountOfAmmoPerNodeConsumed; } set { this.amountOfAmmoPerNodeConsumed = value; } }
    public int AmountOfRepairPerNodeConsumed { get { return this.amountOfRepairPerNodeConsumed; } set { this.amountOfRepairPerNodeConsumed = value; } }
    public int AmountOfOverdrivePerNodeConsumed { get { return this.amountOfOverdrivePerNodeConsumed; } set { this.amountOfOverdrivePerNodeConsumed = value; } }
    public int AmountOfMissionResourcePerNodeConsumed { get { return this.amountOfMissionResourcePerNodeConsumed; } set { this.amountOfMissionResourcePerNodeConsumed = value; } }

    /// <summary>
    /// Stored as ints, so the two percentages can only hold whole values such as the defaults 35
    /// and 25.
    /// </summary>
    [SerializeField]
    private int repairCostPerSystemRepair = 5;

    [SerializeField]
    private int percentageOfSystemHealthRepairedOnRepair = 35;

    [SerializeField]
    private int percentageOfSystemHealthLostOnOverheat = 25;

    /// <summary>
    /// A float number of seconds, defaulting to 2.
    /// </summary>
    [SerializeField]
    private float loadScreenMinTime = 2f;

    public int RepairCostPerSystemRepair { get { return this.repairCostPerSystemRepair; } set { this.repairCostPerSystemRepair = value; } }
    public int PercentageOfSystemHealthRepairedOnRepair { get { return this.percentageOfSystemHealthRepairedOnRepair; } set { this.percentageOfSystemHealthRepairedOnRepair = value; } }
    public int PercentageOfSystemHealthLostOnOverheat { get { return this.percentageOfSystemHealthLostOnOverheat; } set { this.percentageOfSystemHealthLostOnOverheat = value; } }
    public float LoadScreenMinTime { get { return this.loadScreenMinTime; } set { this.loadScreenMinTime = value; } }
    /// <summary>
    /// Hands out the live list rather than a copy, so callers adding tips change the asset's own
    /// data.
    /// </summary>
    public List<LoadingTips> LoadingScreenTips { get { return this.loadingScreenTips; } set { this.loadingScreenTips = value; } }

    /// <summary>
    /// The credits text uses the same fallback pattern as LoadingTips: this field is only returned
    /// while creditsStringL11Id is invalid.
    /// </summary>
    [SerializeField]
    private string creditsString;
    /// <summary>
    /// Setting this property with a valid id also overwrites the English entry for that id in the
    /// current database, not just this asset's field.
    /// </summary>
    public string CreditsString { get { return L11nId.IsValid(this.creditsStringL11Id) ? this.creditsStringL11Id.GetLocalisedString() : this.creditsString; } set { this.creditsString = value; if (L11nId.IsValid(this.creditsStringL11Id)) { L11nDatabase.Current.SetStringForIdInLanguage(this.creditsStringL11Id, SystemLanguage.English, value); } } }

    /// <summary>
    /// Declared after the property that reads it; C# allows this, though Unity's inspector lists
    /// serialized fields in declaration order, so it appears after the credits string.
    /// </summary>
    [SerializeField]
    private L11nId creditsStringL11Id;
    public L11nId CreditsStringL11Id { get { return this.creditsStringL11Id; } set { this.creditsStringL11Id = value; } }

    /// <summary>
    /// Base scrap costs for the five mech stat upgrades; health defaults to 500 while the other
    /// four default to 1000.
    /// </summary>
    [SerializeField]
    private int mechMaxHealthUpgradeBaseScrapCost = 500;

    [SerializeField]
    private int mechMaxEnergyUpgradeBaseScrapCost = 1000;

    [SerializeField]
    private int mechMaxAmmoUpgradeBaseScrapCost = 1000;

    [SerializeField]
    private int mechMaxCoolantUpgradeBaseScrapCost = 1000;

    [SerializeField]
    private int mechMaxRepairUpgradeBaseScrapCost = 1000;

    /// <summary>
    /// These five per-purchase increases have no initializer, so a newly created asset starts each
    /// at 0 until set in the inspector.
    /// </summary>
    [SerializeField]
    private int mechMaxHealthUpgradeCostIncreaseAfterEachPurchase;

    [SerializeField]
    private int mechMaxEnergyUpgradeCostIncreaseAfterEachPurchase;

    [SerializeField]
    private int mechMaxAmmoUpgradeCostIncreaseAfterEachPurchase;

    [SerializeField]
    private int mechMaxCoolantUpgradeCostIncreaseAfterEachPurchase;

    [SerializeField]
    private int mechMaxRepairUpgradeCostIncreaseAfterEachPurchase;

    /// <summary>
    /// Amount each upgrade adds to its stat; health defaults to 50, coolant to 2 and the rest to 1.
    /// </summary>
    [SerializeField]
    private int mechMaxHealthUpgradeAmountGained = 50;

    [SerializeField]
    private int mechMaxEnergyUpgradeAmountGained = 1;

    [SerializeField]
    private int mechMaxAmmoUpgradeAmountGained = 1;

    [SerializeField]
    private int mechMaxCoolantUpgradeAmountGained = 2;

    [SerializeField]
    private int mechMaxRepairUpgradeAmountGained = 1;

    public int MechMaxHealthUpgradeBaseScrapCost { get { return this.mechMaxHealthUpgradeBaseScrapCost; } set { this.mechMaxHealthUpgradeBaseScrapCost = value; } }
    public int MechMaxEnergyUpgradeBaseScrapCost { get { return this.mechMaxEnergyUpgradeBaseScrapCost; } set { this.mechMaxEnergyUpgradeBaseScrapCost = value; } }
    public int MechMaxAmmoUpgradeBaseScrapCost { get { return this.mechMaxAmmoUpgradeBaseScrapCost; } set { this.mechMaxAmmoUpgradeBaseScrapCost = value; } }
    public int MechMaxCoolantUpgradeBaseScrapCost { get { return this.mechMaxCoolantUpgradeBaseScrapCost; } set { this.mechMaxCoolantUpgradeBaseScrapCost = value; } }
    public int MechMaxRepairUpgradeBaseScrapCost { get { return this.mechMaxRepairUpgradeBaseScrapCost; } set { this.mechMaxRepairUpgradeBaseScrapCost = value; } }
    public int MechMaxHealthUpgradeCostIncreaseAfterEachPurchase { get { return this.mechMaxHealthUpgradeCostIncreaseAfterEachPurchase; } set { this.mechMaxHealthUpgradeCostIncreaseAfterEachPurchase = value; } }
    public int MechMaxEnergyUpgradeCostIncreaseAfterEachPurchase { get { return this.mechMaxEnergyUpgradeCostIncreaseAfterEachPurchase; } set { this.mechMaxEnergyUpgradeCostIncreaseAfterEachPurchase = value; } }
    public int MechMaxAmmoUpgradeCostIncreaseAfterEachPurchase { get { return this.mechMaxAmmoUpgradeCostIncreaseAfterEachPurchase; } set { this.mechMaxAmmoUpgradeCostIncreaseAfterEachPurchase = value; } }
    public int MechMaxCoolantUpgradeCostIncreaseAfterEachPurchase { get { return this.mechMaxCoolantUpgradeCostIncreaseAfterEachPurchase; } set { this.mechMaxCoolantUpgradeCostIncreaseAfterEachPurchase = value; } }
    public int MechMaxRepairUpgradeCostIncreaseAfterEachPurchase { get { return this.mechMaxRepairUpgradeCostIncreaseAfterEachPurchase; } set { this.mechMaxRepairUpgradeCostIncreaseAfterEachPurchase = value; } }
    public int MechMaxHealthUpgradeAmountGained { get { return this.mechMaxHealthUpgradeAmountGained; } set { this.mechMaxHealthUpgradeAmountGained = value; } }
    public int MechMaxEnergyUpgradeAmountGained { get { return this.mechMaxEnergyUpgradeAmountGained; } set { this.mechMaxEnergyUpgradeAmountGained = value; } }
    public int MechMaxAmmoUpgradeAmountGained { get { return this.mechMaxAmmoUpgradeAmountGained; } set { this.mechMaxAmmoUpgradeAmountGained = value; } }
    public int MechMaxCoolantUpgradeAmountGained { get { return this.mechMaxCoolantUpgradeAmountGained; } set { this.mechMaxCoolantUpgradeAmountGained = value; } }
    public int MechMaxRepairUpgradeAmountGained { get { return this.mechMaxRepairUpgradeAmountGained; } set { this.mechMaxRepairUpgradeAmountGained = value; } }

    /// <summary>
    /// Unity calls OnEnable when the asset is created or loaded, which is where a missing
    /// serialized tips list would show up as null.
    /// </summary>
    private void OnEnable()
    {
        // Goes through the property, so the new empty list is stored in loadingScreenTips and
        // callers can iterate or add without a null check.
        if (LoadingScreenTips == null)
        {
            LoadingScreenTips = new List<LoadingTips>();
        }
    }
}
