/// <summary>
/// MANAGER SCRIPT FOR MOVING MECH VISUALS IN THE MAIN MENU
/// </summary>

using UnityEngine;

/// <summary>
/// Owns one WorldViewSideController for the player and one for the enemy, and routes every add and
/// delete call to the matching side.
/// </summary>
public class WorldViewManager : MonoBehaviour
{
	public WorldViewSideController PlayerSideController
	{
		get;
		private set;
	}

	public WorldViewSideController EnemySideController
	{
		get;
		private set;
	}

	/// <summary>
	/// Must run before any add or delete call, because the side controllers stay null until it
	/// assigns them. The manager is placed at y -100 and the sides at 250 above and below it, so
	/// with no parent the player side sits at y 150 and the enemy side at -350. A null prefab skips
	/// the backgrounds; otherwise each side gets its own copy at its local origin.
	/// </summary>
	public void InitWorldView( ParallaxBackgroundManager WorldBackgroundPrefab )
	{
		transform.position = new Vector3( 0, -100, 0 );

		GameObject playerObject = new GameObject( "PlayerSideWorldView" );
		GameObject enemyObject = new GameObject( "EnemySideWorldView" );

		if( WorldBackgroundPrefab )
		{
			GameObject playerBackground = (GameObject)Instantiate( WorldBackgroundPrefab.gameObject );
			GameObject enemyBackground = (GameObject)Instantiate( WorldBackgroundPrefab.gameObject );

			playerBackground.transform.parent = playerObject.transform;
			enemyBackground.transform.parent = enemyObject.transform;

			playerBackground.transform.localPosition = Vector2.zero;
			enemyBackground.transform.localPosition = Vector2.zero;
		}

		playerObject.transform.parent = transform;
		enemyObject.transform.parent = transform;

		playerObject.transform.localPosition = new Vector3( 0, 250, 0);
		enemyObject.transform.localPosition = new Vector3( 0, -250, 0 );

		PlayerSideController = playerObject.AddComponent<WorldViewSideController>();
		EnemySideController = enemyObject.AddComponent<WorldViewSideController>();

		// Both sides pass true as the second argument; only the first differs between player and
		// enemy.
		PlayerSideController.InitMechWorldSideView( true, true );
		EnemySideController.InitMechWorldSideView( false, true );
	}

	public WorldMechManager AddMechToPlayerWorldView( MechData worldMechData, Vector2 startingPos )
	{
		// Player mechs are always added facing right; enemy mechs are added facing left.
		return PlayerSideController.AddMechToWorld( worldMechData, WorldViewSideController.MechDirection.FacingRight, startingPos );
	}

	public WorldMechManager AddMechToEnemyWorldView( MechData worldMechData, Vector2 startingPos )
	{
		return EnemySideController.AddMechToWorld( worldMechData, WorldViewSideController.MechDirection.FacingLeft, startingPos );
	}

	public void DeletePlayerMechFromWorld( WorldMechManager mechToDelete )
	{
		PlayerSideController.DeleteMechFromWorld( mechToDelete );
	}

	public void DeleteEnemyMechFromWorld( WorldMechManager mechToDelete )
	{
		EnemySideController.DeleteMechFromWorld( mechToDelete );
	}
}
