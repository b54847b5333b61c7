/*
 * Serializable id and text pair, one row of a string list.
 */
using System;

[Serializable]
public class L11nIdText {

  public string Id;
  public string Text;
}
