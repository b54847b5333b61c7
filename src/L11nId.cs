/*
 * Wraps a serialized string key for a localised text. A key is valid only when it is non-empty.
 * Equality and hashing go by the key text alone, so equal keys match as dictionary keys.
 */
using System;
using UnityEngine;

// The id of a localised string; its text is looked up in L11nDatabase for the player's current language.
[Serializable]
public class L11nId {

  [SerializeField]
  private string id = string.Empty;

  public string Id {
    get { return this.id; }
  }

  public L11nId() {
  }

  public L11nId(string id) {
    this.id = id;
  }

  public static bool IsValid(L11nId l11nId) {
    return l11nId != null && l11nId.IsValid();
  }

  public bool IsValid() {
    return !string.IsNullOrEmpty(this.id);
  }

  public string GetLocalisedString() {
    // The current language's strings are loaded on demand before each lookup, so no separate load
    // step is needed first.
    var language = IroncastPersistentData.Instance.CurrentLanguage;
    L11nDatabase.Current.LoadStringListForLanguageIfNeeded(language);
    return L11nDatabase.Current.GetStringForIdInLanguage(this, language);
  }

  public override bool Equals(object obj) {
    var other = obj as L11nId;
    return other != null && other.id == this.id;
  }

  public override int GetHashCode() {
    return this.id != null ? this.id.GetHashCode() : 0;
  }
}
