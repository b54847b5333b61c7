/*
 * Sets up a test of the parallax world view in one of two modes. Split-screen mode clones the
 * parallax background under both side controllers and adds a mech on each side facing the middle.
 * Full-screen mode uses only the left side with one mech, and keys fire weapons, raise shot
 * events, and toggle health, shields and movement. The template parallax object is deactivated
 * once its clones exist. The test mech's IgnoreAllDataChanges flag stays true, and is cleared only
 * around the test's own writes to health, shields and movement.
 */
using UnityEngine;

public class ParallaxSceneTestInitBehaviour : MonoBehaviour 
{
	public ParallaxBackgroundManager ParallaxManager;

	public MechBlueprint blueprintToUseWithMech;

	public WorldViewSideController leftWorldSideView;

	public WorldViewSideController rightWorldSideView;

	private MechData WorldMechData;
	private WorldMechManager WorldMech;
	private MechController WorldMechController;

	public bool StartInFullScreenAnimMode;
	private bool inFullScreenAnimMode;

	private bool animMode_mechCurrentlyFacingLeft;

	void Start () 
	{
		if(ParallaxManager == null)
		{
			Debug.LogError("Null items On Parallax Scene Test, Cannot init test");
		}

		if(StartInFullScreenAnimMode)
		{
			InitWorldViewForFullScreenTest(leftWorldSideView);
			rightWorldSideView.gameObject.SetActive(false);

			inFullScreenAnimMode = true;
		}
		else
		{
			InitWorldViewSplitScreenTest(leftWorldSideView, true);
			InitWorldViewSplitScreenTest(rightWorldSideView, false);
		}

		// The template is deactivated only after the clones are made, so the clones stay active.
		ParallaxManager.gameObject.SetActive (false);
	}

	void Update()
	{
		if(inFullScreenAnimMode)
		{
			if(Input.GetKeyUp(KeyCode.Space))
			{
				// Space flips facing by deleting the mech and building a new one at the same
				// position.
				animMode_mechCurrentlyFacingLeft = !animMode_mechCurrentlyFacingLeft;
				InitMechForFullScreenTest(animMode_mechCurrentlyFacingLeft, leftWorldSideView);

				WorldMechData.IgnoreAllDataChanges = true;
			}
			
			// Q and W go through the controller, which fires only when CanActivateSubSystem allows
			// it.
			if(Input.GetKeyUp(KeyCode.Q) && 
				WorldMechController.CanActivateSubSystem(MechData.MechSubsystem.WeaponA))
			{
				WorldMechController.FireWeaponSubsystem(MechData.MechSubsystem.WeaponA);
			} 
			
			if(Input.GetKeyUp(KeyCode.W) && 
				WorldMechController.CanActivateSubSystem(MechData.MechSubsystem.WeaponB))
			{
				WorldMechController.FireWeaponSubsystem(MechData.MechSubsystem.WeaponB);
			} 
			
			// E and R build a shot event by hand with a fresh Guid and raise it straight through
			// EventManager, without going through the controller.
			if(Input.GetKeyUp(KeyCode.E))
			{
				OnMechWeaponFiresShotEvent newShotEvent =
					new OnMechWeaponFiresShotEvent (System.Guid.NewGuid (), MechData.MechSubsystem.WeaponA, 
					                                WorldMechData.WeaponASubsystem_Definition, MechData.MechSubsystem.Movement, 
					                                false, true);
				
				EventManager.Instance.FireEvent (newShotEvent);
			}
			
			if(Input.GetKeyUp(KeyCode.R))
			{
				OnMechWeaponFiresShotEvent newShotEvent =
					new OnMechWeaponFiresShotEvent (System.Guid.NewGuid (), MechData.MechSubsystem.WeaponB, 
					                                WorldMechData.WeaponBSubsystem_Definition, MechData.MechSubsystem.Movement, 
					                                false, true);
				
				EventManager.Instance.FireEvent (newShotEvent);
			}
			
			if(Input.GetKeyUp(KeyCode.A))
			{
				// A toggles health between 0 and full; reviving also resets the mech's animations.
				// The flag is cleared only for the write and then restored.
				if(WorldMechData.Mech_CurrentHealth > 0)
				{
					WorldMechData.IgnoreAllDataChanges = false;
					WorldMechData.Mech_CurrentHealth = 0;
					WorldMechData.IgnoreAllDataChanges = true;
				}
				else
				{
					WorldMechData.IgnoreAllDataChanges = false;
					WorldMechData.Mech_CurrentHealth = WorldMechData.Mech_MaxHealth;
					WorldMech.MechAnimator.ResetAnimations();
					WorldMechData.IgnoreAllDataChanges = true;
				}
			}
			
			if(Input.GetKeyUp(KeyCode.S))
			{
				// S toggles the shield level between 0 and 1.
				if(WorldMechData.Mech_CurrentShieldLevel > 0)
				{
					WorldMechData.IgnoreAllDataChanges = false;
					WorldMechData.Mech_CurrentShieldLevel = 0;
					WorldMechData.IgnoreAllDataChanges = true;
				}
				else
				{
					WorldMechData.IgnoreAllDataChanges = false;
					WorldMechData.Mech_CurrentShieldLevel = 1;
					WorldMechData.IgnoreAllDataChanges = true;
				}
			}
			
			if(Input.GetKeyUp(KeyCode.D))
			{
				// D toggles movement between 0 and the top movement level.
				if(WorldMechData.Mech_CurrentMovementLevel > 0)
				{
					WorldMechData.IgnoreAllDataChanges = false;
					WorldMechData.Mech_CurrentMovementLevel = 0;
					WorldMechData.IgnoreAllDataChanges = true;
				}
				else
				{
					WorldMechData.IgnoreAllDataChanges = false;
					WorldMechData.Mech_CurrentMovementLevel = WorldMechData.MovementSubsystem_NumMovementLevels;
					WorldMechData.IgnoreAllDataChanges = true;
				}
			}
		}
	}

