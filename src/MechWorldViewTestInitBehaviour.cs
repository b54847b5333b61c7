/*
 * Sets up a test scene with three player mechs and three enemy mechs, built from two blueprints
 * and placed at x 0, 150 and 300 on their sides. All six use overridden walking animations at half
 * speed. Pressing H moves camera focus through the spawned mechs in spawn order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MechWorldViewTestInitBehaviour : MonoBehaviour
{
	public WorldViewManager MechWorldViewManager;
	public MechBlueprint PlayerMechBlueprintDefinition;
	public MechBlueprint EnemyMechBlueprintDefinition;
	
	public ParallaxBackgroundManager WorldBackground;

	private MechData TestPlayerMechData;
	private MechData TestEnemyMechData;
	
	private List<WorldMechManager> SpawnedMechs = new List<WorldMechManager>();

	private int currentMechIndex;

	void Start () 
	{
		TestPlayerMechData = MechData.CreateNewMechFromMechBlueprint (PlayerMechBlueprintDefinition);
		TestEnemyMechData = MechData.CreateNewMechFromMechBlueprint (EnemyMechBlueprintDefinition);
		
		MechWorldViewManager.InitWorldView (WorldBackground);
		SpawnedMechs.Add (MechWorldViewManager.AddMechToPlayerWorldView (TestPlayerMechData, Vector2.zero));
		// All three player mechs share the one TestPlayerMechData instance, and all three enemies
		// share TestEnemyMechData.
		SpawnedMechs.Add (MechWorldViewManager.AddMechToPlayerWorldView (TestPlayerMechData, new Vector2 (150,0)));
		SpawnedMechs.Add (MechWorldViewManager.AddMechToPlayerWorldView (TestPlayerMechData, new Vector2 (300,0)));
		SpawnedMechs.Add (MechWorldViewManager.AddMechToEnemyWorldView (TestEnemyMechData, Vector2.zero));
		SpawnedMechs.Add (MechWorldViewManager.AddMechToEnemyWorldView (TestEnemyMechData, new Vector2 (150,0)));
		SpawnedMechs.Add (MechWorldViewManager.AddMechToEnemyWorldView (TestEnemyMechData, new Vector2 (300,0)));

		// Index 0 is the first player mech and index 5 the enemy mech at x 300.
		SpawnedMechs [0].SetMechAsFocus ();
		SpawnedMechs [5].SetMechAsFocus ();

		for(int i=0;i< SpawnedMechs.Count;i++)
		{
			SpawnedMechs [i].OverrideMechWalkingAnimations = true;
			SpawnedMechs [i].MechAnimator.SetMechWalkSpeed (0.5f);
		}
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.H))
		{
			// currentMechIndex starts at 0, so the first H press focuses index 1. With six mechs,
			// index 5 wraps to 0.
			currentMechIndex++;
			if(currentMechIndex >= SpawnedMechs.Count)
			{
				currentMechIndex = 0;
			}

			SpawnedMechs [currentMechIndex].SetMechAsFocus ();
		}
	}
}
