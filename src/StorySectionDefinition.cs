/*
 * Stores a story section as a Unity asset holding an ordered list of pages, each with an image and
 * a title, text and image description. Each text property reads the localised string when its
 * L11nId passes L11nId.IsValid and otherwise returns its plain serialized field. Writing a text
 * property stores the field and, when the id is valid, also writes the value into
 * L11nDatabase.Current as English. OnEnable swaps a null page list for an empty one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StorySectionDefinition : ScriptableObject {
	
	[SerializeField] List<StoryPage> storyPages;
	
	public List<StoryPage> StoryPages 
	{
	  get {return this.storyPages;}
	  set {this.storyPages = value;}
	}
	
	
	void OnEnable()
	{
		if( StoryPages == null )
		{
			StoryPages = new List<StoryPage>();
		}
	}
	
	/// <summary>
	/// Marked Serializable so Unity can save pages inline inside the section asset's list.
	/// </summary>
	[Serializable] public class StoryPage
	{
		[SerializeField] Texture2D storyImage;
		[SerializeField] string storyPageTitle = string.Empty;
		[SerializeField] string storyText = string.Empty;
		[SerializeField] string storyImageDescription = string.Empty;
		
		[SerializeField] L11nId storyPageTitlel11NId;
		[SerializeField] L11nId storyTextl11NId;
		[SerializeField] L11nId storyImageDescriptionl11NId;
		
		/// <summary>
		/// While the id is valid, the getter never reads storyPageTitle, so a value just set is
		/// read back through GetLocalisedString instead. The field only shows through when the id
		/// is not valid. StoryText and StoryImageDescription follow the same rule.
		/// </summary>
		public string StoryPageTitle 
		{
		  get {return L11nId.IsValid(storyPageTitlel11NId)? storyPageTitlel11NId.GetLocalisedString() : this.storyPageTitle;}
		  set {
				this.storyPageTitle = value;
				if( L11nId.IsValid(storyPageTitlel11NId) )
				{
					L11nDatabase.Current.SetStringForIdInLanguage(storyPageTitlel11NId, SystemLanguage.English, value);
				}
			}
		}
		
		public string StoryText 
		{
		  get {return L11nId.IsValid(storyTextl11NId)? storyTextl11NId.GetLocalisedString() : this.storyText;}
		  set {
				this.storyText = value;
				if( L11nId.IsValid(storyTextl11NId) )
				{
					L11nDatabase.Current.SetStringForIdInLanguage(storyTextl11NId, SystemLanguage.English, value);
				}
			}
		}
		
		public string StoryImageDescription 
		{
		  get {return L11nId.IsValid(storyImageDescriptionl11NId)? storyImageDescriptionl11NId.GetLocalisedString() : this.storyImageDescription;}
		  set {
				this.storyImageDescription = value;
				if( L11nId.IsValid(storyImageDescriptionl11NId) )
				{
					L11nDatabase.Current.SetStringForIdInLanguage(storyImageDescriptionl11NId, SystemLanguage.English, value);
				}
			}
		}
		
		public Texture2D StoryImage 
		{
		  get {return this.storyImage;}
		  set {this.storyImage = value;}
		}
		
		public L11nId StoryPageTitlel11NId 
		{
		  get {return this.storyPageTitlel11NId;}
		  set {this.storyPageTitlel11NId = value;}
		}
		
		public L11nId StoryTextl11NId 
		{
		  get {return this.storyTextl11NId;}
		  set {this.storyTextl11NId = value;}
		}
		
		public L11nId StoryImageDescriptionl11NId 
		{
		  get {return this.storyImageDescriptionl11NId;}
		  set {this.storyImageDescriptionl11NId = value;}
		}
	}
	
	/// <summary>
	/// Nested in the section, so other code names it StorySectionDefinition.StoryTextVaribles.
	/// </summary>
	public enum StoryTextVaribles
	{
		PlayerCommanderFullName, 
		PlayerCommanderTitleAndLastName, 
		PlayerCommanderNameTitle, 
		PlayerCommanderFirstName, 
		PlayerCommanderMiddleNames, 
		PlayerCommanderLastName,
		PlayerMechName
	}
}
