/*
 * Saves and loads two data sets, the campaign data in PlayerCampaignData.Instance and the
 * persistent data in IroncastPersistentData.Instance, to per-user files under local application
 * data. Saving flattens the object graph into a string-keyed dictionary with ToDictionary,
 * serializes it with BinaryFormatter, hashes it with MD5, encrypts it with Rijndael keyed by that
 * hash, and writes the header and ciphertext as one FileFormat. Loading reverses these steps: a
 * restricted binder reads the file, the decrypted bytes must match the stored hash, and
 * FromDictionary rebuilds the object from the same key scheme. Loaded campaign data waits in
 * loadedCampaignData until ApplyLoadedCampaignData is called, while loaded persistent data
 * replaces its instance at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Steamworks;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using System.Security.Cryptography;

// Class that handles saving and loading all of the game's persisted data
// this takes the format of writing to disk in a binary format with an encryption overlay
// to prevent easy cheating/modifications.
// Singleton to ensure only one instance of this class can ever exist.
public class SaveSystem
{
    /// <summary>
    /// Recomputed on each access, so the folder switches from Default to the Steam ID folder once
    /// SteamManager reports initialized; files written before that stay in the Default folder.
    /// </summary>
    public static string BaseSaveFilePath
    {
        get
        {
            // if steam is loaded then save and load per steam user (cannot during early initialization though).
            // data is saved under Local Application Data/Ironcast/UserId/...
            // if no steam or failed to load steam for whatever reason default to Local Application Data/Ironcast/Default/...
            
            string workshopDir = "Default/";
            if (SteamManager.Initialized)
            {
                // returns steamId guaranteed logged on. So since we only allow save/loading via steam for now just use this as the dir.
                workshopDir = SteamUser.GetSteamID().ToString() + "/"; 
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ironcast/" + workshopDir);
        }
    }

    public static SaveSystem Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Both file paths are built on BaseSaveFilePath, so they follow the same per-user folder
    /// choice.
    /// </summary>
    public static string CampaignDataSaveFilePath
    {
        get
        {
            return Path.Combine(SaveSystem.BaseSaveFilePath, "Campaign.dat");
        }
    }

    public static string PersistentDataSaveFilePath
    {
        get
        {
            return Path.Combine(SaveSystem.BaseSaveFilePath, "Persistent.dat");
        }
    }

    public void SavePersistentData()
    {
        // The "PersistentData" prefix must match the one LoadPersistentData passes, because
        // FromDictionary looks up keys built from it.
        SaveSystem.Instance.SaveObjectToFile("PersistentData", IroncastPersistentData.Instance, PersistentDataSaveFilePath);
    }

    public void LoadPersistentData() 
    {
        IroncastPersistentData persistentData = SaveSystem.Instance.LoadDataFromFile<IroncastPersistentData>("PersistentData", PersistentDataSaveFilePath);
        // A missing, unreadable or checksum-failing file gives null, which leaves the current
        // instance in place and skips ApplySettings.
        if (persistentData != null)
        {
            IroncastPersistentData.Instance = persistentData;
            IroncastPersistentData.Instance.ApplySettings();
        }
    }

    public void DeletePersistentData()
    {
        try
        {
            File.Delete(PersistentDataSaveFilePath);
        }
        catch (Exception)
        {
            // do nothing because this will occur if the file didn't exist.
        }
    }

    public void SaveCampaignData()
    {
        try 
        { 
            string prefix = "CampaignData";
            // SaveObjectToFile catches and logs its own exceptions, so the steps below still run
            // when the file write fails.
            SaveSystem.Instance.SaveObjectToFile(prefix, PlayerCampaignData.Instance, CampaignDataSaveFilePath);
            DateTime startSaveTimer = System.DateTime.UtcNow;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Round-tripping the live data through the dictionary form gives loadedCampaignData a
            // rebuilt object graph, built the way a load would build it, so
            // HasValidCampaignSaveData turns true without rereading the disk.
            SaveSystem.Instance.ToDictionary<PlayerCampaignData>(prefix, dict, PlayerCampaignData.Instance);
            loadedCampaignData = SaveSystem.Instance.FromDictionary(prefix, dict, typeof(PlayerCampaignData)) as PlayerCampaignData;
        }
        catch (Exception ex)
        {
            // If the round trip throws, loadedCampaignData keeps its previous value.
            Debug.Log("Exception occurred attempting to save campaign data: " + ex.ToString());
        }
    }

    private bool IsScriptableObject(Type typeOfInstance)
    {
        // IsSubclassOf is false for the type itself, hence the equality test.
        return typeOfInstance.IsSubclassOf(typeof(ScriptableObject)) || typeOfInstance == typeof(ScriptableObject);
    }

    public object FromDictionary(string prefix, Dictionary<string, object> dict, Type typeOfInstance)
    {
        object elementValue;
        // A key equal to the bare prefix means the value was stored whole (primitive, enum, string
        // or null), so it is returned as is.
        if (dict.TryGetValue(prefix, out elementValue))
        {
            return elementValue;
        }

        if (typeOfInstance != null)
        {
            // assets are stored as their type and name and looked up from the current campaign.
            if (IsScriptableObject(typeOfInstance) && dict.ContainsKey(prefix + " Type"))
            {
                string str = (dict[prefix + " Type"] as string);
                Type assetType = System.Type.GetType(str);
                string assetFileName = (dict[prefix + " Name"] as string);
                return CampaignData.CurrentCampaign.GetFileFromCampaign(assetFileName, assetType);
            }
            else
            {
                // Strings were stored whole and returned above, so only collection types reach
                // this branch.
                Type enumerable = typeOfInstance.GetInterface("IEnumerable");
                if (enumerable != null)
                {
                    if (dict.ContainsKey(prefix + " Count"))
                    {
                        // The count was written as a long, and the unboxing cast needs exactly a
                        // long. For example, a three-item list under "CampaignData.items" has
                        // "CampaignData.items Count" = 3 and elements under "CampaignData.items 0"
                        // to "CampaignData.items 2".
                        long count = (long)dict[prefix + " Count"];
                        if (typeOfInstance.IsArray)
                        {
                            Type elemType = typeOfInstance.GetElementType();
                            Array arrRet = Array.CreateInstance(elemType, count);
                            for (int i = 0; i < count; ++i)
                            {
                                object arrayElem = FromDictionary(prefix + " " + i, dict, elemType);
                                arrRet.SetValue(arrayElem, i);
                            }
                            return arrRet;
                        }
                        else // List<>
                        {
                            // Non-array collections are created with a parameterless constructor
                            // and filled through IList, with the element type taken from the first
                            // generic argument, as for List<T>.
                            IList list = Activator.CreateInstance(typeOfInstance) as IList;
                            Type genericType = typeOfInstance.GetGenericArguments().First<Type>();
                            for (int i = 0; i < count; ++i)
                            {
                                object genericElement = FromDictionary(prefix + " " + i, dict, genericType);
                                list.Add(genericElement);
                            }
                            return list;
                        }
                    }
                }
            }
        }

        // first try to create the whole class from the name if its a dynamically referenced class pointer 
        // (polymorphism) otherwise assume the class is of type T
        object targetObject = null;
        // A collection type with no " Count" key also falls through to here.
        if (dict.TryGetValue(prefix + " ObjectType", out targetObject))
        {
            Type destType = Type.GetType(targetObject as string);
            // Because the stored type only needs to be assignable to the expected one, a subclass
            // saved in a base-typed field comes back as that subclass. Otherwise the default is
            // returned.
            if (destType != null && typeOfInstance != null && typeOfInstance.IsAssignableFrom(destType))
            {
                // if it's an object then enumerate all of it's fields and generate these as well (structs also contained in this category)
                targetObject = Activator.CreateInstance(destType);
                IEnumerable<FieldInfo> destFields = GetSerialisableFields(destType);
                foreach (FieldInfo field in destFields)
                {
                    object fieldValue = FromDictionary(prefix + "." + field.Name, dict, field.FieldType);
                    // if the value loaded didn't match the expected type set the value to default
                    if (fieldValue != null && !field.FieldType.IsAssignableFrom(fieldValue.GetType()))
                    {
                        fieldValue = GetDefaultValueForType(field.FieldType);
                    }
                    // For structs targetObject is a box, so SetValue changes the very box that is
                    // returned.
                    field.SetValue(targetObject, fieldValue);
                }
                return targetObject;
            }
        }

        // Keys that are absent give null for reference types and a zeroed value for value types,
        // e.g. 0 for an int field added after the file was written.
        return typeOfInstance == null ? null : GetDefaultValueForType(typeOfInstance);
    }

    private void SaveObjectToFile(string prefix, object obj, string filePath)
    {
        try
        {
            // A new per-user folder has no directory on its first save.
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }

            DateTime startSaveTimer = System.DateTime.UtcNow;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            SaveSystem.Instance.ToDictionary(prefix, dict, obj);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (MemoryStream memStream = new MemoryStream())
            {
                binaryFormatter.Serialize(memStream, dict);
                byte[] dataToHash = memStream.ToArray();
                using (MD5 md5 = MD5.Create())
                {
                    FileHeader header = new FileHeader();
                    header.Version = 1;
                    header.TimeStamp = DateTime.UtcNow.ToFileTimeUtc();
                    // The 16-byte MD5 of the plaintext serves both as the integrity check and as
                    // the 128-bit Rijndael key, so the decryptor takes its key from the header.
                    header.Checksum = md5.ComputeHash(dataToHash);
                    // Keeps the plaintext length so loading can trim the cipher's padding.
                    header.DataLen = dataToHash.Length;

                    using (MemoryStream encryptedMemStream = new MemoryStream())
                    {
                        var RMCrypto = new RijndaelManaged();
                        // The CryptoStream must be disposed before encryptedMemStream.ToArray(),
                        // because disposal writes the final padded block.
                        using (var cs = new CryptoStream(encryptedMemStream, RMCrypto.CreateEncryptor(header.Checksum, IV), CryptoStreamMode.Write))
                        {
                            cs.Write(dataToHash, 0, dataToHash.Length);
                        }

                        // Write the encrypted data file
                        using (var fileStream = File.Open(filePath, FileMode.Create))
                        {
                            // FileMode.Create replaces any existing save file, and
                            // LoadDataFromFile reads this FileFormat back in one Deserialize call.
                            FileFormat fileFormat = new FileFormat();
                            fileFormat.Header = header;
                            fileFormat.EncryptedData = encryptedMemStream.ToArray();
                            binaryFormatter.Serialize(fileStream, fileFormat);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Exception occurred attempting to save " + prefix + ": " + ex.ToString());
        }
    }

    public void LoadCampaignDataFromDisk()
    {
        loadedCampaignData = null;
        // HasValidCampaignSaveData afterwards reports whether the file existed, decrypted and
        // passed its checksum.
        loadedCampaignData = LoadDataFromFile<PlayerCampaignData>("CampaignData", CampaignDataSaveFilePath);
    }

    // Generic helper function to load a class instance from disk
    private T LoadDataFromFile<T>(string prefix, string filePath) where T : class
    {
        try
        {
            DateTime startLoadTimer = System.DateTime.UtcNow;
            var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Both Deserialize calls below go through SaveDataBinder, so any other type throws and
            // the catch returns null.
            binaryFormatter.Binder = new SaveDataBinder();
            using (var fileStream = File.Open(filePath, FileMode.Open))
            {
                FileFormat fileContents = (FileFormat)binaryFormatter.Deserialize(fileStream);
                using (MemoryStream encryptedMemStream = new MemoryStream(fileContents.EncryptedData))
                {
                    var RMCrypto = new RijndaelManaged();
                    // The key is the checksum from the header, the same bytes the encryptor used.
                    using (var cs = new CryptoStream(encryptedMemStream, RMCrypto.CreateDecryptor(fileContents.Header.Checksum, IV), CryptoStreamMode.Read))
                    {
                        // The buffer is sized to the ciphertext, which padding makes at least
                        // DataLen long; 100 data bytes encrypt to 112. ReadAtLeast keeps reading
                        // until DataLen bytes arrive or the stream ends, and it does not throw at
                        // the end.
                        byte[] decryptedBytes = new byte[fileContents.EncryptedData.Length];
                        cs.ReadAtLeast(decryptedBytes, fileContents.Header.DataLen, false);

                        // Just to make sure the decrypted data wasn't corrupted, hash the data and check it matches
                        byte[] completeData = decryptedBytes.Take(fileContents.Header.DataLen).ToArray();
                        using (MD5 md5 = MD5.Create())
                        {
                            byte[] thisChecksum = md5.ComputeHash(completeData);
                            // A length mismatch or any differing byte returns null, the same
                            // result as a missing file.
                            if (fileContents.Header.Checksum.Length != thisChecksum.Length)
                            {
                                return null;
                            }
                            for (int i = 0; i < thisChecksum.Length; ++i)
                            {
                                if (thisChecksum[i] != fileContents.Header.Checksum[i])
                                {
                                    return null;
                                }
                            }
                        }

                        using (MemoryStream memStream = new MemoryStream(completeData))
                        {
                            object obj = binaryFormatter.Deserialize(memStream);
                            Dictionary<string, object> dict = (Dictionary<string, object>)obj;
                            Debug.Log(filePath + " data load took: " + (DateTime.UtcNow - startLoadTimer));
                            // "as T" yields null if the rebuilt object is of another type.
                            return SaveSystem.Instance.FromDictionary(prefix, dict, typeof(T)) as T;
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // swallow exceptions if the data was not able to be loaded.
        }
        // Reached after any exception, including a missing file or a type the binder rejects.
        return null;
    }

    public bool HasValidCampaignSaveData 
    {
        get 
        {
            // True after a successful load or campaign save, false after a failed load or a
            // delete.
            return loadedCampaignData != null;
        }
    }

    public void ApplyLoadedCampaignData()
    {
        // Assigns the staged object itself, so with nothing loaded PlayerCampaignData.Instance
        // becomes null; check HasValidCampaignSaveData first.
        PlayerCampaignData.Instance = loadedCampaignData;
    }

    public void DeleteCampaignData()
    {
        try
        {
            File.Delete(SaveSystem.CampaignDataSaveFilePath);
            // The staged data is cleared only when File.Delete returns without throwing.
            loadedCampaignData = null;
        }
        catch (Exception)
        {
            // do nothing because this will occur if the file didn't exist.
        }
    }

    static SaveSystem()
    {
        // Runs before any static member is first used, so Instance is set whenever it is read.
        SaveSystem.instance = new SaveSystem();
    }

    private object GetDefaultValueForType(Type typeOfInstance)
    {
        // Value types get their zeroed instance (0, false, or a struct with zeroed fields);
        // reference types get null.
        return typeOfInstance.IsValueType ? Activator.CreateInstance(typeOfInstance) : null;
    }

    /// <summary>
    /// Writes keys that FromDictionary reads back. For a class with an int field "hp" = 5 and a
    /// two-string list "items" under "CampaignData", it writes "CampaignData ObjectType",
    /// "CampaignData.hp" = 5, "CampaignData.items 0", "CampaignData.items 1" and
    /// "CampaignData.items Count" = 2.
    /// </summary>
    public void ToDictionary<T>(string prefix, Dictionary<string, object> dict, T value)
    {
        if (value == null)
        {
            // Null is stored under the bare prefix, so FromDictionary returns null at its first
            // lookup.
            dict.Add(prefix, null);
            return;
        }
        if (ValueCanBeSerialisedWhole(value.GetType()))
        {
            dict.Add(prefix, value);
        }
        else if (IsScriptableObject(value.GetType())) 
        {
            ScriptableObject so = (value as ScriptableObject);
            // Only the type and asset name are kept; on load the asset is fetched again from the
            // current campaign.
            dict.Add(prefix + " Type", GetFullTypeName(so.GetType()));
            dict.Add(prefix + " Name", so.name);
        }
         // don't consider strings an enumerable (they are anyway of course, but we don't want to brute force them)
        else if (value.GetType().GetInterface("IEnumerable") != null && value.GetType() != typeof(string) && !value.GetType().IsValueType) 
        {
            long count = 0;
            // Each element goes under the prefix plus a space and its index, and the total is
            // added afterwards as a long.
            foreach (object entry in value as IEnumerable)
            {
                string entryPrefix = prefix + " " + count;
                SaveSystem.Instance.ToDictionary<object>(entryPrefix, dict, entry);
                ++count;
            }
            dict.Add(prefix + " Count", count);
        }
        else
        {
            // The runtime type is stored assembly-qualified, so a derived object held in a
            // base-typed field keeps its own type.
            dict.Add(prefix + " ObjectType", GetFullTypeName(value.GetType()));
            IEnumerable<FieldInfo> fields = GetSerialisableFields(value.GetType());
            foreach (FieldInfo field in fields)
            {
                string fieldPrefix = prefix + "." + field.Name;
                object fieldValue = field.GetValue(value);
                SaveSystem.Instance.ToDictionary<object>(fieldPrefix, dict, fieldValue);
            }
        }
    }

    private IEnumerable<FieldInfo> GetSerialisableFields(Type type)
    {
        // Returns the type's own public and non-public instance fields plus inherited public or
        // protected ones. Private fields declared in base classes are left out, so they are
        // neither saved nor restored.
        return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    private string GetFullTypeName(Type type)
    {
        // Assembly-qualified names let Type.GetType resolve the type on load without being told
        // which assembly to search.
        return type.AssemblyQualifiedName;
    }

    private bool ValueCanBeSerialisedWhole(Type valueType)
    {
        // An int passes both tests. A string passes because it is not a value type, and an enum
        // passes through IsEnum. Any other struct fails the second test and is saved field by
        // field.
        return (valueType.IsValueType || valueType == typeof(string)) && (!valueType.IsValueType || valueType.IsEnum || valueType.IsPrimitive);
    }

    // Save files are read back only as the types that SaveObjectToFile writes: the file's header, the dictionary of saved values (and its
    // string comparer) and the values' enums (primitives and strings are read without asking the binder)
    private sealed class SaveDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        private static readonly Type[] SavedTypes = { typeof(FileFormat), typeof(FileHeader), typeof(Dictionary<string, object>), typeof(KeyValuePair<string, object>), Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]") };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the name the stream asks for. An unresolvable type, or one that is neither
            // an enum nor listed, throws, which LoadDataFromFile turns into a null result.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || (!type.IsEnum && !SavedTypes.Contains(type)))
            {
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }
    }

    [System.Serializable]
    private struct FileFormat
    {
        /// <summary>
        /// The header is stored unencrypted beside the ciphertext, because its Checksum is needed
        /// to decrypt.
        /// </summary>
        public FileHeader Header;
        public byte[] EncryptedData;
    }

    [System.Serializable]
    private struct FileHeader
    {
        public int Version;
        public long TimeStamp;
        /// <summary>
        /// MD5 of the plaintext, also used as the Rijndael key.
        /// </summary>
        public byte[] Checksum;
        /// <summary>
        /// Plaintext length before padding.
        /// </summary>
        public int DataLen;
    }
    private static SaveSystem instance;
    /// <summary>
    /// Staged campaign data, filled by a load or a save and made live only by
    /// ApplyLoadedCampaignData.
    /// </summary>
    private PlayerCampaignData loadedCampaignData;
    private IroncastPersistentData loadedIroncastPersistentData;
    /// <summary>
    /// Both the encryptor and the decryptor use these bytes as the IV. Their 16 bytes match
    /// Rijndael's default 128-bit block size, and changing them would make earlier saves fail their
    /// checksum.
    /// </summary>
    private readonly byte[] IV = new byte[16] {
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00 };

    /// <summary>
    /// Private, so the instance from the static constructor is the only one.
    /// </summary>
    private SaveSystem()
    {
    }
}
