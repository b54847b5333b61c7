/*
 * Asset holding one language's id-text pairs for a bundle, made by the database's Compile and read
 * back by ImportFromStringList.
 */
using System.Collections.Generic;
using UnityEngine;

public class L11nStringList : ScriptableObject {

  [SerializeField]
  private SystemLanguage language;

  [SerializeField]
  private List<L11nIdText> strings;

  public SystemLanguage Language {
    get { return this.language; }
    set { this.language = value; }
  }

  public List<L11nIdText> Strings {
    get { return this.strings; }
    set { this.strings = value; }
  }
}
