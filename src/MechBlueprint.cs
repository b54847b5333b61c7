/*
 * Holds a mech template asset: its name, candidate chassis, stat ranges, and the rules for
 * choosing its weapon, shield and movement subsystems. In UseSpecificSubsystems mode, the
 * Get…FromBlueprint methods return fixed, assigned definitions. In ChooseRandomlyFromSelection
 * mode, they take the highest tier of choices not above the mission level. In play mode they then
 * drop entries that the campaign's global unlocks mark as locked, and make a weighted random pick.
 * Weapons A and B are picked in separate calls, and each call passes the weapon already in the
 * other slot so the two slots differ when the tier allows.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MechBlueprint : ScriptableObject 
{
	#region Enums
	/// <summary>
	/// Decides whether the subsystem getters roll from the tiered choice lists or return the
	/// specific fields, for all three subsystem kinds at once.
	/// </summary>
	public enum ChooseComponentMethodEnum
	{
		ChooseRandomlyFromSelection,
		UseSpecificSubsystems
	}
	#endregion // Enums

	#region Data Classes

    #region WEAPONS
    [System.Serializable]
    public class WeaponChoice
    {
        /// <summary>
        /// A null subsystem here breaks the play-mode lock filter, which reads its category.
        /// </summary>
        public WeaponSubsystemDefinition WeaponSubsystem;
        /// <summary>
        /// Relative weight among the choices left in the same tier after filtering.
        /// </summary>
        public float ChoiceWeight = 1.0f;
    }

    [System.Serializable]
    public class WeaponChoicesAtMissionNumber
    {
        /// <summary>
        /// The tier becomes active once the mission level reaches this value, and the highest
        /// active tier wins.
        /// </summary>
        public int LevelToUseAt = 1;
        public List<WeaponChoice> WeaponChoices = new List<WeaponChoice>();
    }
    #endregion

    #region SHIELDS
    [System.Serializable]
    public class ShieldChoice
    {
        public ShieldSubsystemDefinition ShieldSubsystem;
        public float ChoiceWeight = 1.0f;
    }

    [System.Serializable]
    public class ShieldChoicesAtMissionNumber
    {
        public int LevelToUseAt = 1;
        public List<ShieldChoice> ShieldChoices = new List<ShieldChoice>();
    }
    #endregion

    #region MOVEMENT
    [System.Serializable]
    public class MovementChoice
    {
        public MovementSubsystemDefinition MovementSubsystem;
        public float ChoiceWeight = 1.0f;
    }

    [System.Serializable]
    public class MovementChoicesAtMissionNumber
    {
        public int LevelToUseAt = 1;
        public List<MovementChoice> MovementChoices = new List<MovementChoice>();
    }
    #endregion

    #endregion // Data Classes

    #region Fields
    [SerializeField] private string mechName = string.Empty;
    [SerializeField] private List<MechChassisDefinition> chassisToChooseFrom = new List<MechChassisDefinition>();

	/// <summary>
	/// These stat ranges and the chassis list are only stored and exposed through properties; no
	/// method in this class reads them.
	/// </summary>
	[SerializeField] private RangeIntVariable maxMechHealth = new RangeIntVariable(200, 200);
	[SerializeField] private RangeIntVariable maxEnergyStorage = new RangeIntVariable(20, 20);
	[SerializeField] private RangeIntVariable maxAmmoStorage = new RangeIntVariable(20, 20);
	[SerializeField] private RangeIntVariable maxCoolantStorage = new RangeIntVariable(20, 20);
    [SerializeField] private RangeIntVariable maxRepairStorage = new RangeIntVariable(20, 20);

	/// <summary>
	/// When choosing the a part, how do we choose it? From random pool parts, or by specific def.
	/// </summary>
	[SerializeField] private ChooseComponentMethodEnum chooseComponentMethod = ChooseComponentMethodEnum.ChooseRandomlyFromSelection;

	#region WEAPON SUBSYSTEMS
	/// <summary>
	/// Used if chooseComponentMethod is set to ChooseRandomlyFromSelection
	/// </summary>
	[SerializeField] private List<WeaponChoicesAtMissionNumber> weaponChoicesForMissionLevelList = new List<WeaponChoicesAtMissionNumber>();
	
	/// <summary>
	/// Used if chooseComponentMethod is set to UseSpecificSubsystems
	/// </summary>
	[SerializeField] public WeaponSubsystemDefinition specificWeaponAChoice = null;
	/// <summary>
	/// Used if chooseComponentMethod is set to UseSpecificSubsystems
	/// </summary>
	[SerializeField] public WeaponSubsystemDefinition specificWeaponBChoice = null;
	#endregion // WEAPON SUBSYSTEMS

	#region SHIELD SUBSYSTEMS
	/// <summary>
	/// Used if chooseComponentMethod is set to ChooseRandomlyFromSelection
	/// </summary>
	[SerializeField] private List<ShieldChoicesAtMissionNumber> shieldChoicesForMissionLevelList = new List<ShieldChoicesAtMissionNumber>();
	
	/// <summary>
	/// Used if chooseComponentMethod is set to UseSpecificSubsystems
	/// </summary>
	[SerializeField] public ShieldSubsystemDefinition specificShieldChoice = null;
	#endregion // SHIELD SUBSYSTEMS

	#region MOVEMENT SUBSYSTEMS
	/// <summary>
	/// Used if chooseComponentMethod is set to ChooseRandomlyFromSelection
	/// </summary>
	[SerializeField] private List<MovementChoicesAtMissionNumber> movementChoicesForMissionLevelList = new List<MovementChoicesAtMissionNumber>();
	
	/// <summary>
	/// Used if chooseComponentMethod is set to UseSpecificSubsystems
	/// </summary>
	[SerializeField] public MovementSubsystemDefinition specificMovementChoice = null;
	#endregion // MOVEMENT SUBSYSTEMS

	#endregion // Fields

	#region Properties 
	public string MechName
	{
		get { return mechName; }
		set { mechName = value; }
	}

    public List<MechChassisDefinition> ChassisToChooseFrom
    {
        get { return chassisToChooseFrom; }
        set { chassisToChooseFrom = value; }
    }
    
	public RangeIntVariable MaxMechHealth
	{
		get { return maxMechHealth; }
		set { maxMechHealth = value; }
	}

	public RangeIntVariable MaxEnergyStorage
	{
		get { return maxEnergyStorage; }
		set { maxEnergyStorage = value; }
	}

	public RangeIntVariable MaxAmmoStorage
	{
		get { return maxAmmoStorage; }
		set { maxAmmoStorage = value; }
	}

	public RangeIntVariable MaxCoolantStorage
	{
		get { return maxCoolantStorage; }
		set { maxCoolantStorage = value; }
	}

    public RangeIntVariable MaxRepairStorage
    {
        get { return maxRepairStorage; }
        set { maxRepairStorage = value; }
    }

	public ChooseComponentMethodEnum ChooseComponentMethod
	{
		get { return chooseComponentMethod; }
		set { chooseComponentMethod = value; }
	}

	public List<WeaponChoicesAtMissionNumber> WeaponChoicesForMissionLevelList
	{
		get { return weaponChoicesForMissionLevelList; }
		set { weaponChoicesForMissionLevelList = value; }
	}

	public WeaponSubsystemDefinition SpecificWeaponAChoice
	{
		get { return specificWeaponAChoice; }
		set { specificWeaponAChoice = value; }
	}

	public WeaponSubsystemDefinition SpecificWeaponBChoice
	{
		get { return specificWeaponBChoice; }
		set { specificWeaponBChoice = value; }
	}

	public List<ShieldChoicesAtMissionNumber> ShieldChoicesForMissionLevelList
	{
		get { return shieldChoicesForMissionLevelList; }
		set { shieldChoicesForMissionLevelList = value; }
	}

	public ShieldSubsystemDefinition SpecificShieldChoice
	{
		get { return specificShieldChoice; }
		set { specificShieldChoice = value; }
	}

	public List<MovementChoicesAtMissionNumber> MovementChoicesForMissionLevelList
	{
		get { return movementChoicesForMissionLevelList; }
		set { movementChoicesForMissionLevelList = value; }
	}

	public MovementSubsystemDefinition SpecificMovementChoice
	{
		get { return specificMovementChoice; }
		set { specificMovementChoice = value; }
	}
	#endregion // Properties

	#region Public Functions
	/// <summary>
	/// In specific mode this returns SpecificWeaponAChoice whatever the mission level or the other
	/// slot holds, so both slots may end up with the same weapon.
	/// </summary>
	public WeaponSubsystemDefinition GetWeaponASubsystemFromBlueprint(int missionLevel, WeaponSubsystemDefinition weaponBAlreadyEquipped)
	{
		WeaponSubsystemDefinition returnWeaponSubsystem = null;
		switch (ChooseComponentMethod)
		{
			case ChooseComponentMethodEnum.ChooseRandomlyFromSelection:
				// Passing weapon B as the one to ignore is what keeps the two slots apart in
				// random mode.
				returnWeaponSubsystem = GetRandomWeaponSubsystemFromLists(missionLevel, weaponBAlreadyEquipped);
				break;

			case ChooseComponentMethodEnum.UseSpecificSubsystems:
				returnWeaponSubsystem = SpecificWeaponAChoice;
				break;
		}
		return returnWeaponSubsystem;
	}
	
	/// <summary>
	/// Mirror of the slot-A getter. The weapon already in slot A is passed as the one to avoid.
	/// </summary>
	public WeaponSubsystemDefinition GetWeaponBSubsystemFromBlueprint(int missionLevel, WeaponSubsystemDefinition weaponAAlreadyEquipped)
	{
		WeaponSubsystemDefinition returnWeaponSubsystem = null;
		switch (ChooseComponentMethod)
		{
			case ChooseComponentMethodEnum.ChooseRandomlyFromSelection:
				returnWeaponSubsystem = GetRandomWeaponSubsystemFromLists(missionLevel, weaponAAlreadyEquipped);
				break;

			case ChooseComponentMethodEnum.UseSpecificSubsystems:
				returnWeaponSubsystem = SpecificWeaponBChoice;
				break;
		}
		return returnWeaponSubsystem;
	}

	/// <summary>
	/// Shields have no second slot, so nothing is excluded and only the tier and lock rules apply.
	/// </summary>
	public ShieldSubsystemDefinition GetShieldSubsystemFromBlueprint(int missionLevel)
	{
		ShieldSubsystemDefinition returnShieldSubsystem = null;
		switch (ChooseComponentMethod)
		{
			case ChooseComponentMethodEnum.ChooseRandomlyFromSelection:
				returnShieldSubsystem = GetRandomShieldSubsystemFromLists(missionLevel);
				break;

			case ChooseComponentMethodEnum.UseSpecificSubsystems:
				returnShieldSubsystem = SpecificShieldChoice;
				break;
		}

        return returnShieldSubsystem;
	}

	public MovementSubsystemDefinition GetMovementSubsystemFromBlueprint(int missionLevel)
	{
		MovementSubsystemDefinition returnMovementSubsystem = null;
		switch (ChooseComponentMethod)
		{
			case ChooseComponentMethodEnum.ChooseRandomlyFromSelection:
				returnMovementSubsystem = GetRandomMovementSubsystemFromLists(missionLevel);
				break;

			case ChooseComponentMethodEnum.UseSpecificSubsystems:
				returnMovementSubsystem = SpecificMovementChoice;
				break;
		}

		return returnMovementSubsystem;
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// Shared by both weapon slots. The steps are: select a tier, copy it, filter out locked
	/// choices and the ignored weapon, then make a weighted pick. It returns null whenever no
	/// eligible choice remains.
	/// </summary>
	private WeaponSubsystemDefinition GetRandomWeaponSubsystemFromLists(int missionLevel, WeaponSubsystemDefinition weaponSubsystemToIgnore)
	{
		List<WeaponChoice> choiceList = null;

		int chosenLevel = -1;
		for(int i = 0; i < WeaponChoicesForMissionLevelList.Count; i++)
		{
			// Example: tiers at 1, 4 and 8 with missionLevel 5 select the tier at 4. The strict <
			// keeps the first of two tiers that share a level, and tiers at -1 or below are never
			// chosen.
			if(missionLevel >= WeaponChoicesForMissionLevelList[i].LevelToUseAt && chosenLevel < WeaponChoicesForMissionLevelList[i].LevelToUseAt)
			{
				choiceList = WeaponChoicesForMissionLevelList[i].WeaponChoices;
				chosenLevel = WeaponChoicesForMissionLevelList[i].LevelToUseAt;
			}
		}

        // Null when missionLevel is below every tier or the selected tier is empty.
        if (choiceList == null || choiceList.Count == 0)
        {
            return null;
        }

        // Working on a copy keeps RemoveAll from altering the asset's serialized tier list.
        List<WeaponChoice> finalChoiceList = new List<WeaponChoice>(choiceList);
        // Outside play mode the lock filter is skipped. Editor calls then see every choice and
        // never touch CampaignData or IroncastPersistentData.
        if (Application.isPlaying)
        {
            // Removes a choice if either the subsystem itself or its equipment category is locked
            // at the player's current global level.
            finalChoiceList.RemoveAll(x => (CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsWeaponSubsystemLocked(x.WeaponSubsystem, IroncastPersistentData.Instance.CurrentGlobalLevel) ||
                CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetIsEquipmentCategoryLocked(x.WeaponSubsystem.WeaponCategoryForGlobalUnlocks, IroncastPersistentData.Instance.CurrentGlobalLevel)));

            // The Count > 1 guard keeps a lone remaining choice even when it matches the other
            // slot. If several entries remain but all of them are the ignored weapon, every one is
            // removed and the method returns null.
            if (finalChoiceList.Count > 1 && weaponSubsystemToIgnore != null)
            {
                finalChoiceList.RemoveAll(x => x.WeaponSubsystem == weaponSubsystemToIgnore);
            }
        }

        // Unlike the loot table, entries are not skipped for a null subsystem. Outside play mode,
        // such an entry can be picked and returned as null.
        float totalWeight = 0.0f;
        for (int i = 0; i < finalChoiceList.Count; i++)
		{
			totalWeight += finalChoiceList[i].ChoiceWeight;
		}

		// Random.Range with floats can return either bound. Example: weights 2, 1, 1 give a total
		// of 4. A choice of 2.7 fails the first entry and drops to 0.7, so the second entry wins.
		// A choice of 0 always takes the first entry, even one with weight 0.
		float choice = Random.Range(0.0f, totalWeight);
		for (int i = 0; i < finalChoiceList.Count; i++)
		{
			if (finalChoiceList[i].ChoiceWeight >= choice)
			{
				return finalChoiceList[i].WeaponSubsystem;
			}
			else
			{
				choice -= finalChoiceList[i].ChoiceWeight;
			}
		}

        // Reached when filtering emptied the list, since the total is then 0 and the walk has
        // nothing to return.
        return null;
	}

	/// <summary>
	/// Same tier, copy, lock-filter and weighted-walk steps as the weapon version, with no
	/// exclusion step.
	/// </summary>
	private ShieldSubsystemDefinition GetRandomShieldSubsystemFromLists(int missionLevel)
	{
		List<ShieldChoice> choiceList = null;

		int chosenLevel = -1;
		for(int i = 0; i < ShieldChoicesForMissionLevelList.Count; i++)
		{
			if(missionLevel >= ShieldChoicesForMissionLevelList[i].LevelToUseAt && chosenLevel < ShieldChoicesForMissionLevelList[i].LevelToUseAt)
			{
				choiceList = ShieldChoicesForMissionLevelList[i].ShieldChoices;
				chosenLevel = ShieldChoicesForMissionLevelList[i].LevelToUseAt;
			}
		}

        if (choiceList == null || choiceList.Count == 0)
        {
            return null;
        }

        // The copy protects the serialized list from the RemoveAll below.
        List<ShieldChoice> finalChoiceList = new List<ShieldChoice>(choiceList);
        // Lock filtering again runs only in play mode, where each choice needs a shield assigned
        // because its category is read.
        if (Application.isPlaying)
        {
            finalChoiceList.RemoveAll(x => (CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsShieldSubsystemLocked(x.ShieldSubsystem, IroncastPersistentData.Instance.CurrentGlobalLevel) ||
                CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetIsEquipmentCategoryLocked(x.ShieldSubsystem.ShieldCategoryForGlobalUnlocks, IroncastPersistentData.Instance.CurrentGlobalLevel)));
        }

        float totalWeight = 0;
		for (int i = 0; i < finalChoiceList.Count; i++)
		{
			totalWeight += finalChoiceList[i].ChoiceWeight;
		}

		// Example: weights 3 and 1 with a choice of 3.5: the first entry fails (3 < 3.5) and the
		// remainder 0.5 selects the second.
		float choice = Random.Range(0.0f, totalWeight);
		for (int i = 0; i < finalChoiceList.Count; i++)
		{
			if (finalChoiceList[i].ChoiceWeight >= choice)
			{
				return finalChoiceList[i].ShieldSubsystem;
			}
			else
			{
				choice -= finalChoiceList[i].ChoiceWeight;
			}
		}

        return null;
	}

	/// <summary>
	/// Same steps as the shield version, applied to movement choices. The tier rule, play-mode lock
	/// filter and weighted walk behave identically.
	/// </summary>
	private MovementSubsystemDefinition GetRandomMovementSubsystemFromLists(int missionLevel)
	{
		List<MovementChoice> choiceList = null;

		int chosenLevel = -1;
		for(int i = 0; i < MovementChoicesForMissionLevelList.Count; i++)
		{
			if(missionLevel >= MovementChoicesForMissionLevelList[i].LevelToUseAt && chosenLevel < MovementChoicesForMissionLevelList[i].LevelToUseAt)
			{
				choiceList = MovementChoicesForMissionLevelList[i].MovementChoices;
				chosenLevel = MovementChoicesForMissionLevelList[i].LevelToUseAt;
			}
		}

        if (choiceList == null || choiceList.Count == 0)
        {
            return null;
        }
        
        List<MovementChoice> finalChoiceList = new List<MovementChoice>(choiceList);
        if (Application.isPlaying)
        {
            // Each movement choice must have a subsystem assigned in play mode, since its movement
            // category is read here.
            finalChoiceList.RemoveAll(x => (CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsMovementSubsystemLocked(x.MovementSubsystem, IroncastPersistentData.Instance.CurrentGlobalLevel) ||
                CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetIsEquipmentCategoryLocked(x.MovementSubsystem.MovementCategoryForGlobalUnlocks, IroncastPersistentData.Instance.CurrentGlobalLevel)));
        }

        float totalWeight = 0.0f;
		for (int i = 0; i < finalChoiceList.Count; i++)
		{
			totalWeight += finalChoiceList[i].ChoiceWeight;
		}

		float choice = Random.Range(0.0f, totalWeight);
		for (int i = 0; i < finalChoiceList.Count; i++)
		{
			if (finalChoiceList[i].ChoiceWeight >= choice)
			{
				return finalChoiceList[i].MovementSubsystem;
			}
			else
			{
				choice -= finalChoiceList[i].ChoiceWeight;
			}
		}

        // Reached only when filtering left no choices, or when floating-point rounding lets the
        // remainder pass every weight.
        return null;
	}

    /// <summary>
    /// Unity calls OnEnable when the asset loads. Replacing null lists here lets the tier loops
    /// read Count and lets the editor add entries without a null check.
    /// </summary>
    void OnEnable()
    {
        if (ChassisToChooseFrom == null)
        {
            ChassisToChooseFrom = new List<MechChassisDefinition>();
        }
        if(WeaponChoicesForMissionLevelList == null)
        {
            WeaponChoicesForMissionLevelList = new List<WeaponChoicesAtMissionNumber>();
        }
        if(ShieldChoicesForMissionLevelList == null)
        {
            ShieldChoicesForMissionLevelList = new List<ShieldChoicesAtMissionNumber>();
        }
        if(MovementChoicesForMissionLevelList == null)
        {
            MovementChoicesForMissionLevelList = new List<MovementChoicesAtMissionNumber>();
        }
    }
	#endregion // Private Functions
}
