/*
 * Holds a mission's named int, string and bool variables. Designer-declared global and local
 * defaults are serialized in six name/default containers. InitVariableRuntimeData copies them into
 * per-type runtime dictionaries, adds built-in int and bool entries keyed by their enum member
 * names, and records each name's type. Get/Set calls then read and write current values by name,
 * while the UpdateBuiltIn calls write through enum-indexed caches that share the same entry
 * objects. Built-in strings are never stored; they are computed from campaign data on each read.
 * InitVariableRuntimeData must run before any lookup, because the runtime dictionaries start null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MissionVariables : ScriptableObject
{
    #region Variable Container Generic Class
    /// <summary>
    /// Keeps variable declarations as two parallel lists: index i of variableNames pairs with index
    /// i of variableDefaultValues. Every add and delete below changes both lists at the same index,
    /// which keeps that pairing intact.
    /// </summary>
    [Serializable]
    public class MissionVariableContainer<T>
    {
        #region Member Variables
        [SerializeField]
        private List<string> variableNames;
        [SerializeField]
        private List<T> variableDefaultValues;
        #endregion

        public MissionVariableContainer()
        {
            variableNames = new List<string>();
            variableDefaultValues = new List<T>();
        }

        /// <summary>
        /// Adds one RuntimeVariableData per declared name, tagging each with isGlobalVar so
        /// ResetVariables can later pick global or local entries. Dictionary.Add throws
        /// ArgumentException when a name is already a key. So a name declared in both the global
        /// and the local container of one type stops initialisation.
        /// </summary>
        public void PopulateRuntimeVariableDictionary(ref Dictionary<string, RuntimeVariableData<T>> dictionaryToPopulate, bool isGlobalVar)
        {
            for (int i = 0; i < variableNames.Count; ++i)
            {
                dictionaryToPopulate.Add(variableNames[i], new RuntimeVariableData<T>(variableDefaultValues[i], isGlobalVar));
            }
        }

        /// <summary>
        /// This is a linear search with default string equality, so names are case-sensitive and
        /// each call scans the declared names in order.
        /// </summary>
        public bool DoesVariableExist(string variableName)
        {
            return variableNames.Contains(variableName);
        }

        /// <summary>
        /// Finds the name's index and returns the default stored at the same index. An unknown name
        /// throws InvalidOperationException rather than returning default(T).
        /// </summary>
        public T GetVariableDefaultValue(string variableName)
        {
            if (DoesVariableExist(variableName) == false)
            {
                throw new InvalidOperationException(typeof(T).ToString() + "Var called '" + variableName + "' does not exist");
            }

            int indexOfName = variableNames.IndexOf(variableName);
            return variableDefaultValues[indexOfName];
        }

        /// <summary>
        /// Rejects a name already present so each name appears once. This keeps IndexOf unambiguous
        /// and keeps this container from causing duplicate-key errors when its entries are copied
        /// into a runtime dictionary.
        /// </summary>
        public void AddNewVariable(string variableName, T defaultValue)
        {
            if (DoesVariableExist(variableName) == true)
            {
                throw new InvalidOperationException(typeof(T) + "Var called '" + variableName + "' already exists when trying to add!");
            }

            variableNames.Add(variableName);
            variableDefaultValues.Add(defaultValue);
        }

        /// <summary>
        /// Removes the same index from both lists. For example, with names [a, b, c], deleting b
        /// removes index 1 from each, leaving a and c still paired with their own defaults.
        /// </summary>
        public void DeleteVariable(string variableName)
        {
            if (DoesVariableExist(variableName) == false)
            {
                throw new InvalidOperationException(typeof(T) + "Var called '" + variableName + "' does not exist, yet trying to delete!");
            }

            int indexOfName = variableNames.IndexOf(variableName);
            variableNames.RemoveAt(indexOfName);
            variableDefaultValues.RemoveAt(indexOfName);
        }
    }

    /// <summary>
    /// These concrete non-generic subclasses give the serialized fields below a closed type for
    /// each value kind. They add no behaviour beyond the base constructor.
    /// </summary>
    [Serializable]
    public class MissionVariableContainer_Int : MissionVariableContainer<int>
    {
        public MissionVariableContainer_Int() : base()
        {
        }
    }

    [Serializable]
    public class MissionVariableContainer_String : MissionVariableContainer<string>
    {
        public MissionVariableContainer_String() : base()
        {
        }
    }

    [Serializable]
    public class MissionVariableContainer_Bool : MissionVariableContainer<bool>
    {
        public MissionVariableContainer_Bool() : base()
        {
        }
    }
    #endregion

    #region Runtime Variable Data Container
    /// <summary>
    /// Runtime state of one variable: CurrentValue changes during play, while DefaultValue and
    /// IsGlobalVar are fixed once the constructor runs.
    /// </summary>
    public class RuntimeVariableData<T>
    {
        public RuntimeVariableData(T defaultValue, bool isGlobalVal)
        {
            DefaultValue = defaultValue;
            IsGlobalVar = isGlobalVal;

            // Starts CurrentValue at the default, so a new entry reads exactly like one that has
            // just been reset.
            ResetVariable();
        }

        public T CurrentValue
        {
            get;
            set;
        }

        public T DefaultValue
        {
            get;
            private set;
        }

        public bool IsGlobalVar
        {
            get;
            private set;
        }

        /// <summary>
        /// Restores CurrentValue from the stored default. For example, an int declared with default
        /// 5 and later set to 12 reads 5 again after this call.
        /// </summary>
        public void ResetVariable()
        {
            CurrentValue = DefaultValue;
        }
    }
    #endregion

    #region Built-in variable enums
    /// <summary>
    /// Members are numbered from zero in declaration order, so each value doubles as an index into
    /// BuiltInIntEnumToVarCache, and its name becomes the runtime variable key.
    /// TotalNumBuiltInIntVars must stay last because it serves as the member count. Renaming a
    /// member changes the variable name that lookups must use.
    /// </summary>
    public enum BuiltInIntVars
    {
        //Non-battle, player related ints
        PlayerCurrentTotalScrap,
        PlayerCurrentTotalXP,
        PlayerCurrentTotalWarAssets,

        PlayerMechHealth,
        PlayerMechAmmo,
        PlayerMechEnergy,
        PlayerMechCoolant,
        PlayerMechRepair,
        PlayerMechOverdrive,
        PlayerMechMissionResource,

        PlayerWeaponAHealth,
        PlayerWeaponBHealth,
        PlayerShieldHealth,
        PlayerMovementHealth,

        PlayerMechMaxHealth,
        PlayerMechMaxAmmo,
        PlayerMechMaxEnergy,
        PlayerMechMaxCoolant,
        PlayerMechMaxRepair,
        PlayerMechMaxOverdrive,

        PlayerWeaponAMaxHealth,
        PlayerWeaponBMaxHealth,
        PlayerShieldMaxHealth,
        PlayerMovementMaxHealth,

        PlayerShieldLevel,
        PlayerShieldMaxLevel,
        PlayerShieldValue,
        PlayerArmourProtectionPercentage,

        PlayerMovementLevel,
        PlayerMovementMaxLevel,
        PlayerEvasionPercentage,


        //Battle ints about the current enemy being focused
        CurrentEnemyFocusMechHealth,
        CurrentEnemyFocusMechAmmo,
        CurrentEnemyFocusMechEnergy,
        CurrentEnemyFocusMechCoolant,
        CurrentEnemyFocusMechRepair,
        CurrentEnemyFocusMechOverdrive,
        CurrentEnemyFocusMechMissionResource,

        CurrentEnemyFocusWeaponAHealth,
        CurrentEnemyFocusWeaponBHealth,
        CurrentEnemyFocusShieldHealth,
        CurrentEnemyFocusMovementHealth,

        CurrentEnemyFocusMechMaxHealth,
        CurrentEnemyFocusMechMaxAmmo,
        CurrentEnemyFocusMechMaxEnergy,
        CurrentEnemyFocusMechMaxCoolant,
        CurrentEnemyFocusMechMaxRepair,
        CurrentEnemyFocusMechMaxOverdrive,

        CurrentEnemyFocusWeaponAMaxHealth,
        CurrentEnemyFocusWeaponBMaxHealth,
        CurrentEnemyFocusShieldMaxHealth,
        CurrentEnemyFocusMovementMaxHealth,

        CurrentEnemyFocusShieldLevel,
        CurrentEnemyFocusShieldMaxLevel,
        CurrentEnemyFocusShieldValue,
        CurrentEnemyFocusArmourProtectionPercentage,

        CurrentEnemyFocusMovementLevel,
        CurrentEnemyFocusMovementMaxLevel,
        CurrentEnemyFocusEvasionPercentage,


        //Current mission ints
        MissionCurrentTurn,
        MissionTurnsLeft,
        LastBattleNodeNumMechsDestroyed,
        MissionTotalNumMechsDestroyed,

        TotalNumBuiltInIntVars
    }

    /// <summary>
    /// Same layout as the int enum. Eleven members come before TotalNumBuiltInBoolVars, so it
    /// equals 11 and sizes the bool cache.
    /// </summary>
    public enum BuiltInBoolVars
    {
        //Build in player commander bools
        PlayerCommanderIsMale,
        PlayerCommanderIsFemale,

        //Player mech body type bools
        PlayerDefenceSystemIsEnergyShield,
        PlayerDefenceSystemIsArmour,

        //Battle Bools about the current enemy being focused
        CurrentEnemyFocusDefenceSystemIsEnergyShield,
        CurrentEnemyFocusDefenceSystemIsArmour,

        PlayerHasTargetWindowOpen,
        PlayerIsTargetingEnemyWeaponA,
        PlayerIsTargetingEnemyWeaponB,
        PlayerIsTargetingEnemyShields,
        PlayerIsTargetingEnemyMovement,

        TotalNumBuiltInBoolVars
    }

    /// <summary>
    /// Unlike the int and bool enums, these members get no runtime entry or cache slot. String
    /// lookups instead compare names against members of this enum inside LookUpBuiltInStringVars
    /// and IsVarABuiltInString.
    /// </summary>
    public enum BuiltInStringVars
    {
        PlayerCommanderFullName,
        PlayerCommanderTitleAndLastName,
        PlayerCommanderNameTitle,
        PlayerCommanderFirstName,
        PlayerCommanderMiddleNames,
        PlayerCommanderLastName,
        PlayerMechName,
        PlayerMechEquippedWeaponAName,
        PlayerMechEquippedWeaponBName,
        PlayerMechEquippedShieldName,
        PlayerMechEquippedMovementName,


        //Battle Strings about the current enemy being focused
        CurrentEnemyFocusMechName,
        CurrentEnemyFocusMechEquippedWeaponAName,
        CurrentEnemyFocusMechEquippedWeaponBName,
        CurrentEnemyFocusMechEquippedShieldName,
        CurrentEnemyFocusMechEquippedMovementName,

        CurrentMissionLocationName,

        TotalNumBuiltInStringVars
    }
    #endregion

    #region Member Variables
    /// <summary>
    /// The runtime dictionaries are not serialized and stay null until InitVariableRuntimeData
    /// creates them. Before that, every getter, setter and ResetVariables call throws
    /// NullReferenceException.
    /// </summary>
    [NonSerialized]
    private Dictionary<string, RuntimeVariableData<int>> RuntimeIntVars;
    [NonSerialized]
    private Dictionary<string, RuntimeVariableData<string>> RuntimeStringVars;
    [NonSerialized]
    private Dictionary<string, RuntimeVariableData<bool>> RuntimeBoolVars;

    /// <summary>
    /// Maps every runtime int, string and bool name to its value type. Built-in strings are absent
    /// because they have no runtime entry.
    /// </summary>
    [NonSerialized]
    private Dictionary<string, Type> VarNameToTypeDictionary;

    /// <summary>
    /// Designer-declared defaults, split by type and scope. Global entries are tagged IsGlobalVar
    /// true and local ones false when they are copied at initialisation.
    /// </summary>
    [SerializeField]
    private MissionVariableContainer_Int globalInts;
    [SerializeField]
    private MissionVariableContainer_String globalStrings;
    [SerializeField]
    private MissionVariableContainer_Bool globalBools;

    [SerializeField]
    private MissionVariableContainer_Int localInts;
    [SerializeField]
    private MissionVariableContainer_String localStrings;
    [SerializeField]
    private MissionVariableContainer_Bool localBools;

    /// <summary>
    /// Sized by the sentinel members and indexed by enum value. Each slot holds the same
    /// RuntimeVariableData object that the runtime dictionary stores under the enum name, so writes
    /// through the cache are seen by GetIntVar and GetBoolVar. Slots stay null until
    /// InitVariableRuntimeData fills them.
    /// </summary>
    [NonSerialized]
    private RuntimeVariableData<int>[] BuiltInIntEnumToVarCache = new RuntimeVariableData<int>[(int)BuiltInIntVars.TotalNumBuiltInIntVars];
    [NonSerialized]
    private RuntimeVariableData<bool>[] BuiltInBoolEnumToVarCache = new RuntimeVariableData<bool>[(int)BuiltInBoolVars.TotalNumBuiltInBoolVars];
    #endregion

    /// <summary>
    /// Checks the type dictionary first, then falls back to the built-in string names. It returns
    /// typeof(string) for those and null for any unknown name. After initialisation,
    /// "MissionCurrentTurn" yields int and "PlayerMechName" yields string.
    /// </summary>
    public Type GetTypeOfVariableFromName(string varName)
    {
        //Default out
        Type typeToReturn = null;

        if (VarNameToTypeDictionary.ContainsKey(varName) == false)
        {
            if (IsVarABuiltInString(varName) == true)
            {
                typeToReturn = typeof(string);
            }
        }
        else
        {
            typeToReturn = VarNameToTypeDictionary[varName];
        }

        return typeToReturn;
    }

    #region Get/Set/Update Variables
    /// <summary>
    /// Throws for an unknown name instead of returning 0. Built-in int names such as
    /// "MissionCurrentTurn" are valid here because they are registered in RuntimeIntVars.
    /// </summary>
    public int GetIntVar(string varName)
    {
        if (RuntimeIntVars.ContainsKey(varName) == false)
        {
            throw new InvalidOperationException("No Variable of name '" + varName + "' Exists!");
        }

        return RuntimeIntVars[varName].CurrentValue;
    }

    /// <summary>
    /// Changes only CurrentValue, so the declared default survives and ResetVariables can restore
    /// it. Built-in int names are accepted too, which overwrites a value that UpdateBuiltInIntVar
    /// otherwise maintains.
    /// </summary>
    public void SetIntVar(string varName, int newValue)
    {
        if (RuntimeIntVars.ContainsKey(varName) == false)
        {
            throw new InvalidOperationException("No Variable of name '" + varName + "' Exists!");
        }

        RuntimeIntVars[varName].CurrentValue = newValue;
    }

    /// <summary>
    /// Runtime string variables are checked first, so a declared string variable whose name equals
    /// a built-in name hides the built-in. Only names absent from RuntimeStringVars go to
    /// LookUpBuiltInStringVars, which computes the value from current campaign data on each call.
    /// </summary>
    public string GetStringVar(string varName)
    {
        //Special case, if Player Name or Player Mech Name, return custom content
        if (RuntimeStringVars.ContainsKey(varName) == false)
        {
            string builtInString;

            //If the var lookup of the built in fails, then throw an error.
            if (LookUpBuiltInStringVars(varName, out builtInString) == true)
            {
                return builtInString;
            }

            throw new InvalidOperationException("No Variable of name '" + varName + "' Exists!");
        }

        return RuntimeStringVars[varName].CurrentValue;
    }

    /// <summary>
    /// Built-in string names are not keys in RuntimeStringVars, so setting one throws; they can
    /// only be read.
    /// </summary>
    public void SetStringVar(string varName, string newValue)
    {
        if (RuntimeStringVars.ContainsKey(varName) == false)
        {
            throw new InvalidOperationException("No Variable of name '" + varName + "' Exists!");
        }

        RuntimeStringVars[varName].CurrentValue = newValue;
    }

    public bool GetBoolVar(string varName)
    {
        if (RuntimeBoolVars.ContainsKey(varName) == false)
        {
            throw new InvalidOperationException("No Variable of name '" + varName + "' Exists!");
        }

        return RuntimeBoolVars[varName].CurrentValue;
    }

    public void SetBoolVar(string varName, bool newValue)
    {
        if (RuntimeBoolVars.ContainsKey(varName) == false)
        {
            throw new InvalidOperationException("No Variable of name '" + varName + "' Exists!");
        }

        RuntimeBoolVars[varName].CurrentValue = newValue;
    }

    /// <summary>
    /// Indexes the cache directly by enum value, with no name lookup; before
    /// InitVariableRuntimeData the slot is null and this throws NullReferenceException. For
    /// example, UpdateBuiltInIntVar(MissionCurrentTurn, 3) makes GetIntVar("MissionCurrentTurn")
    /// return 3, because both reach the same entry.
    /// </summary>
    public void UpdateBuiltInIntVar(BuiltInIntVars varName, int newValue)
    {
        BuiltInIntEnumToVarCache[(int)varName].CurrentValue = newValue;
    }

    public void UpdateBuiltInBoolVar(BuiltInBoolVars varName, bool newValue)
    {
        // Works like the int version; the slot is filled by GenerateBuiltInBoolVaraibles during
        // initialisation.
        BuiltInBoolEnumToVarCache[(int)varName].CurrentValue = newValue;
    }

    /// <summary>
    /// Selects entries by their IsGlobalVar flag. resetLocal restores locals, resetGlobal restores
    /// globals, both together restore everything, and neither does nothing. Built-in ints and bools
    /// are flagged global, so a global reset returns them to 0 and false. Only values change, never
    /// dictionary membership, so resetting while enumerating is allowed.
    /// </summary>
    public void ResetVariables(bool resetLocal, bool resetGlobal)
    {
        //Loop through the int vars
        foreach (KeyValuePair<string, RuntimeVariableData<int>> currIntEntry in RuntimeIntVars)
        {
            if((resetLocal == true && currIntEntry.Value.IsGlobalVar == false) || (resetGlobal == true && currIntEntry.Value.IsGlobalVar == true))
            {
                currIntEntry.Value.ResetVariable();
            }
        }

        foreach (KeyValuePair<string, RuntimeVariableData<string>> currStringEntry in RuntimeStringVars)
        {
            if ((resetLocal == true && currStringEntry.Value.IsGlobalVar == false) || (resetGlobal == true && currStringEntry.Value.IsGlobalVar == true))
            {
                currStringEntry.Value.ResetVariable();
            }
        }

        foreach (KeyValuePair<string, RuntimeVariableData<bool>> currBoolEntry in RuntimeBoolVars)
        {
            if ((resetLocal == true && currBoolEntry.Value.IsGlobalVar == false) || (resetGlobal == true && currBoolEntry.Value.IsGlobalVar == true))
            {
                currBoolEntry.Value.ResetVariable();
            }
        }
    }

    /// <summary>
    /// Rebuilds all runtime state from scratch, so calling it again discards current values and
    /// points the built-in caches at fresh entries. Names must be unique within each type across
    /// the global, local and built-in sets, and also unique across the three types. Otherwise one
    /// of the Dictionary.Add calls throws ArgumentException.
    /// </summary>
    public void InitVariableRuntimeData()
    {
        RuntimeIntVars = new Dictionary<string, RuntimeVariableData<int>>();
        RuntimeStringVars = new Dictionary<string, RuntimeVariableData<string>>();
        RuntimeBoolVars = new Dictionary<string, RuntimeVariableData<bool>>();
        VarNameToTypeDictionary = new Dictionary<string, Type>();

        GlobalInts.PopulateRuntimeVariableDictionary(ref RuntimeIntVars, true);
        GlobalStrings.PopulateRuntimeVariableDictionary(ref RuntimeStringVars, true);
        GlobalBools.PopulateRuntimeVariableDictionary(ref RuntimeBoolVars, true);

        LocalInts.PopulateRuntimeVariableDictionary(ref RuntimeIntVars, false);
        LocalStrings.PopulateRuntimeVariableDictionary(ref RuntimeStringVars, false);
        LocalBools.PopulateRuntimeVariableDictionary(ref RuntimeBoolVars, false);

        // Built-in entries go into the same dictionaries as declared ones, which is why the
        // name-based getters, setters and ResetVariables reach them.
        GenerateBuiltInIntVaraibles();
        GenerateBuiltInBoolVaraibles();

        //Populate the var name to type dictionary
        foreach(KeyValuePair<string, RuntimeVariableData<int>> currIntEntry in RuntimeIntVars)
        {
            // These loops run after every dictionary is filled, so the type map includes the
            // built-in int and bool names. An int and a bool that share a name make a later Add
            // throw.
            VarNameToTypeDictionary.Add(currIntEntry.Key, typeof(int));
        }

        foreach (KeyValuePair<string, RuntimeVariableData<string>> currStringEntry in RuntimeStringVars)
        {
            VarNameToTypeDictionary.Add(currStringEntry.Key, typeof(string));
        }

        foreach (KeyValuePair<string, RuntimeVariableData<bool>> currBoolEntry in RuntimeBoolVars)
        {
            VarNameToTypeDictionary.Add(currBoolEntry.Key, typeof(bool));
        }
    }

    /// <summary>
    /// The setters are private, so only this class, through OnEnable, replaces a container. Callers
    /// can still add and delete variables in the returned instance.
    /// </summary>
    public MissionVariableContainer_Int GlobalInts
    {
        get { return globalInts; }
        private set { globalInts = value; }
    }

    public MissionVariableContainer_String GlobalStrings
    {
        get { return globalStrings; }
        private set { globalStrings = value; }
    }

    public MissionVariableContainer_Bool GlobalBools
    {
        get { return globalBools; }
        private set { globalBools = value; }
    }

    public MissionVariableContainer_Int LocalInts
    {
        get { return localInts; }
        private set { localInts = value; }
    }

    public MissionVariableContainer_String LocalStrings
    {
        get { return localStrings; }
        private set { localStrings = value; }
    }

    public MissionVariableContainer_Bool LocalBools
    {
        get { return localBools; }
        private set { localBools = value; }
    }
    #endregion

    #region Built-In Variable Creation/Access
    /// <summary>
    /// Creates one global entry per enum member with default 0 and stores it in the cache slot and
    /// in RuntimeIntVars under the member name. For example, index 0 becomes the key
    /// "PlayerCurrentTotalScrap".
    /// </summary>
    private void GenerateBuiltInIntVaraibles()
    {
        for (int i = 0; i < (int)BuiltInIntVars.TotalNumBuiltInIntVars; ++i)
        {
            BuiltInIntEnumToVarCache[i] = new RuntimeVariableData<int>(0, true);

            //Store these values under a fixed var name
            RuntimeIntVars.Add(((BuiltInIntVars)i).ToString(), BuiltInIntEnumToVarCache[i]);
        }
    }

    /// <summary>
    /// Same as the int version but with default false; index 6 becomes the key
    /// "PlayerHasTargetWindowOpen".
    /// </summary>
    private void GenerateBuiltInBoolVaraibles()
    {
        for (int i = 0; i < (int)BuiltInBoolVars.TotalNumBuiltInBoolVars; ++i)
        {
            BuiltInBoolEnumToVarCache[i] = new RuntimeVariableData<bool>(false, true);

            //Store these values under a fixed var name
            RuntimeBoolVars.Add(((BuiltInBoolVars)i).ToString(), BuiltInBoolEnumToVarCache[i]);
        }
    }

    /// <summary>
    /// Compares varName with the built-in member names in turn and reads the matching value from
    /// PlayerCampaignData.Instance at call time, so results follow current campaign state and are
    /// never cached. builtInString starts empty because an out parameter must be assigned on every
    /// path, including the unmatched one that returns false.
    /// </summary>
    private bool LookUpBuiltInStringVars(string varName, out string builtInString)
    {
        bool successfullyFoundEntry = false;
        builtInString = string.Empty;

        //Player commander strings
        if (varName == BuiltInStringVars.PlayerCommanderFullName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerCommander.GetCommanderFullName();
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerCommanderTitleAndLastName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerCommander.GetCommanderTitlePlusLastName();
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerCommanderFirstName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerCommander.CommanderFirstName;
            successfullyFoundEntry = true;
        }
        else if(varName == BuiltInStringVars.PlayerCommanderMiddleNames.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerCommander.CommanderMiddleNames;
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerCommanderLastName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerCommander.CommanderLastName;
            successfullyFoundEntry = true;
        }

        //Player mech name
        else if (varName == BuiltInStringVars.PlayerMechName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerMech.MechName;
            successfullyFoundEntry = true;
        }

        //Player equipped base loadout names
        else if (varName == BuiltInStringVars.PlayerMechEquippedWeaponAName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_Definition.WeaponSystemName;
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerMechEquippedWeaponBName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_Definition.WeaponSystemName;
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerMechEquippedShieldName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_Definition.ShieldSystemName;
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerMechEquippedMovementName.ToString())
        {
            builtInString = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_Definition.MovementSystemName;
            successfullyFoundEntry = true;
        }

        //Current Mission Location Name
        else if (varName == BuiltInStringVars.CurrentMissionLocationName.ToString())
        {
            // Tutorial missions return fixed placeholder text instead of resolving a location.
            // Other missions look the location up by the current mission number and the active
            // mission's location index.
            if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission == true)
            {
                builtInString = "NOT VALID IN TUTORIAL";
                successfullyFoundEntry = true;
            }
            else
            {
                CampaignPhases.CampaignPhaseMissionLocation missionLoc = CampaignData.CurrentCampaign.CampaignPhases.GetLocationForMissionFromIndex(PlayerCampaignData.Instance.CurrentMissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionLocationIndex);
                builtInString = missionLoc.LocationName;
                successfullyFoundEntry = true;
            }
        }

        return successfullyFoundEntry;
    }

    /// <summary>
    /// Recognises the same names as LookUpBuiltInStringVars without reading any campaign data.
    /// Adding a built-in string needs a matching branch in both methods, or type queries and value
    /// lookups will disagree.
    /// </summary>
    private bool IsVarABuiltInString(string varName)
    {
        bool successfullyFoundEntry = false;

        //Player commander strings
        if (varName == BuiltInStringVars.PlayerCommanderFullName.ToString())
        {
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerCommanderTitleAndLastName.ToString())
        {
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerCommanderFirstName.ToString())
        {
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerCommanderMiddleNames.ToString())
        {
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerCommanderLastName.ToString())
        {
            successfullyFoundEntry = true;
        }

        //Player mech name
        else if (varName == BuiltInStringVars.PlayerMechName.ToString())
        {
            successfullyFoundEntry = true;
        }

        //Player equipped base loadout names
        else if (varName == BuiltInStringVars.PlayerMechEquippedWeaponAName.ToString())
        {
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerMechEquippedWeaponBName.ToString())
        {
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerMechEquippedShieldName.ToString())
        {
            successfullyFoundEntry = true;
        }
        else if (varName == BuiltInStringVars.PlayerMechEquippedMovementName.ToString())
        {
            successfullyFoundEntry = true;
        }

        //Current Mission Location Name
        else if (varName == BuiltInStringVars.CurrentMissionLocationName.ToString())
        {
            successfullyFoundEntry = true;
        }

        return successfullyFoundEntry;
    }
    #endregion

    /// <summary>
    /// Unity calls OnEnable when the asset is created or loaded. This gives every serialized
    /// container a non-null, empty instance before InitVariableRuntimeData or editor code uses it;
    /// the runtime dictionaries are still not created here.
    /// </summary>
    private void OnEnable()
    {
        if (GlobalInts == null)
        {
            GlobalInts = new MissionVariableContainer_Int();
        }
        if (GlobalStrings == null)
        {
            GlobalStrings = new MissionVariableContainer_String();
        }
        if (GlobalBools == null)
        {
            GlobalBools = new MissionVariableContainer_Bool();
        }

        if (LocalInts == null)
        {
            LocalInts = new MissionVariableContainer_Int();
        }
        if (LocalStrings == null)
        {
            LocalStrings = new MissionVariableContainer_String();
        }
        if (LocalBools == null)
        {
            LocalBools = new MissionVariableContainer_Bool();
        }
    }
}
