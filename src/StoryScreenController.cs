/*
 * Steps through the story in PlayerCampaignData.StoryToDisplay one page at a time. Start caches
 * the controls, wires the three buttons and shows page 0. Next and Back move PageIndex and redraw
 * through UpdateStory. Next past the last page, or Skip, calls OnEndOfStory, which clears the
 * story and loads the scene named by LocationToGoToAfterStory. StoryTagReplaceFunction fills story
 * text tags from the player's commander and mech, and a story with at least one page must be set
 * before this screen loads.
 */
using UnityEngine;

public class StoryScreenController : MonoBehaviour
{
  private dfLabel StoryPageTitle
  {
    get;
    set;
  }

  private dfLabel StoryPageText
  {
    get;
    set;
  }

  private dfTextureSprite StoryPageImage
  {
    get;
    set;
  }

  private dfLabel StoryPageImageDescription
  {
    get;
    set;
  }

  private dfButton SkipButton
  {
    get;
    set;
  }

  private dfButton BackButton
  {
    get;
    set;
  }

  private dfButton NextButton
  {
    get;
    set;
  }

  // story related
  private int PageIndex
  {
    get;
    set;
  }

  // Use this for initialization
  void Start()
  {
    // InitUI must run first, because it resets PageIndex to 0 and finds the controls that
    // UpdateStory writes to.
    InitUI();
    UpdateStory();

    // play sounds
    SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.DialoguePlaylist);
  }

  // Update is called once per frame
  void Update()
  {

  }

  private void InitUI()
  {
    // Every control is looked up by name under the StoryUI object.
    GameObject storyUIObj = GameObject.Find("StoryUI");

    StoryPageTitle = GameUtils.FindChildOfTransformRecursive(storyUIObj.transform, "PageTitle").GetComponent<dfLabel>();
    StoryPageText = GameUtils.FindChildOfTransformRecursive(storyUIObj.transform, "StoryText").GetComponent<dfLabel>();
    StoryPageImage = GameUtils.FindChildOfTransformRecursive(storyUIObj.transform, "StoryImage").GetComponent<dfTextureSprite>();
    StoryPageImageDescription = GameUtils.FindChildOfTransformRecursive(storyUIObj.transform, "StoryImageDescription").GetComponent<dfLabel>();

    SkipButton = GameUtils.FindChildOfTransformRecursive(storyUIObj.transform, "SkipButton").GetComponent<dfButton>();
    BackButton = GameUtils.FindChildOfTransformRecursive(storyUIObj.transform, "BackButton").GetComponent<dfButton>();
    NextButton = GameUtils.FindChildOfTransformRecursive(storyUIObj.transform, "NextButton").GetComponent<dfButton>();

    SkipButton.Click += SkipButton_Click;
    BackButton.Click += BackButton_Click;
    NextButton.Click += NextButton_Click;

    PageIndex = 0;
  }

  private void NextButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
  {
    // Once OnEndOfStory has cleared the story, further clicks return here without moving the page.
    if(PlayerCampaignData.Instance.StoryToDisplay == null)
    {
      return;
    }

    // With three pages, pressing Next on index 2 makes it 3, which reaches the count and ends the
    // story instead of redrawing.
    PageIndex++;

    // check if we're done with the story
    if(PageIndex >= PlayerCampaignData.Instance.StoryToDisplay.StoryPages.Count)
    {
      // go to next thing
      OnEndOfStory();
    }
    else
    {
      // update to this page
      UpdateStory();
    }
  }

  private void BackButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
  {
    if(PlayerCampaignData.Instance.StoryToDisplay == null)
    {
      return;
    }

    // UpdateStory sets the back button's enabled flag false on page 0.
    PageIndex--;

    UpdateStory();
  }

  private void SkipButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
  {
    if(PlayerCampaignData.Instance.StoryToDisplay == null)
    {
      return;
    }

    // go to next thing
    OnEndOfStory();
  }

  private void UpdateStory()
  {
    // Every field reads the page at PageIndex, which must lie within StoryPages.
    StoryPageTitle.Text = PlayerCampaignData.Instance.StoryToDisplay.StoryPages[PageIndex].StoryPageTitle;
    StoryPageText.Text =
      DataUtils.ReplaceDialogueTagsInString(PlayerCampaignData.Instance.StoryToDisplay.StoryPages[PageIndex].StoryText, StoryTagReplaceFunction);

    StoryPageImage.Texture =  PlayerCampaignData.Instance.StoryToDisplay.StoryPages[PageIndex].StoryImage;
    StoryPageImageDescription.Text = PlayerCampaignData.Instance.StoryToDisplay.StoryPages[PageIndex].StoryImageDescription;

    // Back is switched off only on the first page.
    BackButton.enabled = PageIndex > 0;
  }

  private void OnEndOfStory()
  {
    // The story is cleared before loading, so screens that check StoryToDisplay, such as the start
    // screen's GoToNextScene, no longer see it. A location other than the three below loads no
    // scene.
    PlayerCampaignData.Instance.StoryToDisplay = null;

    // go to either hangar or battle
    if(PlayerCampaignData.Instance.LocationToGoToAfterStory == PlayerCampaignData.LocationAfterStory.Battle)
    {
      LevelLoader.Instance.LoadLevel("Game_Battle");
    }
    else if(PlayerCampaignData.Instance.LocationToGoToAfterStory == PlayerCampaignData.LocationAfterStory.StartScreen)
    {
      LevelLoader.Instance.LoadLevel("Game_StartScreen");
    }
    else if(PlayerCampaignData.Instance.LocationToGoToAfterStory == PlayerCampaignData.LocationAfterStory.Hanger)
    {
      LevelLoader.Instance.LoadLevel("Game_Hangar");
    }
  }

  private bool StoryTagReplaceFunction(string varName, out string valueToReplaceWith)
  {
    // Tag names are matched against the names of the StoryTextVaribles members; an unknown name
    // returns false with an empty replacement.
    bool storyTagFound = false;

    valueToReplaceWith = string.Empty;

    if(varName == StorySectionDefinition.StoryTextVaribles.PlayerCommanderFullName.ToString())
    {
      valueToReplaceWith = PlayerCampaignData.Instance.PlayerCommander.GetCommanderFullName();
      storyTagFound = true;
    }
    else if(varName == StorySectionDefinition.StoryTextVaribles.PlayerCommanderTitleAndLastName.ToString())
    {
      valueToReplaceWith = PlayerCampaignData.Instance.PlayerCommander.GetCommanderTitlePlusLastName();
      storyTagFound = true;
    }
    else if(varName == StorySectionDefinition.StoryTextVaribles.PlayerCommanderFirstName.ToString())
    {
      valueToReplaceWith = PlayerCampaignData.Instance.PlayerCommander.CommanderFirstName;
      storyTagFound = true;
    }
    else if(varName == StorySectionDefinition.StoryTextVaribles.PlayerCommanderMiddleNames.ToString())
    {
      valueToReplaceWith = PlayerCampaignData.Instance.PlayerCommander.CommanderMiddleNames;
      storyTagFound = true;
    }
    else if(varName == StorySectionDefinition.StoryTextVaribles.PlayerCommanderLastName.ToString())
    {
      valueToReplaceWith = PlayerCampaignData.Instance.PlayerCommander.CommanderLastName;
      storyTagFound = true;
    }
    else if(varName == StorySectionDefinition.StoryTextVaribles.PlayerMechName.ToString())
    {
      valueToReplaceWith = PlayerCampaignData.Instance.PlayerMech.MechName;
      storyTagFound = true;
    }

    return storyTagFound;
  }
}
