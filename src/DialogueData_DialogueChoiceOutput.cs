/*
 * Dialogue choice output whose text uses the localised string when its L11nId is valid and falls
 * back to OutputPointName otherwise.
 */
using UnityEngine;

public class DialogueData_DialogueChoiceOutput : MissionFlowNodeOutputPoint
{
	[SerializeField] private L11nId dialogueOutputNameL11nID;


	public string DialogueOutputText
	{
		get{ return	L11nId.IsValid(dialogueOutputNameL11nID) ? dialogueOutputNameL11nID.GetLocalisedString() : OutputPointName; }
		// Always updates OutputPointName, and writes the English entry only when the id is valid.
		set{
			OutputPointName = value;
			if(L11nId.IsValid(dialogueOutputNameL11nID))
				L11nDatabase.Current.SetStringForIdInLanguage(dialogueOutputNameL11nID, SystemLanguage.English, value);
		}
	}
	
	public L11nId DialogueOutputNameL11nID
	{
		get{ return dialogueOutputNameL11nID; }
		set{ dialogueOutputNameL11nID = value; }
	}
}
