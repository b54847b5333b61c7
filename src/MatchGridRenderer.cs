/*
 * Shows a MatchGrid on screen as one MatchGridNodeAnimator object per cell, stored in a 2D array
 * that mirrors the grid's cells. The array is kept in step by event handlers that react to the
 * grid adding, changing, consuming, moving and chaining nodes, and they ignore events whose owner
 * is not the grid being rendered. Each frame, Update turns mouse input into match-chain calls,
 * feeds consume animation states back to the grid, destroys swapped-out nodes once their animation
 * ends, plays sounds, and starts a reshuffle coroutine when the grid says no match is possible.
 * SetNewMatchGridToRender must supply a grid before Update does any work, and Awake must run
 * before any events arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

// Class that creates and maintains tiles on grid. It also listens for their events and evaulates
//  core match logic decisions

public class MatchGridRenderer : MonoBehaviour
{
	/// <summary>
	/// One prefab per node type, picked by CreateNodeOfType. Each prefab must carry a
	/// MatchGridNodeAnimator, because CreateNewNode fetches that component and calls Initialise on
	/// it.
	/// </summary>
	public GameObject EnergyNodePrefab;
	public GameObject AmmoNodePrefab;
	public GameObject CoolantNodePrefab;
	public GameObject RepairNodePrefab;
	public GameObject OverdriveNodePrefab;
	public GameObject LinkNodePrefab;
	public GameObject ScrapNodePrefab;
	public GameObject MissionResourcesNodePrefab;

	/// <summary>
	/// Node size and grid cell spacing. NodeGapX and NodeGapY are half the difference between them,
	/// so the defaults give (78 - 72) * 0.5 = 3 units on each side of a node.
	/// </summary>
	public float NodeWidth = 72.0f;
	public float NodeHeight = 72.0f;
	public float GridSpaceWidth = 78.0f;
	public float GridSpaceHeight = 78.0f;

	public MatchGrid MatchGrid { get; private set; }
	/// <summary>
	/// Indexed [x, y] with the same dimensions as MatchGrid. A cell is null where the grid holds
	/// NullType, or after its node has been consumed, replaced or has fallen away.
	/// </summary>
	public MatchGridNodeAnimator[,] Nodes { get; private set; }
	
	public float NodeGapX { get { return (GridSpaceWidth - NodeWidth) * 0.5f; } }
	public float NodeGapY { get { return (GridSpaceHeight - NodeHeight) * 0.5f; } }

	private MatchGridLineRenderer LineRenderer { get; set; }
	/// <summary>
	/// Set when a match begins and advanced as each chained node starts consuming.
	/// UpdateSoundsForConsumedNodes compares the two to pick the first, middle or last break-off
	/// sound.
	/// </summary>
	private int NumNodesInCurrentMatch { get; set; }
	private int NumNodesCurrentlyConsumed { get; set; }

    /// <summary>
    /// Stays true while DoRefreshUnmatchableGrid runs. Without it, Update would start a new
    /// coroutine on every frame that GridRefreshNeeded stays set.
    /// </summary>
    private bool RefreshingGrid;

	/// <summary>
	/// Old animators replaced by a node change are kept here, so their swap animation can play.
	/// UpdateSwapNodes destroys them once they reach FinishedSwapping.
	/// </summary>
	private List<MatchGridNodeAnimator> NodesBeenSwap { get; set; }

    private BattleUIController BattleUIController;


	/// <summary>
	/// Passing the grid already shown does nothing. Otherwise every node object of the old grid is
	/// destroyed, a fresh array sized to the new grid is allocated, and a node is created for each
	/// non-NullType cell. The line renderer is fetched from this same GameObject only the first
	/// time a non-null grid arrives, so that component must already be present. Passing null leaves
	/// MatchGrid null, which makes Update return at once.
	/// </summary>
	public void SetNewMatchGridToRender(MatchGrid newMatchGrid)
	{
		if (MatchGrid == newMatchGrid)
		{
			return;
		}
		
		if (MatchGrid != null)
		{
			for (int x=0; x<MatchGrid.GridSizeX; ++x)
			{
				for (int y=0; y<MatchGrid.GridSizeY; ++y)
				{
					if (Nodes[x, y] != null)
					{
						Destroy(Nodes[x, y].gameObject);
					}
				}
			}
		}
		
		MatchGrid = newMatchGrid;
		
		if (MatchGrid != null)
		{
			Nodes = new MatchGridNodeAnimator[MatchGrid.GridSizeX, MatchGrid.GridSizeY];
			
			if (LineRenderer == null)
			{
				LineRenderer = gameObject.GetComponent<MatchGridLineRenderer>();
				LineRenderer.InitialiseMatchGridLineRenderer(this);
			}
			
			for (int x=0; x<MatchGrid.GridSizeX; ++x)
			{
				for (int y=MatchGrid.GridSizeY-1; y>=0; --y)
				{
					if (MatchGrid.GetNodeTypeAtCell(x, y) != MatchGrid.NodeType.NullType)
					{
						CreateNewNode(MatchGrid.GetNodeTypeAtCell(x, y), x, y, false);
					}
				}
			}
		}
	}

    /// <summary>
    /// Subscribes to all eight grid events handled below. The swap list has to exist before
    /// OnMatchGridNodeChangedTriggered can fire. A GameObject named "BattleUI" with a
    /// BattleUIController must be in the scene, or the GetComponent call fails on null.
    /// </summary>
    private void Awake()
    {
        EventManager.Instance.AddListener<OnMatchGridNodeMatchBeginEvent>(OnMatchGridNodeMatchBeginTriggered);
        EventManager.Instance.AddListener<OnMatchGridNewNodeAddedEvent>(OnMatchGridAddsNewNodeTriggered);
        EventManager.Instance.AddListener<OnMatchGridNodeChangedEvent>(OnMatchGridNodeChangedTriggered);
        EventManager.Instance.AddListener<OnMatchGridNodeConsumedEvent>(OnMatchGridNodeConsumedTriggered);
        EventManager.Instance.AddListener<OnMatchGridNodeAddedToMatchChainEvent>(OnMatchGridNodeAddedToMatchChainTriggered);
        EventManager.Instance.AddListener<OnMatchGridNodeRemovedFromMatchChainEvent>(OnMatchGridNodeRemovedFromMatchChainTriggered);
        EventManager.Instance.AddListener<OnMatchGridNodeFallEvent>(OnMatchGridNodeFallTriggered);
        EventManager.Instance.AddListener<OnMatchGridNodeMatchEndEvent>(OnMatchGridNodeMatchEnd);
		
		RefreshingGrid = false;
		
		NodesBeenSwap = new List<MatchGridNodeAnimator>();

        BattleUIController = GameObject.Find("BattleUI").GetComponent<BattleUIController>();
    }

    /// <summary>
    /// Removes the same eight listeners, so later events do not reach a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<OnMatchGridNodeMatchBeginEvent>(OnMatchGridNodeMatchBeginTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNewNodeAddedEvent>(OnMatchGridAddsNewNodeTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNodeChangedEvent>(OnMatchGridNodeChangedTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNodeConsumedEvent>(OnMatchGridNodeConsumedTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNodeAddedToMatchChainEvent>(OnMatchGridNodeAddedToMatchChainTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNodeRemovedFromMatchChainEvent>(OnMatchGridNodeRemovedFromMatchChainTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNodeFallEvent>(OnMatchGridNodeFallTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNodeMatchEndEvent>(OnMatchGridNodeMatchEnd);
    }

    /// <summary>
    /// Throws if the cell is already occupied, so any caller replacing a node must clear the cell
    /// first. The node is named after the coordinates it was created at. The last argument tells
    /// the animator whether the node appears as the replacement in a swap.
    /// </summary>
    private void CreateNewNode(MatchGrid.NodeType newNodeType, int x, int y, bool isSpawnFromNodeSwap)
    {
        if (Nodes[x, y] != null)
        {
            throw new InvalidOperationException("Trying to add new render node to space that is already occupied");
        }

        GameObject newNodeObject = CreateNodeOfType(newNodeType);
        newNodeObject.name = string.Format("Node ({0},{1})", x, y);

        Nodes[x, y] = newNodeObject.GetComponent<MatchGridNodeAnimator>();
        Nodes[x, y].Initialise(this, newNodeType, x, y, isSpawnFromNodeSwap);
    }

    /// <summary>
    /// Maps a node type to its prefab. NullType and any type not listed throw.
    /// </summary>
    private GameObject CreateNodeOfType(MatchGrid.NodeType newNodeType)
    {
        switch (newNodeType)
        {
        case MatchGrid.NodeType.Energy:         return Instantiate(EnergyNodePrefab) as GameObject;
        case MatchGrid.NodeType.Ammo:           return Instantiate(AmmoNodePrefab) as GameObject;
        case MatchGrid.NodeType.Coolant:        return Instantiate(CoolantNodePrefab) as GameObject;
        case MatchGrid.NodeType.Repair:         return Instantiate(RepairNodePrefab) as GameObject;
        case MatchGrid.NodeType.Overdrive:      return Instantiate(OverdriveNodePrefab) as GameObject;
		case MatchGrid.NodeType.Scrap:          return Instantiate(ScrapNodePrefab) as GameObject;
        case MatchGrid.NodeType.Link:           return Instantiate(LinkNodePrefab) as GameObject;
		case MatchGrid.NodeType.MissionResource:return Instantiate(MissionResourcesNodePrefab) as GameObject;
        default:                throw new InvalidOperationException("Unsuported Node Type");
        }
    }

    /// <summary>
    /// Order each frame: input, then match processing, then cleanup of swapped nodes, then sounds.
    /// While a refresh is needed, the early return stops ScanGridToCheckIfUnmatchable from running
    /// until the coroutine clears GridRefreshNeeded.
    /// </summary>
    private void Update()
    {
        if (MatchGrid == null)
        {
            return;
        }

        MatchGrid.MatchGridState oldState = MatchGrid.GridState;

        UpdateMouseInput();
        UpdateMatchProcess();
        UpdateSwapNodes();
        UpdateSoundsForConsumedNodes();

        if (MatchGrid.GridRefreshNeeded)
        {
            if (!RefreshingGrid)
            {
                RefreshUnmatchableGridForPlayer();
            }
            return;
        }
        
        if (MatchGrid.ScanGridForMatchesDirty &&
            !MatchGrid.GridRefreshNeeded)
        {
            MatchGrid.ScanGridToCheckIfUnmatchable();
        }
    }


    /// <summary>
    /// Accepts input only in the MatchingNodes state. If the battle has stopped, or it is not this
    /// grid owner's turn, any chain being built is cancelled. If even one node is not in the Normal
    /// state, for example while animating, input is ignored for the whole frame.
    /// </summary>
    private void UpdateMouseInput()
    {
        if (MatchGrid.GridState != MatchGrid.MatchGridState.MatchingNodes)
        {
            return;
        }

        if (
            !MechBattleController.Instance.BattleInProgress ||
            !MechBattleController.Instance.IsMechTurn(MatchGrid.MatchGridOwnerID)
           )
        {
            MatchGrid.CancelMatchInProgress();
            return;
        }

        for (int x = 0; x < MatchGrid.GridSizeX; ++x)
        {
            for (int y = 0; y < MatchGrid.GridSizeY; ++y)
            {
                if (Nodes[x, y] != null &&
                    Nodes[x, y].CurrentNodeState != MatchGridNodeAnimator.NodeState.Normal)
                {
                    return;
                }
            }
        }

        if (MatchGrid.GridRefreshNeeded)
        {
            return;
        }

        //record mouse input
        if (Input.GetMouseButton(0))
        {
            // The control under the mouse counts only if it carries a MatchGridNodeAnimator, so
            // node objects double as UI controls for hit testing.
            dfControl currentMouseOverControl = dfInputManager.ControlUnderMouse;

            if (currentMouseOverControl)
            {
                MatchGridNodeAnimator mouseOverNode = currentMouseOverControl.GetComponent<MatchGridNodeAnimator>();

                if (mouseOverNode)
                {
                    MatchGrid.TryAddNodeToMatchChain(mouseOverNode.GridXPos, mouseOverNode.GridYPos, false);
                }
            }
        }
        else
        {
            // Runs on every frame the left button is up, so TryBeginMatch is called repeatedly and
            // the grid decides whether a chain is ready to match.
            MatchGrid.TryBeginMatch(false);
        }
    }

    /// <summary>
    /// Destroys and removes swapped-out nodes in place. The i-- makes the loop revisit the index
    /// that RemoveAt has just filled with the next element.
    /// </summary>
    private void UpdateSwapNodes()
    {
        for (int i = 0; i < NodesBeenSwap.Count; ++i)
        {
            if (NodesBeenSwap[i].CurrentNodeState == MatchGridNodeAnimator.NodeState.FinishedSwapping)
            {
                Destroy(NodesBeenSwap[i].gameObject);
                NodesBeenSwap.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Gives each chained node a staggered start delay. The delay of node k is the sum of the gaps
    /// for all earlier indices. The gap is 0.02 + 0.05 * (1 - r^1.5), where r = i / 10 capped at 1.
    /// For example, i = 0 gives 0.07, i = 5 gives about 0.052, and i of 10 or more gives 0.02. The
    /// first node starts at once, the second after 0.07 s, and the spacing settles at 0.02 s from
    /// the eleventh gap on.
    /// </summary>
    private void SetUpNodesForConsume()
    {
        int numNodesTillReachMinSpawnDelay = 10;
        float runningDelayAccumlator = 0.0f;
        for (int i = 0; i < MatchGrid.GetMatchChainLength(); ++i)
        {
            MatchGridNodeAnimator nodeToSetUp = Nodes[MatchGrid.GetNodeInMatchChainAt(i).x, MatchGrid.GetNodeInMatchChainAt(i).y];

            nodeToSetUp.NodeBeenConsumed = true;
            nodeToSetUp.NodeConsumeDelay = runningDelayAccumlator;
            nodeToSetUp.NodeConsumeInitialDelay = runningDelayAccumlator;

            float timeElapsedRatio = Mathf.Min(1.0f, (float)i / (float)numNodesTillReachMinSpawnDelay);
            float remainingTime = 0.02f + 0.05f * (1.0f - Mathf.Pow(timeElapsedRatio, 1.5f));

            runningDelayAccumlator += remainingTime;
        }

        NumNodesInCurrentMatch = MatchGrid.GetMatchChainLength();
        NumNodesCurrentlyConsumed = 0;
    }

    /// <summary>
    /// Works only while the grid is processing matched nodes. A node that has just started
    /// consuming fires an event carrying its type and coordinates. A node that has finished
    /// consuming tells the grid to consume the next chain node. The chain length is re-read on
    /// every loop pass, and FinishMatch is called once the chain is empty, including when it is
    /// empty from the start.
    /// </summary>
    private void UpdateMatchProcess()
    {
        if (MatchGrid.GridState == MatchGrid.MatchGridState.ProcessingMatchedNodes)
        {
            for (int i = 0; i < MatchGrid.GetMatchChainLength(); ++i)
            {
                MatchGridNodeAnimator nodeBeenConsumed = Nodes[MatchGrid.GetNodeInMatchChainAt(i).x, MatchGrid.GetNodeInMatchChainAt(i).y];
                switch (nodeBeenConsumed.CurrentNodeState)
                {
                case MatchGridNodeAnimator.NodeState.JustStartedConsumingNode:
				{
					EventManager.Instance.FireEvent(new OnMatchGridNodeJustStartedConsumingEvent(
						MatchGrid,
						nodeBeenConsumed.NodeType,
						MatchGrid.GetNodeInMatchChainAt(i).x,
						MatchGrid.GetNodeInMatchChainAt(i).y));
					break;
				}
                case MatchGridNodeAnimator.NodeState.FinishedConsumingNode:
                    MatchGrid.ConsumeNextMatchChainNode();
                    break;
                }
            }
            
            if (MatchGrid.GetMatchChainLength() == 0)
            {
                MatchGrid.FinishMatch();
            }
        }
    }

    /// <summary>
    /// Runs in every grid state and reacts only to chain nodes that are animating. Break-off sounds
    /// follow the counter: with four nodes, counter 0 plays First, 1 and 2 play the middle sound,
    /// and 3 plays Last. Any counter past size - 1 plays nothing. The counter then rises for each
    /// node that starts consuming.
    /// </summary>
    private void UpdateSoundsForConsumedNodes()
    {
        for (int i = 0; i < MatchGrid.GetMatchChainLength(); ++i)
        {
            MatchGridNodeAnimator nodeBeenConsumed = Nodes[MatchGrid.GetNodeInMatchChainAt(i).x, MatchGrid.GetNodeInMatchChainAt(i).y];
            switch (nodeBeenConsumed.CurrentNodeState)
            {
            case MatchGridNodeAnimator.NodeState.JustStartedConsumingNode:
            {
                if (NumNodesCurrentlyConsumed == 0)
                {
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnMatchLineBreakOffNodeFirst);
                }
                else if (NumNodesCurrentlyConsumed == NumNodesInCurrentMatch - 1)
                {
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnMatchLineBreakOffNodeLast);
                }
                else if (NumNodesCurrentlyConsumed < NumNodesInCurrentMatch - 1)
                {
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnMatchLineBreakOffNode);
                }

                NumNodesCurrentlyConsumed++;
            }
                break;
            case MatchGridNodeAnimator.NodeState.ConsumingNode:
            {
                    // ConsumedAnimationTimer counts down. The type sound plays only on the frame
                    // the timer passes from above 0.5 to 0.5 or below, so each node plays it once.
                    float ExpandFinishCheckPoint = 0.5f;
                if (nodeBeenConsumed.PrevConsumedAnimationTimer > ExpandFinishCheckPoint &&
                    nodeBeenConsumed.ConsumedAnimationTimer <= ExpandFinishCheckPoint)
                {
                    switch(nodeBeenConsumed.NodeType)
                    {
                        case MatchGrid.NodeType.Energy:
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnEnergyNodeConsumed);
                            break;
                        case MatchGrid.NodeType.Ammo:
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnAmmoNodeConsumed);
                            break;
                        case MatchGrid.NodeType.Coolant:
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnCoolantNodeConsumed);
                            break;
                        case MatchGrid.NodeType.Repair:
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnRepairNodeConsumed);
                            break;
                        case MatchGrid.NodeType.Overdrive:
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnOverdriveNodeConsumed);
                            break;
                        case MatchGrid.NodeType.Scrap:
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnScrapNodeConsumed);
                            break;
                        case MatchGrid.NodeType.Link:
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnLinkNodeConsumed);
                            break;
                        case MatchGrid.NodeType.MissionResource:
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnMissionResourcesNodeConsumed);
                            break;
                    }

                        // The counter equals the match size only after every node in the match has
                        // started consuming, so this adds the closing sound.
                        if (NumNodesCurrentlyConsumed == NumNodesInCurrentMatch)
                        {
                            SoundSettings.PlaySound(SoundSettings.GameSFX.OnLastNodeConsumed);
                        }
                    }
            }
                break;
            }
        }
    }

    //refresh grid until there is a match
    private void RefreshUnmatchableGridForPlayer()
    {
        StartCoroutine(DoRefreshUnmatchableGrid());
    }

    /// <summary>
    /// Sets the guard flag, shows the reshuffle popup and waits 2.5 s. It then rerolls cells along
    /// anti-diagonals: pass i starts at (0, i) and steps x+1, y-1, so the 11 passes cover x + y = 0
    /// to 10. Together they reach every cell with x and y from 0 to 5. MissionResource, Overdrive
    /// and Link cells are kept. Each reroll goes through ChangeNode, and a 0.05 s pause between
    /// diagonals gives a sweep of about 0.55 s. Both flags are cleared only at the end, so input
    /// stays blocked throughout.
    /// </summary>
    IEnumerator DoRefreshUnmatchableGrid()
    {
        RefreshingGrid = true;
        
        //do animation showing that a refresh is needed
        BattleUIController.DoResuffleTurnPopup();
        yield return new WaitForSeconds(2.5f);

        //score all squares
        float waitTime = 0.05f;
        for (int i = 0; i < 11; i++)
        {
            int startY = i;
            int startX = 0;

            // Cells with x or y outside 0 to 5 are skipped by the bounds test below.
            while (startY >= 0 && startX <= 5)
            {
                if(startX >= 0 && startX <= 5 && startY >= 0 && startY <= 5)
                {
                    MatchGrid.NodeType nodetype = MatchGrid.GetNodeTypeAtCell(startX, startY);
                    if
                    (
                      nodetype != MatchGrid.NodeType.MissionResource &&
                      nodetype != MatchGrid.NodeType.Overdrive &&
                      nodetype != MatchGrid.NodeType.Link
                    )
                    {
                        MatchGrid.ChangeNode(startX, startY, MatchGrid.GetNewRandomNodeType(false, true));
                    }
                }
                startX++;
                startY--;
            }
            
            yield return new WaitForSeconds(waitTime);
        }

        //done refreshing
        RefreshingGrid = false;
        MatchGrid.GridRefreshNeeded = false;

    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are compiled only when
    /// VERIFY_NODE_RENDERER_DATA is defined. It throws if an occupied grid cell has no node object,
    /// or if a node object's type differs from its cell's type.
    /// </summary>
    [Conditional("VERIFY_NODE_RENDERER_DATA")]
    private void VerifyData()
    {
	    if (MatchGrid == null)
	    {
		    return;
	    }
	    
        for (int x = 0; x < MatchGrid.GridSizeX; ++x)
        {
            for (int y = 0; y < MatchGrid.GridSizeY; ++y)
            {
                MatchGrid.NodeType nodeType = MatchGrid.GetNodeTypeAtCell(x, y);
                if (nodeType == MatchGrid.NodeType.NullType && Nodes[x, y] == null)
                {
                    continue;
                }

                if (Nodes[x, y] == null)
                {
                    if (nodeType != MatchGrid.NodeType.NullType)
                    {
                        throw new InvalidOperationException("Node data and renderer out of sync!");
                    }
                }
                else
                {
                    if (nodeType != Nodes[x, y].NodeType)
                    {
                        throw new InvalidOperationException("Node data and renderer out of sync!");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Assigns consume delays and resets the sound counters for the chain that is starting.
    /// </summary>
    private void OnMatchGridNodeMatchBeginTriggered(OnMatchGridNodeMatchBeginEvent e)
    {
        if (e.MatchGridEventOwner == MatchGrid)
        {
            SetUpNodesForConsume();
        }
    }

    /// <summary>
    /// The grid's new node is drawn at its cell. It is not flagged as a swap, and it throws if the
    /// cell still holds a node.
    /// </summary>
    private void OnMatchGridAddsNewNodeTriggered(OnMatchGridNewNodeAddedEvent e)
    {
        if (e.MatchGridEventOwner == MatchGrid)
        {
            CreateNewNode(e.NewNodeType, e.NewNodeCoordX, e.NewNodeCoordY, false);
        }
    }

    /// <summary>
    /// Marks the old node as swapped, queues it for later destruction and brings its sprite to the
    /// front so it draws over its replacement. The cell is nulled before CreateNewNode, which would
    /// otherwise throw on the occupied cell. The replacement is created with the swap flag set.
    /// </summary>
    private void OnMatchGridNodeChangedTriggered(OnMatchGridNodeChangedEvent e)
    {
        if (e.MatchGridEventOwner == MatchGrid)
        {
            Nodes[e.NodeCoordX, e.NodeCoordY].NodeBeenSwapped = true;
            NodesBeenSwap.Add(Nodes[e.NodeCoordX, e.NodeCoordY]);
            Nodes[e.NodeCoordX, e.NodeCoordY].NodeSprite.BringToFront();
            Nodes[e.NodeCoordX, e.NodeCoordY] = null;

            CreateNewNode(e.NewNodeType, e.NodeCoordX, e.NodeCoordY, true);
        }
    }

    /// <summary>
    /// The cell must hold a node. The line renderer is told only for nodes not added for a free
    /// match. The object is then destroyed and the cell nulled, so a falling or new node can take
    /// it.
    /// </summary>
    private void OnMatchGridNodeConsumedTriggered(OnMatchGridNodeConsumedEvent e)
    {
        if (e.MatchGridEventOwner == MatchGrid)
        {
            if (Nodes[e.ConsumedNodeCoordX, e.ConsumedNodeCoordY] == null)
            {
                throw new InvalidOperationException();
            }
            if (!e.IsAddedForFreeMatch)
            {
                LineRenderer.OnMatchGridNodeConsumed(e.ConsumedNodeCoordX, e.ConsumedNodeCoordY);
            }

            Destroy(Nodes[e.ConsumedNodeCoordX, e.ConsumedNodeCoordY].gameObject);
            
            Nodes[e.ConsumedNodeCoordX, e.ConsumedNodeCoordY] = null;
        }
    }

    /// <summary>
    /// The node must exist. Free-match additions skip the line renderer but still set the in-chain
    /// flag and play the type's chain sound. Types not listed, such as NullType, play nothing.
    /// </summary>
    private void OnMatchGridNodeAddedToMatchChainTriggered(OnMatchGridNodeAddedToMatchChainEvent e)
    {
        if (e.MatchGridEventOwner == MatchGrid)
        {
            if (Nodes[e.NewNodeCoordX, e.NewNodeCoordY] == null)
            {
                throw new InvalidOperationException();
            }

            if (!e.IsAddedForFreeMatch)
            {
                LineRenderer.OnMatchGridNodeAddedToMatchChain(e.NewNodeCoordX, e.NewNodeCoordY);
            }
            Nodes[e.NewNodeCoordX, e.NewNodeCoordY].NodeInMatchChain = true;

			// Play sound
            switch (e.AddedNodeType)
            {
                case MatchGrid.NodeType.Energy:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnEnergyNodeAddedToChain);
                    break;
                case MatchGrid.NodeType.Ammo:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnAmmoNodeAddedToChain);
                    break;
                case MatchGrid.NodeType.Coolant:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnCoolantNodeAddedToChain);
                    break;
                case MatchGrid.NodeType.Repair:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnRepairNodeAddedToChain);
                    break;
                case MatchGrid.NodeType.Overdrive:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnOverdriveNodeAddedToChain);
                    break;
                case MatchGrid.NodeType.Scrap:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnScrapNodeAddedToChain);
                    break;
                case MatchGrid.NodeType.Link:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnLinkNodeAddedToChain);
                    break;
                case MatchGrid.NodeType.MissionResource:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnMissionResourcesNodeAddedToChain);
                    break;
            }
        }
    }

    /// <summary>
    /// The source must be occupied and the target empty, or it throws. The reference moves first
    /// and the old cell is cleared, then the animator is told its new coordinates.
    /// </summary>
    private void OnMatchGridNodeFallTriggered(OnMatchGridNodeFallEvent e)
    {
        if (e.MatchGridEventOwner == MatchGrid)
        {
            if (Nodes[e.OldNodeCoordX, e.OldNodeCoordY] == null)
            {
                throw new InvalidOperationException();
            }
            if (Nodes[e.NewNodeCoordX, e.NewNodeCoordY] != null)
            {
                throw new InvalidOperationException();
            }

            Nodes[e.NewNodeCoordX, e.NewNodeCoordY] = Nodes[e.OldNodeCoordX, e.OldNodeCoordY];
            Nodes[e.OldNodeCoordX, e.OldNodeCoordY] = null;
            Nodes[e.NewNodeCoordX, e.NewNodeCoordY].OnNodeChangeGridPos(e.NewNodeCoordX, e.NewNodeCoordY);
        }
    }

    /// <summary>
    /// Plays the final restock sound when no matches are left and the match limit is on. Otherwise
    /// it plays the normal restock sound.
    /// </summary>
    private void OnMatchGridNodeMatchEnd(OnMatchGridNodeMatchEndEvent e)
    {
        if (e.MatchGridEventOwner == MatchGrid)
        {
            if (MatchGrid.NumMatchesLeft == 0 && !MatchGrid.MatchLimitDisabled)
            {
                SoundSettings.PlaySound(SoundSettings.GameSFX.OnNodeRestockFinal);
            }
            else
            {
                SoundSettings.PlaySound(SoundSettings.GameSFX.OnNodeRestockedNormal);
            }
        }
    }

    /// <summary>
    /// Mirrors the add handler: it checks the node exists, updates the line renderer unless the
    /// node was added for a free match, clears the in-chain flag and plays the type's removal
    /// sound.
    /// </summary>
    private void OnMatchGridNodeRemovedFromMatchChainTriggered(OnMatchGridNodeRemovedFromMatchChainEvent e)
    {
        if (e.MatchGridEventOwner == MatchGrid)
        {
            if (Nodes[e.RemovedNodeCoordX, e.RemovedNodeCoordY] == null)
            {
                throw new InvalidOperationException();
            }

            if (!e.IsAddedForFreeMatch)
            {
                LineRenderer.OnMatchGridNodeRemovedFromMatchChain(e.RemovedNodeCoordX, e.RemovedNodeCoordY);
            }
            
            Nodes[e.RemovedNodeCoordX, e.RemovedNodeCoordY].NodeInMatchChain = false;
			
			// Play sound
            switch (e.RemovedNodeType)
            {
                case MatchGrid.NodeType.Energy:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnEnergyNodeRemovedFromChain);
                    break;
                case MatchGrid.NodeType.Ammo:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnAmmoNodeRemovedFromChain);
                    break;
                case MatchGrid.NodeType.Coolant:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnCoolantNodeRemovedFromChain);
                    break;
                case MatchGrid.NodeType.Repair:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnRepairNodeRemovedFromChain);
                    break;
                case MatchGrid.NodeType.Overdrive:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnOverdriveNodeRemovedFromChain);
                    break;
                case MatchGrid.NodeType.Scrap:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnScrapNodeRemovedFromChain);
                    break;
                case MatchGrid.NodeType.Link:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnLinkNodeRemovedFromChain);
                    break;
                case MatchGrid.NodeType.MissionResource:
                    SoundSettings.PlaySound(SoundSettings.GameSFX.OnMissionResourcesNodeRemovedFromChain);
                    break;
            }
        }
    }
}
