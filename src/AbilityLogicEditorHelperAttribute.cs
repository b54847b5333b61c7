using System;
using System.Xml.Serialization;
using UnityEngine;


// For defining how the editor will represent the ability logic to the designer
[AttributeUsage(AttributeTargets.Class)]
public class AbilityLogicEditorHelperAttribute : Attribute {
    /// <summary>
    /// Only the attribute arguments set these two values, and they cannot change after
    /// construction.
    /// </summary>
    public string AbilityLogicNameAndPath { get; private set; } // This can be set to just the title of the logic (for the editor to display a "\" in the title if the logic is nested in sub folders)
    public string AbilityLogicDescription { get; private set; } // A string that tooltips in the editor

    /// <summary>
    /// Applicable to classes only, so each ability logic class carries one name and description.
    /// </summary>
    public AbilityLogicEditorHelperAttribute(string abilityLogicNameAndPath, string abilityLogicDescription) {
        AbilityLogicNameAndPath = abilityLogicNameAndPath;
        AbilityLogicDescription = abilityLogicDescription;
    }

}
