/*
 * Asset describing a player mech: its name, a description that can come from localisation, a
 * blueprint, a signature ability, and display settings for a preview camera and a name tint. Only
 * the description goes through L11nId; the name is returned exactly as stored.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerMechDefinition : ScriptableObject
{
	
    [SerializeField] private L11nId mechDescriptionL11nId;
	
	//	The actual name of the mech.
	[SerializeField] private string mechName = string.Empty;
    public string MechName
	{ 
		get { return mechName; }
        set
        {
            mechName = value;
        }
	}

	[SerializeField] private string mechDescription = string.Empty;
    public string MechDescription
    {
        get { return L11nId.IsValid(mechDescriptionL11nId) ? mechDescriptionL11nId.GetLocalisedString() : mechDescription; }
        // The plain field is always overwritten, so it stays the fallback if the id is not valid.
        // The English entry in L11nDatabase.Current is written only when the id is valid.
        set
		{
			mechDescription = value;
			if(L11nId.IsValid(mechDescriptionL11nId))
				L11nDatabase.Current.SetStringForIdInLanguage(mechDescriptionL11nId, SystemLanguage.English, value);
		}
    }
    
    public L11nId MechDescriptionL11NId
    {
        get { return mechDescriptionL11nId; }
        set
        {
            mechDescriptionL11nId = value;
        }
    }
    
    
    
    [SerializeField] private MechBlueprint mechBlueprint;
    public MechBlueprint MechBlueprint
    {
        get { return mechBlueprint; }
        set { mechBlueprint = value; }
    }
    
    
    [SerializeField] private AbilityDefinition mechSignatureActiveAbility;
    public AbilityDefinition MechSignatureActiveAbility
    {
        get { return mechSignatureActiveAbility; }
        set { mechSignatureActiveAbility = value; }
    }

    [SerializeField] private float mechPreviewCameraSize = 10f;
    public float MechPreviewCameraSize
    {
        get { return mechPreviewCameraSize; }
        set { mechPreviewCameraSize = value; }
    }

    /// <summary>
    /// Defaults to white when the asset does not set it.
    /// </summary>
    [SerializeField] private Color mechSelectionNameTint = Color.white;
    public Color MechSelectionNameTint
    {
        get { return mechSelectionNameTint; }
        set { mechSelectionNameTint = value; }
    }
    
    public void OnEnable() {
		
	}



}
