/*
 * Scrolls the campaign's credits text and logo together by lowering a shared y offset at 45 units
 * per second, keeping the text 200 units after the logo. Once the offset passes below minus the
 * label height minus 300, it wraps back to the panel height plus 50.
 */
using UnityEngine;

public class DialogUI_CreditsDialog : DialogUIBase
{
	/// <summary>
	/// Cleared every time the credits are shown.
	/// </summary>
	public static bool ShowCreditsOnReturnToStartScreen = false;


	private dfPanel CreditsPanel { get; set; }
	private dfLabel CreditsLabel { get; set; }
	private dfSprite IroncastLogo { get; set; }

	private float CreditsYOffset { get; set; }
	
	protected override void InitDialogSpecific()
	{
		CreditsPanel = GameUtils.FindChildOfTransformRecursive(transform, "CreditsPanel").GetComponent<dfPanel>();
		CreditsLabel = GameUtils.FindChildOfTransformRecursive(transform, "CreditsText").GetComponent<dfLabel>();
		IroncastLogo = GameUtils.FindChildOfTransformRecursive(transform, "IroncastTitle").GetComponent<dfSprite>();
	}
	
	protected override void UpdateDialog()
	{
		IroncastLogo.RelativePosition = new Vector3(IroncastLogo.RelativePosition.x, CreditsYOffset, IroncastLogo.RelativePosition.z);
		CreditsLabel.RelativePosition = new Vector3(CreditsLabel.RelativePosition.x, CreditsYOffset+200.0f, CreditsLabel.RelativePosition.z);

		CreditsYOffset-= Time.deltaTime*45.0f;

		// Example: with a 1000-high label the offset wraps once it drops below -1300, restarting
		// at panel height + 50.
		if (CreditsYOffset < -CreditsLabel.Height -300.0f)
		{
			CreditsYOffset = CreditsPanel.Height + 50.0f;
		}
	}

	protected override void OnBeforeShowDialog()
	{
		CreditsYOffset = CreditsPanel.Height + 50.0f;
		CreditsLabel.Text = CampaignData.CurrentCampaign.CampaignGameSettings.CreditsString;
		ShowCreditsOnReturnToStartScreen = false;
	}
	
	protected override void OnBeforeHideDialog(bool saveChanges)
	{
	}
}
