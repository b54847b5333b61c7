/*
 * Tracks, as one shared instance, the player and enemy mech IDs for the current battle, whose turn
 * it is, and whether that turn has ended. Callers set the combatants, enter battle, then alternate
 * StartNextTurn and EndTurn. Each turn change fires OnTurnStartEvent or OnTurnEndEvent, which
 * match grids use to refill or zero their budgets. A destroyed-mech listener clears the matching
 * ID and, if the enemy is destroyed during its own turn, ends that turn first.
 */
using System;


public class MechBattleController
{
	private static readonly MechBattleController instance = new MechBattleController();
    private bool battleActive = false;
    private bool battlePaused = false;

    public enum IdOfMechInBattleEnum
    {
        PlayerMech,
        EnemyMech,
        MechNotInBattle
    }
    public Guid CurrentTurnID
    {
        get; private set;
    }
    public bool TurnEnded
    {
        get; private set;
    }
    /// <summary>
    /// This is false before combatants are set, while the battle is paused for an enemy change, and
    /// once the player mech is destroyed, because destruction clears PlayerMechID.
    /// </summary>
    public bool BattleInProgress
    {
        get
        {
            return this.battleActive && !this.battlePaused && this.PlayerMechID != Guid.Empty;
        }
    }
   
    //these should only be way for getting mech Data, so we can handle sending events for battle over
    public Guid PlayerMechID { get; private set; }
    public Guid EnemyMechID { get; private set; }

    //persists between scenes
    private MechBattleController()
    {
        OnMissionStart();

        EventManager.Instance.AddListener<OnMechDestroyedEvent>(OnMechDestroyedEventTriggered);
    }

    public static MechBattleController Instance
    {
        get { return instance; }
    }

    public void SetBattleCombatants(Guid playerMechID, Guid enemyMechID)
    {
        this.PlayerMechID = playerMechID;
        this.EnemyMechID = enemyMechID;
    }

    public void UpdateController()
    {

    }

    /// <summary>
    /// Clears all IDs and sets TurnEnded, so the next StartNextTurn is allowed and hands the first
    /// turn to the player.
    /// </summary>
    public void OnMissionStart()
    {
        this.CurrentTurnID = Guid.Empty;
        this.PlayerMechID = Guid.Empty;
        this.EnemyMechID = Guid.Empty;
        this.TurnEnded = true;
        battleActive = false;
        battlePaused = false;
    }

    public void OnEnterBattle()
    {
        battleActive = true;
        battlePaused = false;

        EventManager.Instance.FireEvent(new OnEnterBattleEvent());
    }

    public void PauseBattleToChangeEnemy()
    {
        this.battlePaused = true;
    }

    public void UnpauseBattleToChangeEnemy()
    {
        this.battlePaused = false;
    }

    public void OnExitFromBattle()
    {
        EventManager.Instance.FireEvent(new OnExitBattleEvent());
        battleActive = false;
        battlePaused = false;
    }

    /// <summary>
    /// Requires the previous turn to have ended and a player to be set. The turn passes before the
    /// start event fires, so the event names the new mech.
    /// </summary>
    public void StartNextTurn()
    {
        if (this.TurnEnded == false)
        {
            throw new System.InvalidOperationException("Trying to start next turn before ending last turn");
        }

        if (this.PlayerMechID == Guid.Empty) //no player
        {
            throw new System.InvalidOperationException("Trying to start new turn without player setup correctly");
        }
        this.TurnEnded = false;
        SwapTurnID();

        OnBattleTurnStart();
    }
    
    /// <summary>
    /// The end event fires while CurrentTurnID still names the ending mech, and only then is the
    /// turn marked ended.
    /// </summary>
    public void EndTurn()
    {
        if (this.TurnEnded == true)
        {
            throw new System.InvalidOperationException("Trying to end  turn before start turn");
        }

        if (this.PlayerMechID == Guid.Empty) //no player
        {
            throw new System.InvalidOperationException("Trying to end turn without player setup correctly");
        }
        if (this.TurnEnded == false)
        {
            OnBattleTurnEnd();
            this.TurnEnded = true;
        }
    }
    
    /// <summary>
    /// IDs resolve only while battleActive is set. Outside a battle, every ID maps to
    /// MechNotInBattle.
    /// </summary>
    public IdOfMechInBattleEnum GetIdOfMechInBattleFromID(Guid MechID)
    {
        if (battleActive)
        {
            if (MechID == PlayerMechID)
            {
                return IdOfMechInBattleEnum.PlayerMech;
            }
            if (MechID == EnemyMechID)
            {
                return IdOfMechInBattleEnum.EnemyMech;
            }
        }

        return IdOfMechInBattleEnum.MechNotInBattle;
    }

    /// <summary>
    /// Between EndTurn and the next StartNextTurn, no mech has the turn.
    /// </summary>
    public bool IsMechTurn(Guid MechID)
    {
        if (!this.TurnEnded)
        {
            return MechID == this.CurrentTurnID;
        }
        return false;
    }
    ~MechBattleController()
    {
        EventManager.Instance.RemoveListener<OnMechDestroyedEvent>(OnMechDestroyedEventTriggered);
    }

    private void OnBattleTurnStart()
    {
        if (this.CurrentTurnID != Guid.Empty)
        {
            EventManager.Instance.FireEvent(new OnTurnStartEvent(this.CurrentTurnID, this.GetIdOfMechInBattleFromID(CurrentTurnID)));
        }
        
    }

    private void OnBattleTurnEnd()
    {
        if (this.CurrentTurnID != Guid.Empty)
        {
            EventManager.Instance.FireEvent(new OnTurnEndEvent(this.CurrentTurnID, this.GetIdOfMechInBattleFromID(CurrentTurnID)));
        }
    }

    /// <summary>
    /// An empty ID or the enemy passes the turn to the player. The player passes it to the enemy
    /// only when an enemy is set; otherwise the player keeps the turn, so after the enemy is
    /// destroyed every turn goes to the player.
    /// </summary>
    private void SwapTurnID()
    {
        if (this.CurrentTurnID == PlayerMechID && EnemyMechID != Guid.Empty)
        {
            this.CurrentTurnID = EnemyMechID;
        }
        else if (this.CurrentTurnID == EnemyMechID || this.CurrentTurnID == Guid.Empty)
        {
            this.CurrentTurnID = PlayerMechID;
        }
    }
    
    /// <summary>
    /// EndTurn runs before CurrentTurnID is cleared so its end event still carries the enemy's ID.
    /// A destroyed player's turn is cleared without calling EndTurn, so TurnEnded keeps its current
    /// value.
    /// </summary>
    private void OnMechDestroyedEventTriggered(OnMechDestroyedEvent e )
    {
        //properly handle death
        if (e.IdOfMechDestroyed == PlayerMechID)
        {
            if (CurrentTurnID == PlayerMechID)
            {
                CurrentTurnID = Guid.Empty;
            }
            PlayerMechID = Guid.Empty;
        }
        if (e.IdOfMechDestroyed == EnemyMechID)
        {
            if (CurrentTurnID == EnemyMechID)
            {
                EndTurn();
                CurrentTurnID = Guid.Empty;
            }
            EnemyMechID = Guid.Empty;
        }
    }
}
