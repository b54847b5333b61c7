/*
 * Holds localisation entries in one lazily created shared instance; each entry is a string id with
 * per-language text, tagged by bundle and category. Content comes from CSV imports, from ids
 * created at run time, or from compiled per-language string lists loaded from Resources and the
 * current campaign's bundles. It goes out as one CSV text per bundle or, through Compile, as
 * per-bundle, per-language string lists. The supported-language list sets the CSV columns and
 * which lists Compile makes; a CSV import replaces it and string list imports extend it. Lookups
 * return marker strings instead of throwing when an id or translation is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class L11nDatabase {
  /// <summary>
  /// Returned by GetStringForIdInLanguage when no entry has the id; the next constant is returned
  /// when the entry exists but lacks the language.
  /// </summary>
  public const string NotInDatabaseString = "!!#NOT IN DATABASE";
  public const string NotTranslatedString = "!!@NOT TRANSLATED";

  /// <summary>
  /// Volatile, with the double check in Current, so that concurrent first reads create only one
  /// instance and see it fully built.
  /// </summary>
  static volatile L11nDatabase currentInstance;

  private static object createLock = new object();

  public static L11nDatabase Current {
    get {
      if (L11nDatabase.currentInstance == null) {
        lock (createLock) {
          if (L11nDatabase.currentInstance == null) {
            L11nDatabase.currentInstance = new L11nDatabase();
          }
        }
      }
      return L11nDatabase.currentInstance;
    }
  }

  public static string CsvFileName = "localisation.csv";

  /// <summary>
  /// Language of the last string list load that found files; null until then.
  /// </summary>
  SystemLanguage? currentLoadedStringListLanguage;
  readonly List<L11nDatabaseEntry> entries = new List<L11nDatabaseEntry>();

  /// <summary>
  /// Returns a copy, so changing the array does not touch the database.
  /// </summary>
  public L11nDatabaseEntry[] Entries {
    get { return this.entries.ToArray(); }
  }

  readonly List<SystemLanguage> supportedLanguages = new List<SystemLanguage>();

  /// <summary>
  /// Also a copy, built anew on each read, including each loop step in this class.
  /// </summary>
  public SystemLanguage[] SupportedLanguages {
    get { return this.supportedLanguages.ToArray(); }
  }

  public static string NonBundleCsvFilePath {
    get { return "Assets/Tornero/L11n/" + CsvFileName; }
  }

  public static string SupportedLanguagesPath {
    get { return "Assets/Tornero/L11n/Compiled/Resources/SupportedLanguages.txt"; }
  }

  public static string SupportedLanguagesPathFromResource {
    get { return "SupportedLanguages"; }
  }

  /// <summary>
  /// Bundles loaded at the last successful string list load; it starts empty, so with no campaign
  /// only a language change triggers a load.
  /// </summary>
  CampaignData.LoadedCampaignGameBundle[] bundlesLoadedAtLastLocLoad = new CampaignData.LoadedCampaignGameBundle[0];

  /// <summary>
  /// Reads comma-separated language names from a Resources text asset, ignoring case. Names that
  /// fail to parse are skipped. If the asset is not loaded, the null asset makes the text access
  /// throw, and only English is supported.
  /// </summary>
  public L11nDatabase() {
    //Load the languges from the resource file
    try {
      TextAsset languages = (TextAsset)Resources.Load(SupportedLanguagesPathFromResource);
      foreach (string language in languages.text.Split(',')) {
        try {
          SystemLanguage parsedLang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language, true);
          this.supportedLanguages.Add(parsedLang);
        } catch (Exception) {
          //Just incase the Languag does not exist or is mistyped
        }
      }
    } catch (Exception) {
      //For builds where SupportedLanguages file is unavailable
      this.supportedLanguages.Add(SystemLanguage.English);
    }
  }

  public static bool IsLocCsvPath(string path) {
    return path.EndsWith(CsvFileName);
  }

  /// <summary>
  /// Exact match only; any language not in the list falls back to English, whether or not English
  /// itself is listed.
  /// </summary>
  public SystemLanguage GetClosestSupportedLanguage(SystemLanguage language) {
    if (this.SupportedLanguages.Contains(language)) {
      return language;
    } else {
      return SystemLanguage.English;
    }
  }

  /// <summary>
  /// A fresh GUID string serves as the id.
  /// </summary>
  public L11nId CreateNewIdForString(string bundleId, string category, string text) {
    return AddNewEntry(bundleId, category, Guid.NewGuid().ToString(), text);
  }

  /// <summary>
  /// Rejects a null or already used id. Only the English text is stored, and a null category or
  /// text becomes an empty string.
  /// </summary>
  public L11nId AddNewEntry(string bundleId, string category, string id, string text) {
    if (id == null) throw new ArgumentNullException("id");

    if (FindEntryForId(id) != null) {
      throw new InvalidOperationException("an entry with the id: " + id + " already exists");
    }

    L11nId l11nId = new L11nId(id);

    entries.Add(new L11nDatabaseEntry(bundleId, category ?? string.Empty, l11nId, new Dictionary<SystemLanguage, string> {
      { SystemLanguage.English, text ?? string.Empty }
    }));
    return l11nId;
  }

  /// <summary>
  /// Returns one CSV text per bundle id, keyed by that id. Each starts with the same header row,
  /// then one row per entry of that bundle in list order, with lines joined by the platform
  /// newline.
  /// </summary>
  public Dictionary<string, string> WriteToCsv() {
    string headerRow = this.GetHeaderRow();

    var entriesSortedByBundle = from entry in this.entries group entry by entry.BundleId;
    var csvDict = entriesSortedByBundle.ToDictionary(key => key.Key, val => {
      var rowsMade = new List<string>();
      rowsMade.Add(headerRow);
      rowsMade.AddRange(val.Select(GetCsvForEntry));

      return string.Join(Environment.NewLine, rowsMade.ToArray());
    });

    return csvDict;
  }

  /// <summary>
  /// Cells are category, id, then one text per supported language in header order, and a missing
  /// translation leaves an empty cell. For example, under header Category, Id, English, French, an
  /// entry with only English ends in a blank cell.
  /// </summary>
  private string GetCsvForEntry(L11nDatabaseEntry entry) {
    var values = new List<string>();

    values.Add(entry.Category);
    values.Add(entry.Id.Id);

    foreach (var language in this.SupportedLanguages) {

      string text;

      values.Add(entry.LanguagesToText.TryGetValue(language, out text) ? text : string.Empty);
    }

    return GetCsvForForData(values);
  }

  /// <summary>
  /// Each value goes through CsvHelper.Escape before the comma join.
  /// </summary>
  private static string GetCsvForForData(IEnumerable<string> data) {
    var escaped = from d in data select CsvHelper.Escape(d);
    return string.Join(",", escaped.ToArray());
  }

  private string GetHeaderRow() {
    var headerColumns = new List<string>();
    headerColumns.Add("Category");
    headerColumns.Add("Id");
    headerColumns.AddRange(this.SupportedLanguages.Select(language => language.ToString()));

    return GetCsvForForData(headerColumns);
  }

  /// <summary>
  /// Order matters: the header is checked, then the supported languages are replaced by the
  /// header's language columns, and only then are rows read. AddEntries maps text columns to
  /// languages by the positions in that list.
  /// </summary>
  public void ImportFromCsv(string bundleId, string[] csv) {
    if (csv == null) throw new ArgumentNullException("csv");
    if (csv.Length <= 0) throw new ArgumentException("csv must have some rows");

    var columns = CsvHelper.Read(csv);
    ThrowIfFirstRowIsNotValidHeader(columns);
    SetSupportedLanguages(columns);

    AddEntries(bundleId, columns);
  }

  /// <summary>
  /// Row 0 is the header and is skipped. Column j + 2 holds the text for SupportedLanguages[j], and
  /// empty or null cells are left out, so that language counts as untranslated. An existing id gets
  /// its category and whole text map replaced but keeps its bundle id; a new id is added under the
  /// given bundle.
  /// </summary>
  private void AddEntries(string bundleId, string[,] rows) {
    for (var i = 1; i < rows.GetLength(0); i++) {
      var category = rows[i, 0];
      var id = rows[i, 1];
      var texts = new Dictionary<SystemLanguage, string>();
      for (var j = 0; j < this.SupportedLanguages.Length; j++) {
        var textPosition = j + 2;
        var text = rows[i, textPosition];

        if (!string.IsNullOrEmpty(text)) {
          texts[this.SupportedLanguages[j]] = text;
        }
      }

      var existingEntryById = this.FindEntryForId(id);
      if (existingEntryById != null) {
        existingEntryById.Category = category;
        existingEntryById.LanguagesToText = texts;
      } else {
        this.entries.Add(new L11nDatabaseEntry(bundleId, category, new L11nId(id), texts));
      }
    }
  }

  private L11nDatabaseEntry FindEntryForId(string id) {
    return this.entries.FirstOrDefault(entry => entry.Id.Id == id);
  }

  private L11nDatabaseEntry FindEntryForId(L11nId id) {
    return this.FindEntryForId(id.Id);
  }

  /// <summary>
  /// Clears first, so the list ends up exactly the header's columns from the third on. A name that
  /// is not a SystemLanguage member, matched case-sensitively, aborts the import with an
  /// ArgumentException.
  /// </summary>
  private void SetSupportedLanguages(string[,] rows) {
    this.supportedLanguages.Clear();
    for (var j = 2; j < rows.GetLength(1); j++) {
      var languageStr = rows[0, j];
      try {
        var language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), languageStr);
        this.supportedLanguages.Add(language);
      }
      catch (Exception e) {
        throw new ArgumentException("unsuppoprted language: " + languageStr, e);
      }
    }
  }

  /// <summary>
  /// The header needs at least three columns, starting with category, id and english in any letter
  /// case, so English always comes first in the languages read next.
  /// </summary>
  void ThrowIfFirstRowIsNotValidHeader(string[,] rows) {
    if (rows.GetLength(1) < 3) {
      throw new ArgumentException("csv header must contain at-least 3 parts");
    }
    if (!rows[0, 0].Equals("category", StringComparison.InvariantCultureIgnoreCase)) {
      throw new ArgumentException("expected that the first part of the csv header should be the category");
    }
    if (!rows[0, 1].Equals("id", StringComparison.InvariantCultureIgnoreCase)) {
      throw new ArgumentException("expected that the second part of the csv header should be the id");
    }
    if (!rows[0, 2].Equals("english", StringComparison.InvariantCultureIgnoreCase)) {
      throw new ArgumentException("expected that the third part of the csv header should be the english string");
    }
  }

  /// <summary>
  /// A missing id or translation yields the marker constants rather than an exception.
  /// </summary>
  public string GetStringForIdInLanguage(L11nId id, SystemLanguage language) {
    if (id == null) throw new ArgumentNullException("id");

    var entry = this.FindEntryForId(id);
    if (entry == null) {
      return NotInDatabaseString;
    }

    string text;
    return entry.LanguagesToText.TryGetValue(language, out text) ? text : NotTranslatedString;
  }

  public void SetStringForIdInLanguage(L11nId id, SystemLanguage language, string text) {
    if (id == null) throw new ArgumentNullException("id");

    var entry = this.FindEntryForId(id);

    // If the entry is null it means that the localized string does not exist on the
    // database, and that means that the text can not be set for that language, so
    // this method should not do anything.
    if (entry != null) {
      entry.LanguagesToText[language] = text;
    }
  }

  /// <summary>
  /// Built lazily with yield, so entries are read as the result is enumerated, not when Compile is
  /// called. For each bundle it makes one list per supported language, holding only the entries
  /// that have text in that language.
  /// </summary>
  public IEnumerable<KeyValuePair<string, IEnumerable<L11nStringList>>> Compile() {
    var entriesSplitByBundle = from entry in this.entries group entry by entry.BundleId;

    foreach (var bundle in entriesSplitByBundle) {
      var results = new List<L11nStringList>();
      foreach (SystemLanguage language in this.SupportedLanguages) {
        var entriesInLanguage = bundle.Where(entry => entry.LanguagesToText.ContainsKey(language));
        var stringList = new L11nStringList {
          Language = language,
          Strings = entriesInLanguage.Select(entry => new L11nIdText { Id = entry.Id.Id, Text = entry.LanguagesToText[language] }).ToList()
        };
        results.Add(stringList);
      }

      yield return new KeyValuePair<string, IEnumerable<L11nStringList>>(bundle.Key, results);
    }
  }

  /// <summary>
  /// Reloads only when the language differs from the last successful load, or when the campaign's
  /// loaded bundle sequence has changed, compared in order. The base list from Resources is keyed
  /// by an empty bundle id, and each campaign bundle's list by its own id. The recorded language
  /// and bundles change only when at least one list was found, so a load that finds none is retried
  /// on the next call.
  /// </summary>
  public void LoadStringListForLanguageIfNeeded(SystemLanguage language) {
    var shouldLoadBecauseLanguageChanged = !currentLoadedStringListLanguage.HasValue || currentLoadedStringListLanguage.Value != language;

    var loadedBundlesBefore = this.GetLoadedBundles();
    var shouldLoadBecauseLoadedBundlesChanged = !this.bundlesLoadedAtLastLocLoad.SequenceEqual(loadedBundlesBefore);

    if (shouldLoadBecauseLanguageChanged || shouldLoadBecauseLoadedBundlesChanged) {
      var allStringListsForThisLanguage = new Dictionary<string, L11nStringList>();

      // The asset name is LocStrings_ followed by the language name, for example
      // LocStrings_French.
      var baseLocalizationFile = Resources.Load<L11nStringList>(GetAssetNameForLanguage(language));
      if (baseLocalizationFile != null) {
        // base loc file is empty string id
        allStringListsForThisLanguage.Add(string.Empty, baseLocalizationFile);
      }

      if (CampaignData.CurrentCampaign != null) {
        var compiledLocalizationFilesForBundlesInCampaign = CampaignData.CurrentCampaign.GetBundleIdsAndFilesFromCampaign(L11nDatabase.GetAssetNameForLanguage(language), typeof(L11nStringList));

        foreach (var bundle in compiledLocalizationFilesForBundlesInCampaign) {
          // Dictionary.Add throws if a bundle id repeats or equals the empty key used for the base
          // list.
          allStringListsForThisLanguage.Add(bundle.Key, bundle.Value as L11nStringList);
        }
      }

      if (allStringListsForThisLanguage.Any()) {
        foreach (var pair in allStringListsForThisLanguage) {
          this.ImportFromStringList(pair.Key, pair.Value);
        }

        this.currentLoadedStringListLanguage = language;
        this.bundlesLoadedAtLastLocLoad = loadedBundlesBefore.ToArray();
      }
    }
  }

  IEnumerable<CampaignData.LoadedCampaignGameBundle> GetLoadedBundles() {
    return CampaignData.CurrentCampaign != null ? CampaignData.CurrentCampaign.LoadedGameDataBundles : Enumerable.Empty<CampaignData.LoadedCampaignGameBundle>();
  }

  /// <summary>
  /// Adds the list's language to the supported list if it is absent. For an existing id outside the
  /// editor, all its other languages are cleared before this one is set, so only the latest
  /// imported language remains; in the editor the others are kept. New ids get an empty category
  /// under the given bundle.
  /// </summary>
  public void ImportFromStringList(string bundleId, L11nStringList stringList) {
    if (stringList == null) throw new ArgumentNullException("stringList");

    if (!this.SupportedLanguages.Contains(stringList.Language)) {
      this.supportedLanguages.Add(stringList.Language);
    }

    foreach (var pair in stringList.Strings) {
      var existingEntryById = this.FindEntryForId(pair.Id);
      if (existingEntryById != null) {
        if (!Application.isEditor) {
          //Clear data from previous bundle here so that if a bunlde is unloaded, its data will not be cahced
          existingEntryById.LanguagesToText.Clear();
        }

        existingEntryById.LanguagesToText[stringList.Language] = pair.Text;
      } else {
        this.entries.Add(new L11nDatabaseEntry(bundleId, string.Empty, new L11nId(pair.Id), new Dictionary<SystemLanguage, string> {
          { stringList.Language, pair.Text }
        }));
      }
    }
  }

  /// <summary>
  /// A null or empty bundle id means the base localisation under the Resources folder. Any other id
  /// yields a path inside that bundle's data folder; for example, bundle X and English end in
  /// X/L11n/Compiled/LocStrings_English.asset.
  /// </summary>
  public static string GetAssetPathForLanguage(string bundleId, SystemLanguage language) {
    if (string.IsNullOrEmpty(bundleId)) {
      return "Assets/Tornero/L11n/Compiled/Resources/" + GetAssetNameForLanguage(language) + ".asset";
    }
    return "Assets/TorneroGameData/" + bundleId + "/L11n/Compiled/" + GetAssetNameForLanguage(language) + ".asset";
  }

  static string GetAssetNameForLanguage(SystemLanguage language) {
    return "LocStrings_" + language;
  }

  /// <summary>
  /// Matches with Equals on the L11nId objects, unlike the lookups, which compare id strings. It
  /// removes the first match only and does nothing if none is found.
  /// </summary>
  public void DeleteEntry(L11nId id) {
    if (id == null) throw new ArgumentNullException("id");

    var foundIndex = this.entries.FindIndex(entry => Equals(entry.Id, id));

    if (foundIndex >= 0) {
      this.entries.RemoveAt(foundIndex);
    }
  }

}