	/// <summary>
	/// Clones the parallax background at the controller's local origin. The left-side mech faces
	/// right and the right-side mech faces left, so the two face each other.
	/// </summary>
	private void InitWorldViewSplitScreenTest(WorldViewSideController worldViewController, bool isLeftSide)
	{
		GameObject newParallaxwithMechEntities =  (GameObject)GameObject.Instantiate(ParallaxManager.gameObject);
		newParallaxwithMechEntities.transform.parent = worldViewController.transform;
		newParallaxwithMechEntities.transform.localPosition = Vector3.zero;

		worldViewController.InitMechWorldSideView (isLeftSide, true);

		MechData newMech = MechData.CreateNewMechFromMechBlueprint (blueprintToUseWithMech);
		newMech.IgnoreAllDataChanges = true;

		WorldMechManager newWorldMech = 
			worldViewController.AddMechToWorld (newMech, 
			                                    (isLeftSide ? WorldViewSideController.MechDirection.FacingRight : WorldViewSideController.MechDirection.FacingLeft), 
			                                    Vector2.zero);

		newWorldMech.OverrideMechWalkingAnimations = true;
		newWorldMech.MechAnimator.SetMechWalkSpeed (0.5f);
		newWorldMech.SetMechAsFocus ();
	}

	private void InitWorldViewForFullScreenTest(WorldViewSideController worldViewController)
	{
		GameObject newParallaxwithMechEntities =  (GameObject)GameObject.Instantiate(ParallaxManager.gameObject);
		newParallaxwithMechEntities.transform.parent = worldViewController.transform;
		newParallaxwithMechEntities.transform.localPosition = Vector3.zero;
		
		worldViewController.InitMechWorldSideView (true, false);
		// Centres the camera, since full-screen mode shows only this side.
		worldViewController.MakeCameraFocusCenterOfScreen = true;

		InitMechForFullScreenTest (false, worldViewController);
	}

	/// <summary>
	/// Builds or rebuilds the single full-screen test mech. On the first call WorldMech is null, so
	/// the mech starts at Vector2.zero; later calls delete the old mech and reuse its position.
	/// </summary>
	private void InitMechForFullScreenTest(bool facingLeft, WorldViewSideController worldViewController)
	{
		Vector2 lastMechPos = Vector2.zero;
		if(WorldMech != null)
		{
			lastMechPos = WorldMech.MechWorldPos;
			worldViewController.DeleteMechFromWorld (WorldMech);
		}

		WorldMechData = MechData.CreateNewMechFromMechBlueprint (blueprintToUseWithMech);

		WorldMechData.SetMechResourcesToFull ();
		// Definitions are copied with Instantiate before editing, so the changes below don't alter
		// the blueprint's shared assets. They give 100% evasion at the only movement level and
		// zero shot travel delay.
		WorldMechData.MovementSubsystem_Definition = 
			(MovementSubsystemDefinition) GameObject.Instantiate (WorldMechData.MovementSubsystem_Definition);

		WorldMechData.MovementSubsystem_Definition.NumMovementLevels = 1;
		WorldMechData.MovementSubsystem_Definition.EvasionPercentageAtLevel [0] = 100;

		WorldMechData.WeaponASubsystem_Definition = 
			(WeaponSubsystemDefinition) GameObject.Instantiate (WorldMechData.WeaponASubsystem_Definition);
		WorldMechData.WeaponASubsystem_Definition.DelayTillShotReachesOtherSide = 0;

		WorldMechData.WeaponBSubsystem_Definition =
			(WeaponSubsystemDefinition) GameObject.Instantiate (WorldMechData.WeaponBSubsystem_Definition);
		WorldMechData.WeaponBSubsystem_Definition.DelayTillShotReachesOtherSide = 0;

		WorldMechData.IgnoreAllDataChanges = true;

		// A new controller is made for each rebuild so it works on the new MechData.
		WorldMechController = new MechController (WorldMechData, this);

		WorldMech = worldViewController.AddMechToWorld (WorldMechData,
		                                                (facingLeft ? 
		 WorldViewSideController.MechDirection.FacingLeft : WorldViewSideController.MechDirection.FacingRight), lastMechPos);
		WorldMech.SetMechAsFocus ();
		// The mech is set as its own opponent, since full-screen mode has only one mech.
		WorldMech.SetOpponentMech (WorldMech);
	}
}
