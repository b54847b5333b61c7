/*
 * Holds one playable commander as an asset: title and names, description, gender, the portraits
 * for the selection and dialogue screens, the name tint on the selection screen and the signature
 * passive ability. Getters return the serialized fields, except the description, which takes the
 * localised text when its L11nId is valid. The two name methods build display names through
 * JoinNames, so missing parts leave no stray spaces.
 */
using UnityEngine;
using System;

[Serializable]
public class CommanderDefinition : ScriptableObject
{
	public enum GenderType
	{
		Male,
		Female
	}

	#region Private Members
	// The commander's title and names; the title may be localised.
	[SerializeField] private string commanderTitle = string.Empty;
	[SerializeField] private L11nId commanderTitleL11nId;
	[SerializeField] private string commanderFirstName = string.Empty;
	[SerializeField] private string commanderMiddleNames = string.Empty;
	[SerializeField] private string commanderLastName = string.Empty;

	[SerializeField] private string commanderDescription = string.Empty;
	[SerializeField] private L11nId commanderDescriptionL11nId;

	[SerializeField] private GenderType commanderGender;

	[SerializeField] private Texture2D commanderSmallCharSelectPortrait;
	[SerializeField] private Texture2D commanderSmallCharSelectLockedPortrait;
	[SerializeField] private Texture2D commanderLargeCharSelectPortrait;
	[SerializeField] private Texture2D commanderDialoguePortrait;

	/// <summary>
	/// A new asset starts with white here until a tint is set on it.
	/// </summary>
	[SerializeField] private Color commanderSelectionNameTint = Color.white;

	// Must be a Passive ability with no subsystem restriction.
	[SerializeField] private AbilityDefinition commanderSignaturePassiveAbility;
	#endregion

	#region Getters
	public string CommanderFirstName
	{
		get { return commanderFirstName; }
	}

	public string CommanderMiddleNames
	{
		get { return commanderMiddleNames; }
	}

	public string CommanderLastName
	{
		get { return commanderLastName; }
	}

	public string CommanderDescription
	{
		get { return L11nId.IsValid(commanderDescriptionL11nId) ? commanderDescriptionL11nId.GetLocalisedString() : commanderDescription; }
	}

	public GenderType CommanderGender
	{
		get { return commanderGender; }
	}

	public Texture2D CommanderSmallCharSelectPortrait
	{
		get { return commanderSmallCharSelectPortrait; }
	}

	public Texture2D CommanderSmallCharSelectLockedPortrait
	{
		get { return commanderSmallCharSelectLockedPortrait; }
	}

	public Texture2D CommanderLargeCharSelectPortrait
	{
		get { return commanderLargeCharSelectPortrait; }
	}

	public Texture2D CommanderDialoguePortrait
	{
		get { return commanderDialoguePortrait; }
	}

	public Color CommanderSelectionNameTint
	{
		get { return commanderSelectionNameTint; }
	}

	public AbilityDefinition CommanderSignaturePassiveAbility
	{
		get { return commanderSignaturePassiveAbility; }
	}
	#endregion

	// First, middle and last names, e.g. "Jane Mary Smith".
	public string GetCommanderFullName()
	{
		return JoinNames(commanderFirstName, commanderMiddleNames, commanderLastName);
	}

	// Title and last name, e.g. "Captain Smith".
	public string GetCommanderTitlePlusLastName()
	{
		// Only the title can be localised; the last name is used as stored, so a valid title id
		// with last name "Lee" gives the localised title, one space and "Lee".
		string title = L11nId.IsValid(commanderTitleL11nId) ? commanderTitleL11nId.GetLocalisedString() : commanderTitle;
		return JoinNames(title, commanderLastName);
	}

	static string JoinNames(params string[] names)
	{
		// Null and empty parts are dropped before joining, so ("Ann", "", "Lee") gives "Ann Lee"
		// rather than "Ann  Lee", and when every part is empty the result is an empty string.
		return string.Join(" ", Array.FindAll(names, x => !string.IsNullOrEmpty(x)));
	}
}
