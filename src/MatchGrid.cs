/*
 * Holds a rectangular grid of node types, lets a player build a chain of cells across it, and then
 * consumes that chain and refills the grid. Input calls TryAddNodeToMatchChain once per selected
 * cell. A match then runs TryBeginMatch, ConsumeNextMatchChainNode once per chain entry, and
 * FinishMatch, which drops the remaining nodes down and spawns weighted random ones in the gaps.
 * Every change to the chain or the cells is announced through EventManager events. The turn start
 * and end events it listens to reset or zero the match budget that gates GridState, and
 * ScanGridToCheckIfUnmatchable runs separately to flag when no three-cell chain is left.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MatchGrid
{
    /// <summary>
    /// The integer values double as indices into CanMatchNodeType and spawnRateMultiplier, so
    /// NullType, at -1, marks an empty cell and has no slot in those arrays.
    /// </summary>
    public enum NodeType
	{
		NullType = -1,
		Energy = 0,
		Coolant = 1,
		Ammo = 2,
		Repair = 3,
		Link = 4,
		Overdrive = 5,
		Scrap = 6,
		MissionResource = 7,	//special node that can be upgraded by abilities
	}
    /// <summary>
    /// Must equal the count of non-null NodeType values, 0 to 7, because both per-type arrays are
    /// sized by it and indexed by the cast enum.
    /// </summary>
    private const int NumNodeTypes = 8;
	/// <summary>
	/// MatchingNodes is required for a normal match to begin, ProcessingMatchedNodes runs from
	/// TryBeginMatch until FinishMatch, and LockedOut is set by the NumMatchesLeft setter when the
	/// budget reaches zero.
	/// </summary>
	public enum MatchGridState
	{
		MatchingNodes,
		ProcessingMatchedNodes,
		LockedOut
	}
	/// <summary>
	/// Mutable cell coordinate. Chain membership is tested by comparing x and y rather than
	/// references, so a fresh instance for the same cell counts as the same node.
	/// </summary>
	public class MatchChainNodeCoord
	{
        public MatchChainNodeCoord(int x,int y)
        {
            this.x = x;
            this.y = y;
        }

		public int x;
		public int y;
	} 
    /// <summary>
    /// One pending spawn queued by FillInSpacesInGrid. nodeTypeFixed is true when tutorial forcing
    /// chose the type instead of the random pick, and the whole queue goes to the ability hook
    /// before any node is created.
    /// </summary>
    public class NewNodeData
    {
        public MatchChainNodeCoord newNodeCoords;
        public NodeType newNodeType;
        public bool nodeTypeFixed;
    }
	public NodeType NodeHighlightOverrideType = NodeType.NullType;
	/// <summary>
	/// Per-type match permission indexed by (int)NodeType. It is all true after construction, and
	/// GetIfCanMatchNodeOfType also checks DisableAllMatching.
	/// </summary>
	public bool[] CanMatchNodeType;
    public Guid MatchGridOwnerID
    {
        get; private set;
    }
	public bool MatchLimitDisabled { get; set; }

    public bool DisableAllMatching
    {
        get;
        set;
    }

    /// <summary>
    /// Set true whenever a cell receives a type through ChangeNode or CreateNewNodeAt, and cleared
    /// by ScanGridToCheckIfUnmatchable.
    /// </summary>
    public bool ScanGridForMatchesDirty { get; private set; }

    /// <summary>
    /// ScanGridToCheckIfUnmatchable sets this to true when no cell can start a three-node chain.
    /// </summary>
    public bool GridRefreshNeeded { get; set; }

    public int GridSizeX { get; private set; }
    public int GridSizeY { get; private set; }
    public MatchGridState GridState { get; private set; }
    
    public int NumMatchesLeft 
    { 
        get
        {
            return numMatchesLeft;
        }
        // Assignment never writes the backing field directly. OnNumberOfMatchesLeftChanged stores
        // the value only when the limit is enabled and always recomputes GridState, which is why
        // FinishMatch reassigns the current value to leave ProcessingMatchedNodes.
        set
        {
             OnNumberOfMatchesLeftChanged(value);
        }

    }


    private MatchGrid.NodeType[,] GridNodes;

    /// <summary>
    /// Selected cells in order, with the first selection at index 0. Consumption and cancellation
    /// both remove entries from the front.
    /// </summary>
    private List<MatchChainNodeCoord> MatchChain;
    /// <summary>
    /// Scratch list holding the straight path from the chain's last cell to a tapped cell. Nothing
    /// in it reaches MatchChain until every step passes the type check.
    /// </summary>
    private List<MatchChainNodeCoord> NodesToAddWhenFormingChain;
	/// <summary>
	/// Reused queue of spawns for one refill, cleared at the start of FillInSpacesInGrid.
	/// </summary>
	private List<NewNodeData> NewSpawnNodeData;
	private int numMatchesLeft;

	/// <summary>
	/// Types removed by ConsumeNextMatchChainNode since the last TryBeginMatch, in consumption
	/// order. This list is passed with the match end event.
	/// </summary>
	private List<MatchGrid.NodeType> NodesConsumedDuringMatch;
    /// <summary>
    /// Per-type factor applied after every other weight adjustment in GetNewRandomNodeType. It
    /// defaults to 1, and setting it to 0 stops a type from spawning.
    /// </summary>
    private float[] spawnRateMultiplier;
    /// <summary>
    /// Captured by TryBeginMatch so that ConsumeNextMatchChainNode can tag its events and
    /// FinishMatch can skip the budget decrement.
    /// </summary>
    private bool isCurrentMatchFreeMatch;
	/// <summary>
	/// Raw MissionResource weight, starting at 0. It is set through SetMissionResourceNodeBaseRate,
	/// not from campaign settings, and the ability hook does not adjust it.
	/// </summary>
	private float missionResourceNodeSpawnRate;
	/// <summary>
	/// One-shot tutorial flags read by the next FillInSpacesInGrid, which overrides queued spawns
	/// and clears each flag it uses.
	/// </summary>
	public bool tutorialForceOverdriveNodeSpawn;
	public bool tutorialForceLinkNodeSpawn;
	public bool tutorialForceScrapNodesSpawn;

	public MatchGrid(int gridSizeX, int gridSizeY, Guid matchGridOwnerID)
    {
        // Rejects an empty owner ID. The turn handlers compare turn IDs against this one to decide
        // whether a turn belongs to this grid.
        if (matchGridOwnerID == Guid.Empty)
        {
            throw new System.ArgumentException("NullID is not a valid mechID", "targetMechDataID");
        }
        this.MatchGridOwnerID = matchGridOwnerID;
        this.GridSizeX = gridSizeX;
        this.GridSizeY = gridSizeY;
		this.GridNodes = new NodeType[gridSizeX, gridSizeY];
        this.GridState = MatchGridState.MatchingNodes;
        this.MatchChain = new List<MatchChainNodeCoord>();
        this.NodesToAddWhenFormingChain = new List<MatchChainNodeCoord>();
        this.ScanGridForMatchesDirty = false;
        this.GridRefreshNeeded = false;
		this.CanMatchNodeType = new bool[NumNodeTypes];
        this.spawnRateMultiplier = new float[NumNodeTypes];
        for (int i = 0; i < NumNodeTypes; i++)
        {
            CanMatchNodeType[i] = true;
            spawnRateMultiplier[i] = 1.0f;
        }
		this.missionResourceNodeSpawnRate = 0f;
		this.NodesConsumedDuringMatch = new List<NodeType>();
		this.NewSpawnNodeData = new List<NewNodeData>();


        //initialize null grid 
        for (int i = 0; i < gridSizeX; ++i)
        {
            for (int j = 0; j < gridSizeY; ++j)
            {
                GridNodes[i, j] = NodeType.NullType;
            }
        }


        // A campaign MatchTurnLimit of 0 means no limit. Once MatchLimitDisabled is set, the
        // NumMatchesLeft setter ignores assigned values and keeps GridState at MatchingNodes.
        if (CampaignData.CurrentCampaign.CampaignGameSettings.MatchTurnLimit == 0)
        {
            NumMatchesLeft = 0;
            MatchLimitDisabled = true;
        }
        else
        {
            this.NumMatchesLeft = CampaignData.CurrentCampaign.CampaignGameSettings.MatchTurnLimit;
            MatchLimitDisabled = false;
        }

        // At the owner's turn start these handlers refill the budget. At turn end they zero the
        // owner's budget and cancel any chain being built.
        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);
        EventManager.Instance.AddListener<OnTurnEndEvent>(OnTurnEnd);

	}
    /// <summary>
    /// This is the only place the turn listeners registered by the constructor are removed, so it
    /// must be called before the grid is dropped.
    /// </summary>
    public void ClearUp()
    {
		EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
		EventManager.Instance.RemoveListener<OnTurnEndEvent>(OnTurnEnd);
	}
	/// <summary>
	/// On a new grid every cell is NullType, so this spawns the whole grid using the initial-fill
	/// weighting, with Coolant and Scrap quartered.
	/// </summary>
	public void GenerateNewGrid()
	{
		FillInSpacesInGrid(true);
	}
    /// <summary>
    /// Sets the final per-type factor used by GetNewRandomNodeType, so it affects spawns from the
    /// next refill onward.
    /// </summary>
    public void ChangeNodeSpawnMultipliyer(NodeType nodeType, float spawnrate)
    {
        spawnRateMultiplier[(int)nodeType] = spawnrate;
    }

    public MatchChainNodeCoord GetNodeInMatchChainAt(int i)
    {
        return this.MatchChain[i];
    }
    
    public int GetMatchChainLength()
    {
        return this.MatchChain.Count;
    }

    public NodeType GetNodeTypeAtCell(int x, int y)
    {
        return this.GridNodes[x,y];
    }
    public void SetIfCanMatchNodeOfType(NodeType nodeType, bool canMatch)
    {
        this.CanMatchNodeType[(int)nodeType] = canMatch;
    }

    /// <summary>
    /// Returns false for every type while DisableAllMatching is set, whatever the per-type flag
    /// says.
    /// </summary>
    public bool GetIfCanMatchNodeOfType(NodeType nodeType)
    {
        return this.CanMatchNodeType[(int)nodeType] && !DisableAllMatching;
    }

	public void SetMissionResourceNodeBaseRate( float baseSpawnRate )
	{
		this.missionResourceNodeSpawnRate = baseSpawnRate;
	}

    /// <summary>
    /// Extends, trims or rejects the selection for a tapped cell. A tapped cell already in the
    /// chain cuts off everything after it. Otherwise the cell must lie on a horizontal, vertical or
    /// 45-degree line from the chain's last cell, and every cell along that line must be
    /// type-compatible, with Link, Overdrive and MissionResource acting as wildcards. If any check
    /// fails, nothing is added.
    /// </summary>
    public void TryAddNodeToMatchChain(int newMatchX, int newMatchY, bool isForFreeMatch)
    {
		//handle if we need to add a node for the free match behavior
		if ( isForFreeMatch == true )
		{
			// A free match skips the permission, line and type checks and appends the cell as
			// given, even when it is already in the chain.
			this.MatchChain.Add( new MatchChainNodeCoord( newMatchX, newMatchY ));
			EventManager.Instance.FireEvent(new OnMatchGridNodeAddedToMatchChainEvent(this, this.GridNodes[newMatchX,newMatchY], newMatchX, newMatchY, true));
			return;
		}


        // A tap on a type that may not be matched leaves the chain unchanged.
        if (GetIfCanMatchNodeOfType(GridNodes[newMatchX, newMatchY]) == false)
        {
            return;
        }
        
        //check if the node already exists in the match chain.
        //if it does we need to remove all the nodes after the node we just pressed.
        int newNodeIndex = -1;
        for (int i = MatchChain.Count-1; i >= 0; --i )
        {
            if (MatchChain[i].x == newMatchX && MatchChain[i].y == newMatchY)
            {
                newNodeIndex = i;
                break;
            }
        }
        
        if (newNodeIndex != -1)
        {
            // Removes entries from the end until the tapped cell is last, firing removal events
            // newest first. For a chain A, B, C, D with B tapped, D and then C are removed, and
            // the last-cell check below then returns.
            while ((newNodeIndex + 1) < MatchChain.Count)
            {
                MatchChainNodeCoord nodeToDelete = MatchChain[MatchChain.Count - 1];
                NodeType deletedNodeType = GridNodes[nodeToDelete.x, nodeToDelete.y];
                MatchChain.RemoveAt(MatchChain.Count - 1);
                
                EventManager.Instance.FireEvent(new OnMatchGridNodeRemovedFromMatchChainEvent(this, deletedNodeType, nodeToDelete.x, nodeToDelete.y, false));
            }
        }
        NodesToAddWhenFormingChain.Clear();

        //if new node is not first node in match chain, we must check if valid path exists between new node and last node
        if (MatchChain.Count == 0)
        {
            // The first cell needs no path or type check beyond the permission test above.
            NodesToAddWhenFormingChain.Add(new MatchChainNodeCoord(newMatchX,newMatchY));
        }
        else
        {
            //already added this cell previously as the last one
            if (MatchChain[MatchChain.Count - 1].x == newMatchX &&
                MatchChain[MatchChain.Count - 1].y == newMatchY)
            {
                return;
            }


            int newNodeOffsetX = newMatchX - MatchChain[MatchChain.Count - 1].x;
            int newNodeOffsetY = newMatchY - MatchChain[MatchChain.Count - 1].y;

            //we can only match nodes in a straight line. (horizontal/vertical/diagonal)
            if (Math.Abs(newNodeOffsetX) != Math.Abs(newNodeOffsetY) && 
                !(newNodeOffsetX != 0 && newNodeOffsetY == 0) &&
                !(newNodeOffsetX == 0 && newNodeOffsetY != 0))
                {
                    return;
                }

            ////////////////////////////////////////////////////////
            // Search line between New Node and Last Matched Node //
            ////////////////////////////////////////////////////////

            int numTilesInNewNodeChain = Mathf.Max(Mathf.Abs(newNodeOffsetX), Mathf.Abs(newNodeOffsetY));
            int lastMatchedTileX = MatchChain[MatchChain.Count - 1].x;
            int lastMatchedTileY = MatchChain[MatchChain.Count - 1].y;

            //how much to offset each
            int offsetX = newNodeOffsetX == 0 ? 0 : newNodeOffsetX < 0 ? -1 : 1;
            int offsetY = newNodeOffsetY == 0 ? 0 : newNodeOffsetY < 0 ? -1 : 1;

            MatchChainNodeCoord previousNode = MatchChain[MatchChain.Count - 1];

            for (int i = 1; i <= numTilesInNewNodeChain; ++i)
            {
                int chainTileX = lastMatchedTileX + (i * offsetX);
                int chainTileY = lastMatchedTileY + (i * offsetY);

                // previousNode starts at the chain's last cell and then follows the newly walked
                // cells, so each step is compared with the cell before it.
                NodeType chainNodeType = GridNodes[chainTileX, chainTileY];
                NodeType previousNodeType = GridNodes[previousNode.x, previousNode.y];
                if( previousNodeType == NodeType.Overdrive || previousNodeType == NodeType.MissionResource)
                {
                    //special's aren't a contiguous 'type' -- so we grab the last non overdrive/missionResource node's NodeType to use as the previous node's type
                    for (int j = MatchChain.Count-2; j >= 0; --j)
                    {
                        NodeType newNodeType = GridNodes[MatchChain[j].x,MatchChain[j].y];
                        if (newNodeType != NodeType.Overdrive && newNodeType != NodeType.MissionResource)
                        {
                            previousNodeType = newNodeType;
                            break;
                        }
                    }

                    //if it is all overdrive, then we reset the nodetype to null
                    if (previousNodeType == NodeType.Overdrive || previousNodeType == NodeType.MissionResource)
                    {
						previousNodeType = NodeType.NullType;
                    }
                }
                

				// Unlike Overdrive and MissionResource, a Link does not pass on an earlier type,
				// so the cell after a Link may be of any type.
				if ( previousNodeType == NodeType.Link )
				{
					previousNodeType = NodeType.NullType;
				}

                //if the node Types match, make sure we don't count link nodes
                if (previousNodeType != NodeType.NullType && 
                    chainNodeType != previousNodeType && 
                    chainNodeType != NodeType.Link &&
                    chainNodeType != NodeType.Overdrive &&
					chainNodeType != NodeType.MissionResource
                    )
                {
                    // the node type does not match and it's not a link node
                    return;
                }

                // This point is reached only when the step passes. Any failure returns before
                // anything is committed, so a partly valid line adds nothing.
                NodesToAddWhenFormingChain.Add(new MatchChainNodeCoord(chainTileX, chainTileY));
                previousNode = NodesToAddWhenFormingChain[NodesToAddWhenFormingChain.Count - 1];
            }
        }

        // Commits the walked cells. A walked cell that is already in the chain trims the chain
        // back to that cell instead of being added twice, so a line crossing an earlier part of
        // the chain drops the loop in between.
        for (int i = 0; i < NodesToAddWhenFormingChain.Count; ++i)
        {

            //check if currentNode already exists in match chain
            newNodeIndex = -1;
            for (int j = MatchChain.Count - 1; j >= 0; --j)
            {
                if (MatchChain[j].x == NodesToAddWhenFormingChain[i].x && MatchChain[j].y == NodesToAddWhenFormingChain[i].y)
                {
                    newNodeIndex = j;
                    break;
                }
            }

            if (newNodeIndex != -1)
            {
                while ((newNodeIndex + 1) < MatchChain.Count)
                {
                    MatchChainNodeCoord nodeToDelete = MatchChain[MatchChain.Count - 1];
                    NodeType deletedNodeType = GridNodes[nodeToDelete.x, nodeToDelete.y];
                    MatchChain.RemoveAt(MatchChain.Count - 1);

	                EventManager.Instance.FireEvent(new OnMatchGridNodeRemovedFromMatchChainEvent(this, deletedNodeType, nodeToDelete.x, nodeToDelete.y, false));
                }
              
            }
            else
            {
                MatchChainNodeCoord newNode = new MatchChainNodeCoord(NodesToAddWhenFormingChain[i].x,NodesToAddWhenFormingChain[i].y);
                MatchChain.Add(newNode);

				EventManager.Instance.FireEvent(new OnMatchGridNodeAddedToMatchChainEvent(this, this.GridNodes[newNode.x,newNode.y], newNode.x, newNode.y, false));

            }
        }
    }

    /// <summary>
    /// Empties the chain from the front, firing one removal event per cell in selection order. The
    /// grid cells themselves are not changed.
    /// </summary>
    public void CancelMatchInProgress()
    {
        while(MatchChain.Count > 0)
        {
            MatchChainNodeCoord coord = MatchChain[0];
            NodeType nodeType = GridNodes[coord.x, coord.y];
            MatchChain.RemoveAt(0);

	        EventManager.Instance.FireEvent(new OnMatchGridNodeRemovedFromMatchChainEvent(this, nodeType, coord.x, coord.y, false));
        }
    }

    /// <summary>
    /// Free matches skip both the state check and the minimum-length check, so they can begin in
    /// any state, including LockedOut. A normal chain that is too short is discarded and false is
    /// returned, leaving GridState unchanged.
    /// </summary>
    public bool TryBeginMatch(bool isFreeMatch)
    {
        if (isFreeMatch == false)
        {
            if (this.GridState != MatchGridState.MatchingNodes)
            {
                throw new System.InvalidOperationException("Trying to Begin Match on Grid when not in Matching Node State");
            }

            if (MatchChain.Count < CampaignData.CurrentCampaign.CampaignGameSettings.MinNumNodesForMatch)
            {
                this.CancelMatchInProgress();
                return false;
            }
        }
        GridState = MatchGridState.ProcessingMatchedNodes;
        isCurrentMatchFreeMatch = isFreeMatch;
        NodesConsumedDuringMatch.Clear();
		EventManager.Instance.FireEvent( new OnMatchGridNodeMatchBeginEvent(this) );

        return true;
    }

    /// <summary>
    /// Call once per chain entry between TryBeginMatch and FinishMatch. Each call takes the front
    /// coordinate, empties that cell and records its type, and it reads index 0 without a length
    /// check, so the chain must not be empty.
    /// </summary>
    public void ConsumeNextMatchChainNode()
    {
        if (GridState != MatchGridState.ProcessingMatchedNodes)
        {
            throw new System.InvalidOperationException("Trying to Consume MatchChain Node when not in Processing Matching Node State");
        }

        MatchChainNodeCoord nodeCoordsToConsume = MatchChain[0];
        NodeType consumedNodeType = GridNodes[nodeCoordsToConsume.x, nodeCoordsToConsume.y];
        GridNodes[nodeCoordsToConsume.x, nodeCoordsToConsume.y] = NodeType.NullType;

        MatchChain.RemoveAt(0);

        NodesConsumedDuringMatch.Add(consumedNodeType);

		EventManager.Instance.FireEvent( new OnMatchGridNodeConsumedEvent(this, consumedNodeType, nodeCoordsToConsume.x, nodeCoordsToConsume.y, isCurrentMatchFreeMatch ) );

    }
    
    /// <summary>
    /// Spends one match unless the match is free, fires the end event with the consumed types, then
    /// drops and respawns nodes. GridState leaves ProcessingMatchedNodes only through the
    /// NumMatchesLeft setter, so both branches assign it. With a limit of 3 and 1 left, a normal
    /// match sets 0 and locks the grid out.
    /// </summary>
    public void FinishMatch()
    {
        if (GridState != MatchGridState.ProcessingMatchedNodes)
        {
            throw new System.InvalidOperationException("Trying to Finish Match on Grid when not in Processing Matching Node State");
        }

        if (!isCurrentMatchFreeMatch)
        {
            this.NumMatchesLeft -= 1;
        }
        else
        {
            this.NumMatchesLeft = NumMatchesLeft; //fires off events
        }
			
        EventManager.Instance.FireEvent( new OnMatchGridNodeMatchEndEvent( this, NodesConsumedDuringMatch ) );
        FillInSpacesInGrid(false);
    }
    
    /// <summary>
    /// Retypes an occupied cell in place without moving any nodes. An empty cell throws, and a
    /// successful change marks the grid for a rescan.
    /// </summary>
    public void ChangeNode(int x, int y, NodeType newNodeType)
    {
        if (this.GridNodes[x, y] == NodeType.NullType)
        {
            throw new System.InvalidOperationException("Unable to change node, no node in target space");
        }

        NodeType oldNodeType = this.GridNodes[x, y];
        this.GridNodes[x, y] = newNodeType;

	    EventManager.Instance.FireEvent(new OnMatchGridNodeChangedEvent(this, oldNodeType, newNodeType, x, y));

        this.ScanGridForMatchesDirty = true;
    }

    /// <summary>
    /// Only the owner's turn refills the budget, and while the limit is disabled the setter ignores
    /// the value.
    /// </summary>
    void OnTurnStart(OnTurnStartEvent e)
    {
        if (e.IdOfPlayerStartingTurn == this.MatchGridOwnerID)
        {
            this.NumMatchesLeft = CampaignData.CurrentCampaign.CampaignGameSettings.MatchTurnLimit;
        }
    }

    /// <summary>
    /// Zeroing the owner's budget locks its grid at turn end. Any mech's turn end also discards a
    /// chain being built on this grid.
    /// </summary>
    private void OnTurnEnd(OnTurnEndEvent e)
    {
        if (e.IdOfMechEndingTurn == this.MatchGridOwnerID)
        {
            this.NumMatchesLeft = 0;
        }
        CancelMatchInProgress();
    }

    /// <summary>
    /// With the limit enabled, zero locks the grid out and plays the deactivation sound, and any
    /// other value reopens it. With the limit disabled, the value is not stored and the grid stays
    /// in MatchingNodes. In both cases a grid in ProcessingMatchedNodes is moved out of that state.
    /// </summary>
    void OnNumberOfMatchesLeftChanged(int newNumMatchesLeft)
    {

        if ( this.MatchLimitDisabled == false )
        {
            this.numMatchesLeft = newNumMatchesLeft;


            if (this.numMatchesLeft == 0)
            {
                GridState = MatchGridState.LockedOut;
                SoundSettings.PlaySound(SoundSettings.GameSFX.BattleUI_MatchGridDeactivated);
            }
            else
            {
                GridState = MatchGridState.MatchingNodes;
            }
        }
        else
        {
            GridState = MatchGridState.MatchingNodes;
        }

    }
    

    /// <summary>
    /// Works column by column from the largest y down to 0, so nodes fall toward larger y and new
    /// ones appear at the smallest y. For a four-cell column holding Energy, empty, Ammo, empty at
    /// y 0 to 3, Ammo moves from 2 to 3, Energy moves from 0 to 2, and spawns are queued for y 1
    /// and then y 0. Nodes are created only after the tutorial overrides and the ability hook have
    /// edited the queue.
    /// </summary>
    private void FillInSpacesInGrid(bool isInitialFill)
    {
        NewSpawnNodeData.Clear();
        for (int i = 0; i < GridSizeX; ++i)
        {
            // Counts the empty cells already passed at larger y in this column, which is exactly
            // how far the current node must fall.
            int emptyNodesAbove = 0;
            for (int j = GridSizeY - 1; j >= 0; --j)
            {
                NodeType currentNode = GridNodes[i, j];

                if (currentNode == NodeType.NullType)
                {
                    //count how many spaces are empty. 
                    emptyNodesAbove++;
                    continue;
                }
                else if (emptyNodesAbove > 0)
                {
                    //move nodes that need to fall to fill null spaces
                    int newY = j + emptyNodesAbove;
                    GridNodes[i, newY] = currentNode;
                    // Emptying the old cell keeps the count right, because this cell becomes part
                    // of the gap that later nodes fall into or that spawns fill.
                    GridNodes[i, j] = NodeType.NullType;

					EventManager.Instance.FireEvent( new OnMatchGridNodeFallEvent(this, currentNode,i,j,i, newY) );
                }
            }

            // After the fall, the empty cells are exactly y 0 to emptyNodesAbove-1, queued from
            // the highest of those y values down to 0.
            for (int j = emptyNodesAbove - 1; j >= 0; --j)
            {
                NewNodeData newNodeData = new NewNodeData();
                newNodeData.newNodeCoords = new MatchChainNodeCoord(i,j);
                newNodeData.newNodeType = GetNewRandomNodeType(isInitialFill, false);
                newNodeData.nodeTypeFixed = false;
                NewSpawnNodeData.Add(newNodeData);
            }
        }

		// Each tutorial flag rewrites an entry already in the queue, so a forced type replaces a
		// random pick and never adds an extra spawn. Overdrive and Link go to randomly chosen
		// entries and Scrap to the first three.
		if ( this.tutorialForceOverdriveNodeSpawn == true )
		{
			NewNodeData overdriveNodeToSpawn = NewSpawnNodeData[UnityEngine.Random.Range( 0, NewSpawnNodeData.Count )];
			overdriveNodeToSpawn.newNodeType = MatchGrid.NodeType.Overdrive;
			overdriveNodeToSpawn.nodeTypeFixed = true;
			this.tutorialForceOverdriveNodeSpawn = false;
		}

		if ( this.tutorialForceLinkNodeSpawn == true )
		{
			NewNodeData linkNodeToSpawn = NewSpawnNodeData[UnityEngine.Random.Range( 0, NewSpawnNodeData.Count )];
			linkNodeToSpawn.newNodeType = MatchGrid.NodeType.Link;
			linkNodeToSpawn.nodeTypeFixed = true;
			this.tutorialForceLinkNodeSpawn = false;
		}

		if ( this.tutorialForceScrapNodesSpawn == true )
		{
			// If fewer than three spawns are queued, only that many become Scrap.
			for ( int i = 0; i < 3; ++i )
			{
				if ( i >= NewSpawnNodeData.Count )
				{
					break;
				}
				NewNodeData nodeToForceScrapOn = NewSpawnNodeData[i];
				nodeToForceScrapOn.newNodeType = MatchGrid.NodeType.Scrap;
				nodeToForceScrapOn.nodeTypeFixed = true;
			}
			this.tutorialForceScrapNodesSpawn = false;
		}



        // The hook receives the queue by reference and may change it. Every entry left in the
        // queue must name an empty cell, because CreateNewNodeAt throws on an occupied one.
        AbilityController.Instance.ApplyAbilityEffects_OnBeforeSpawnNewNodes(this, ref NewSpawnNodeData);

        for (int i = 0; i < NewSpawnNodeData.Count; ++i)
        {
            this.CreateNewNodeAt(NewSpawnNodeData[i].newNodeCoords.x, NewSpawnNodeData[i].newNodeCoords.y, NewSpawnNodeData[i].newNodeType);
        }
    }

    /// <summary>
    /// Places one node and marks the grid for a rescan. Spawning into an occupied cell throws.
    /// </summary>
    private void CreateNewNodeAt(int x, int y, NodeType newNodeType)
    {
        if (GridNodes[x, y] != NodeType.NullType)
        {
            throw new System.InvalidOperationException("Trying to create new node in slot that still has node");
        }
        GridNodes[x, y] = newNodeType;

		EventManager.Instance.FireEvent( new OnMatchGridNewNodeAddedEvent(this, newNodeType, x, y) );


        this.ScanGridForMatchesDirty = true;
    }

    /// <summary>
    /// Weighted random pick. Campaign weights pass through the ability hook, then the initial-fill,
    /// boss-mission and ignoreSpecials adjustments, then the per-type multipliers. The roll is
    /// walked through the types in enum order, subtracting each weight in turn. With weights 4, 2,
    /// 2, 2 and the rest 0, the total is 10, and a roll of 5 passes Energy (5 &gt; 4), leaves 1,
    /// and returns Coolant. If every weight is 0, the roll is 0 and Energy is returned.
    /// </summary>
    public NodeType GetNewRandomNodeType( bool isInitialFill, bool ignoreSpecials )
    {
        float totalSpawnWeights = 0;
        float energyNodeW = CampaignData.CurrentCampaign.CampaignGameSettings.EnergyNodeWeighting;
        float coolantNodeW = CampaignData.CurrentCampaign.CampaignGameSettings.CoolantNodeWeighting;
        float ammoNodeW = CampaignData.CurrentCampaign.CampaignGameSettings.AmmoNodeWeighting;
        float repairNodeW = CampaignData.CurrentCampaign.CampaignGameSettings.RepairNodeWeighting;
        float linkNodeW = CampaignData.CurrentCampaign.CampaignGameSettings.LinkNodeWeighting;
        float overdriveNodeW = CampaignData.CurrentCampaign.CampaignGameSettings.OverdriveNodeWeighting;
        float scrapNodeW = CampaignData.CurrentCampaign.CampaignGameSettings.ScrapNodeWeighting;
        float resourceNodeW = missionResourceNodeSpawnRate;


        AbilityController.Instance.ApplyAbilityEffects_NodeSpawnModifiers(this, ref energyNodeW, ref coolantNodeW, ref ammoNodeW, ref repairNodeW, ref linkNodeW, ref overdriveNodeW, ref scrapNodeW);

        if (isInitialFill)
        {
            coolantNodeW *= 0.25f;
            scrapNodeW *= 0.25f;
        }

		// The Scrap weight is forced to 0 on boss missions, after the ability hook has already
		// run.
		if ( PlayerCampaignData.Instance.CurrentActiveMissionDetails != null && PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsBossMission )
		{
			scrapNodeW = 0f;
		}

        if (ignoreSpecials)
        {
			resourceNodeW = 0;
            overdriveNodeW = 0;
            linkNodeW = 0;
        }

        // Each weight is multiplied in place, so the comparisons below use the same scaled values
        // that make up the total.
        totalSpawnWeights += (energyNodeW *= this.spawnRateMultiplier[(int)NodeType.Energy]);
        totalSpawnWeights += (coolantNodeW *= this.spawnRateMultiplier[(int)NodeType.Coolant]);
        totalSpawnWeights += (ammoNodeW *= this.spawnRateMultiplier[(int)NodeType.Ammo]);
        totalSpawnWeights += (repairNodeW *= this.spawnRateMultiplier[(int)NodeType.Repair]);
        totalSpawnWeights += (linkNodeW *= this.spawnRateMultiplier[(int)NodeType.Link]);
        totalSpawnWeights += (overdriveNodeW *= this.spawnRateMultiplier[(int)NodeType.Overdrive]);
        totalSpawnWeights += (scrapNodeW *= this.spawnRateMultiplier[(int)NodeType.Scrap]);
        totalSpawnWeights += (resourceNodeW *= this.spawnRateMultiplier[ (int)NodeType.MissionResource ]);

        float rnd = UnityEngine.Random.Range(0f, totalSpawnWeights);

        if (rnd <= energyNodeW)
        {
            return NodeType.Energy;
        }
        rnd -= energyNodeW;

        if (rnd <= coolantNodeW)
        {
            return NodeType.Coolant;
        }
        rnd -= coolantNodeW;

        if (rnd <= ammoNodeW)
        {
            return NodeType.Ammo;
        }
        rnd -= ammoNodeW;

        if (rnd <= repairNodeW)
        {
            return NodeType.Repair;
        }
        rnd -= repairNodeW;

        if (rnd <= linkNodeW)
        {
            return NodeType.Link;
        }
        rnd -= linkNodeW;

        if (rnd <= overdriveNodeW)
        {
            return NodeType.Overdrive;
        }
        rnd -= overdriveNodeW;

        if (rnd <= scrapNodeW)
        {
            return NodeType.Scrap;
        }
        rnd -= scrapNodeW;

        
        if ( rnd <= resourceNodeW )
        {
            return NodeType.MissionResource;
        }
        rnd -= missionResourceNodeSpawnRate;
        throw new System.InvalidOperationException("Error generating random Node Type");
    }

    /// <summary>
    /// Tries every cell, row by row, as the start of a possible three-cell chain and stops at the
    /// first success. It always clears the dirty flag and sets GridRefreshNeeded only when no cell
    /// can start such a chain.
    /// </summary>
    public void ScanGridToCheckIfUnmatchable()
    {
        List<Vector2> checkedNodes = new List<Vector2>(36);

        bool foundPossibleMatch = false;

        //outer loop vertical, inner loop horizontal
        for (int v = 0; v < GridSizeY; v++)
        {
            for (int h = 0; h < GridSizeX; h++)
            {

                // The visited list is reset for each starting cell, so every start gets a fresh
                // search.
                checkedNodes.Clear();

                if (CheckIfMatchPossibleRecursive(1, h, v, checkedNodes) == true)
                {
                    foundPossibleMatch = true;
                    break;
                }
            }

            if (foundPossibleMatch == true)
            {
                break;
            }
        }

        this.ScanGridForMatchesDirty = false;
        this.GridRefreshNeeded = !foundPossibleMatch;
    }

    /// <summary>
    /// Depth-first search through the eight neighbours. Two cells are compatible when they share a
    /// type or either one is Link, Overdrive or MissionResource, and only adjacent pairs are
    /// compared, with no straight-line rule. Cells stay in checkedNodes after a branch fails, so
    /// later branches from the same start skip them. With Energy at (0,0), Link at (1,1) and Ammo
    /// at (2,2), the search from (0,0) enters (1,1) at length 2, then (2,2) at length 3, and
    /// returns true.
    /// </summary>
    private bool CheckIfMatchPossibleRecursive(int currentMatchLength, int x, int y, List<Vector2> checkedNodes)
    {
        // The length counts the cell being entered, so reaching a third cell succeeds before its
        // type is read.
        if (currentMatchLength >= 3)
        {
            return true;
        }

        NodeType cachedNodeType = this.GetNodeTypeAtCell(x, y);
        checkedNodes.Add(new Vector2((float)x, (float)y));
        
        for (int xOffset = -1; xOffset <= 1; xOffset++)
        {
            for (int yOffset = -1; yOffset <= 1; yOffset++)
            {
                int newX = x + xOffset;
                int newY = y + yOffset;

                // The offset (0,0) is the current cell, which is already in checkedNodes, so it is
                // skipped here.
                if (checkedNodes.Contains(new Vector2(newX, newY)))
                {
                    continue;
                }

                if (newX < 0 || newX > GridSizeX - 1)
                {
                    continue;
                }
                if (newY < 0 || newY > GridSizeY - 1)
                {
                    continue;
                }
                
                NodeType nodeTypeAtNewCell = GetNodeTypeAtCell(newX, newY);

                if(cachedNodeType == nodeTypeAtNewCell || cachedNodeType == NodeType.Link || cachedNodeType == NodeType.Overdrive || cachedNodeType == NodeType.MissionResource || nodeTypeAtNewCell == NodeType.Link || nodeTypeAtNewCell == NodeType.Overdrive || nodeTypeAtNewCell == NodeType.MissionResource )
                {
                    if( CheckIfMatchPossibleRecursive(currentMatchLength+1, newX, newY, checkedNodes) == true)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
