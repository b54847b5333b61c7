/*
 * One localised string: its bundle and id are fixed at construction, while imports may replace its
 * category and replace or clear its language-to-text map.
 */
using System.Collections.Generic;
using UnityEngine;

public class L11nDatabaseEntry {

  public string BundleId { get; private set; }
  public string Category { get; set; }
  public L11nId Id { get; private set; }
  public Dictionary<SystemLanguage, string> LanguagesToText { get; set; }

  public L11nDatabaseEntry(string bundleId, string category, L11nId id, Dictionary<SystemLanguage, string> languagesToText) {
    this.BundleId = bundleId;
    this.Category = category;
    this.Id = id;
    this.LanguagesToText = languagesToText;
  }
}
