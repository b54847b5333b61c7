/*
 * Animates one match-grid node sprite and reports its progress through CurrentNodeState.
 * Initialise attaches the sprite to the renderer's control. It places the sprite in its cell for a
 * swap spawn, or stacked above its column so that it falls in. Each Update then runs, in order:
 * the hot-zone size, the fall toward the row's target, brightness and opacity, the size and
 * consume or swap timeline, and particle playback. The fall step sets Normal and Falling, while
 * the size step sets the consuming and swapping states; other code drives them through
 * NodeInMatchChain, NodeBeenConsumed, NodeBeenSwapped and NodeConsumeDelay.
 */
using UnityEngine;

public class MatchGridNodeAnimator : MonoBehaviour
{
	/// <summary>
	/// Consumes move through JustStartedConsumingNode, ConsumingNode and FinishedConsumingNode;
	/// swaps move through Swapping and FinishedSwapping.
	/// </summary>
	public enum NodeState
	{
		Normal,
		Falling,
		JustStartedConsumingNode,
		ConsumingNode,
		FinishedConsumingNode,
		Swapping,
		FinishedSwapping
	}

	public NodeState CurrentNodeState { get; private set; }

	public MatchGrid.NodeType NodeType { get; private set; }

	public int GridXPos { get; private set; }
	public int GridYPos { get; private set; }

	public dfSprite NodeSprite { get; private set; }

	public float NodePercentageSize { get; private set; }

	/// <summary>
	/// ConsumedAnimationTimer as it was before this frame's decrement in the size step.
	/// </summary>
	public float PrevConsumedAnimationTimer { get; private set; }

	/// <summary>
	/// Counts down from 1 to 0 during the consume or swap animation, and also drives the opacity
	/// fade.
	/// </summary>
	public float ConsumedAnimationTimer { get; private set; }

	private MatchGridRenderer ParentMatchGridRenderer { get; set; }

	/// <summary>
	/// Normalised fall speed from 0 to 1, reset to 0 whenever the node comes to rest.
	/// </summary>
	private float CurrentFallSpeed { get; set; }

	public ParticleSystem IdleParticleSystem;
	public ParticleSystem OnDestroyedParticleSystem;
	public ParticleSystem OnSelectedParticleSystem;
	public ParticleSystem OnSwapParticleSystem;

	/// <summary>
	/// What was playing last frame, so particle systems are started or stopped only on a change.
	/// </summary>
	private bool IdleParticlesPlaying { get; set; }
	private bool SelectedParticlesPlaying { get; set; }

	public bool NodeInMatchChain { get; set; }
	public bool NodeBeenConsumed { get; set; }
	public bool NodeBeenSwapped { get; set; }

	public float NodeConsumeInitialDelay { get; set; }

	/// <summary>
	/// Seconds before the consume or swap animation starts; while above zero the node only shrinks
	/// toward 80%.
	/// </summary>
	public float NodeConsumeDelay { get; set; }

	public void Initialise(MatchGridRenderer parentMatchGridRenderer, MatchGrid.NodeType nodeType, int x, int y, bool isSpawnFromNodeSwap)
	{
		ParentMatchGridRenderer = parentMatchGridRenderer;

		NodeSprite = GetComponent<dfSprite>();
		dfControl parentControl = ParentMatchGridRenderer.GetComponent<dfControl>();
		parentControl.AddControl(NodeSprite);
		NodeSprite.transform.localScale = Vector3.one;
		NodeSprite.HotZoneScale = new Vector2(0.85f, 0.85f);

		CurrentNodeState = NodeState.Falling;

		GridXPos = x;
		GridYPos = y;

		NodeType = nodeType;

		NodeInMatchChain = false;
		NodeBeenConsumed = false;
		NodeBeenSwapped = false;

		NodePercentageSize = 1.0f;
		ConsumedAnimationTimer = 1.0f;
		PrevConsumedAnimationTimer = 1.0f;

		NodeConsumeDelay = 0.0f;

		IdleParticlesPlaying = false;
		SelectedParticlesPlaying = false;

		UpdateNodeSpriteSize();

		if(isSpawnFromNodeSwap)
		{
			// Swap spawns appear directly in their cell at 40% size and grow back to full in later
			// frames, which takes about 0.11 s at 5.5 per second, unless they are consumed or
			// swapped.
			NodeSprite.RelativePosition = new Vector3(ParentMatchGridRenderer.NodeGapX + ParentMatchGridRenderer.GridSpaceWidth * (float)x, ParentMatchGridRenderer.NodeGapY + ParentMatchGridRenderer.GridSpaceHeight * (float)y, 0.0f);

			NodePercentageSize = 0.4f;

			if(OnSwapParticleSystem != null)
			{
				OnSwapParticleSystem.Play(true);
			}
		}
		else
		{
			// The node starts one row above the grid, or one row above the highest other node in
			// its column, whichever is higher, so nodes spawned together fall as a stack. E.g.
			// with a row height of 50 and other nodes at y -50 and 100, it starts at min(-50,
			// -100, 50) = -100.
			float NodePosX = ParentMatchGridRenderer.NodeGapX + ParentMatchGridRenderer.GridSpaceWidth * (float)x;
			float NodePosY = -ParentMatchGridRenderer.GridSpaceHeight;

			float CalculatedNodePosY = NodePosY;

			for(int i = ParentMatchGridRenderer.MatchGrid.GridSizeY - 1; i >= 0; i--)
			{
				if(i != y)
				{
					if(ParentMatchGridRenderer.Nodes[x, i] != null)
					{
						CalculatedNodePosY = Mathf.Min(CalculatedNodePosY, ParentMatchGridRenderer.Nodes[x, i].NodeSprite.RelativePosition.y - ParentMatchGridRenderer.GridSpaceHeight);
					}
				}
			}

			NodeSprite.RelativePosition = new Vector3(NodePosX, CalculatedNodePosY, 0.0f);
		}
	}

	public void OnNodeChangeGridPos(int newX, int newY)
	{
		GridXPos = newX;
		GridYPos = newY;
	}

	void Update()
	{
		if(ParentMatchGridRenderer == null)
			return;
	
		// A node in a match chain gets a smaller hot zone, 50% instead of 85%.
		if(NodeInMatchChain)
		{
			NodeSprite.HotZoneScale = new Vector2(0.5f, 0.5f);
		}
		else
		{
			NodeSprite.HotZoneScale = new Vector2(0.85f, 0.85f);
		}

		UpdateFallAnimation();

		UpdateNodeColour();
		UpdateNodeSpriteSize();

		UpdateParticleSystems();
	}

	private void UpdateNodeColour()
	{
		// The node brightens when its type can be matched during a running, unlocked battle, when
		// it matches the highlight override, or while a grid refresh is pending; otherwise it
		// dims.
		if( (ParentMatchGridRenderer.MatchGrid.GridState != MatchGrid.MatchGridState.LockedOut && MechBattleController.Instance.BattleInProgress && ParentMatchGridRenderer.MatchGrid.GetIfCanMatchNodeOfType(this.NodeType)) ||  
			ParentMatchGridRenderer.MatchGrid.NodeHighlightOverrideType == NodeType ||
			ParentMatchGridRenderer.MatchGrid.GridRefreshNeeded)
		{
			// Each channel moves at 4 per second as a fraction of full, so going between the 0.25
			// floor and full brightness takes about 0.19 s.
			NodeSprite.Color = new Color32((byte)(255.0f * Mathf.Min((NodeSprite.Color.r / 255.0f) + GlobalSystemsUpdater.ClampedDeltaTime * 4.0f, 1.0f)),
										(byte)(255.0f * Mathf.Min((NodeSprite.Color.g / 255.0f) + GlobalSystemsUpdater.ClampedDeltaTime * 4.0f, 1.0f)),
										(byte)(255.0f * Mathf.Min((NodeSprite.Color.b / 255.0f) + GlobalSystemsUpdater.ClampedDeltaTime * 4.0f, 1.0f)),
				(byte)255);
		}
		else
		{
			NodeSprite.Color = new Color32((byte)(255.0f * Mathf.Max((NodeSprite.Color.r / 255.0f) - GlobalSystemsUpdater.ClampedDeltaTime * 4.0f, 0.25f)),
										(byte)(255.0f * Mathf.Max((NodeSprite.Color.g / 255.0f) - GlobalSystemsUpdater.ClampedDeltaTime * 4.0f, 0.25f)),
										(byte)(255.0f * Mathf.Max((NodeSprite.Color.b / 255.0f) - GlobalSystemsUpdater.ClampedDeltaTime * 4.0f, 0.25f)),
				(byte)255);
		}

		// Opacity fades linearly over the last 80% of the consume timer, e.g. a timer of 0.4 gives
		// 0.5 opacity.
		if(this.ConsumedAnimationTimer < 0.8f)
		{
			NodeSprite.Opacity = this.ConsumedAnimationTimer / 0.8f;
		}
		else
		{
			NodeSprite.Opacity = 1.0f;
		}
	}

	private void UpdateFallAnimation()
	{
		// Once the node is in a consume or swap state, the fall step no longer moves it.
		if(CurrentNodeState != NodeState.Normal && CurrentNodeState != NodeState.Falling)
			return;

		float TargetPosY = ParentMatchGridRenderer.NodeGapY + ParentMatchGridRenderer.GridSpaceHeight * (float)GridYPos;
		// A resting node must sit more than 0.1 above its target to start falling again, so tiny
		// differences do not toggle the state.
		float FallBuffer = CurrentNodeState == NodeState.Falling ? 0.0f : 0.1f;

		// Y grows toward the target, so a node at or past it is left in place and marked Normal;
		// the fall never moves a node upward.
		if(NodeSprite.RelativePosition.y < TargetPosY - FallBuffer)
		{
			CurrentNodeState = NodeState.Falling;
		}
		else
		{
			CurrentNodeState = NodeState.Normal;
			CurrentFallSpeed = 0.0f;

			return;
		}

		// Speed rises by 2.8 per second and caps at 1 after about 0.36 s. Distance per second is
		// speed squared times 2000, so a node at full speed moves 2000 units per second.
		CurrentFallSpeed += GlobalSystemsUpdater.ClampedDeltaTime * 2.8f;
		CurrentFallSpeed = Mathf.Min(CurrentFallSpeed, 1.0f);

		float newPosY = NodeSprite.RelativePosition.y + GlobalSystemsUpdater.ClampedDeltaTime * CurrentFallSpeed * CurrentFallSpeed * 2000.0f;

		// Overshoot is clamped so the node lands exactly on its row.
		if(newPosY > TargetPosY)
		{
			newPosY = TargetPosY;
			CurrentNodeState = NodeState.Normal;
		}

		NodeSprite.RelativePosition = new Vector3(NodeSprite.RelativePosition.x, newPosY, NodeSprite.RelativePosition.z);
	}

	private void UpdateNodeSpriteSize()
	{
		if(NodeBeenConsumed || NodeBeenSwapped)
		{
			// During the delay the node shrinks toward 80%, and when the delay runs out it enters
			// JustStartedConsumingNode.
			if(NodeConsumeDelay > 0.0f)
			{
				NodeConsumeDelay -= GlobalSystemsUpdater.ClampedDeltaTime;

				NodePercentageSize = Mathf.Max(NodePercentageSize - (GlobalSystemsUpdater.ClampedDeltaTime * 5.5f), 0.8f);

				if(NodeConsumeDelay <= 0.0f)
				{
					CurrentNodeState = NodeState.JustStartedConsumingNode;
				}
			}
			else
			{
				// The timer runs from 1 to 0 in 0.1 s for a swap and 0.5 s for a consume. The size
				// follows an ease-in-out-back curve scaled to 80% and floored at 0.
				float animationSpeed = NodeBeenSwapped ? 10.0f : 2.0f;

				PrevConsumedAnimationTimer = ConsumedAnimationTimer;

				ConsumedAnimationTimer = Mathf.Max(ConsumedAnimationTimer - GlobalSystemsUpdater.ClampedDeltaTime * animationSpeed, 0.0f);
				NodePercentageSize = Mathf.Max(0.8f * AnimationUtils.EaseInOutBack(ConsumedAnimationTimer, 1.70158f), 0.0f);

				if(NodeBeenSwapped)
				{
					if(ConsumedAnimationTimer <= 0.0f)
					{
						CurrentNodeState = NodeState.FinishedSwapping;
					}
					else
					{
						CurrentNodeState = NodeState.Swapping;
					}
				}
				else
				{
					if(ConsumedAnimationTimer <= 0.0f)
					{
						CurrentNodeState = NodeState.FinishedConsumingNode;
					}
					else if(CurrentNodeState == NodeState.Normal)
					{
						CurrentNodeState = NodeState.JustStartedConsumingNode;
					}
					else
					{
						CurrentNodeState = NodeState.ConsumingNode;
					}
				}
			}
		}
		else if(NodeInMatchChain)
		{
			NodePercentageSize = Mathf.Max(NodePercentageSize - (GlobalSystemsUpdater.ClampedDeltaTime * 5.5f), 0.8f);
		}
		else
		{
			NodePercentageSize = Mathf.Min(NodePercentageSize + (GlobalSystemsUpdater.ClampedDeltaTime * 5.5f), 1.0f);
		}

		// Keeps the sprite between zero and the full node size.
		float calculatedSizePercentage = Mathf.Clamp01(NodePercentageSize);

		NodeSprite.Size = new Vector2(ParentMatchGridRenderer.NodeWidth * calculatedSizePercentage, ParentMatchGridRenderer.NodeHeight * calculatedSizePercentage);
	}

	private void UpdateParticleSystems()
	{
		bool playingIdleParticles = false, playingSelectedParticles = false, playingOnDestroyedParticles = false;

		// Idle and selected particles play only in Normal or Falling and never together; selected
		// particles also need the node to be in a match chain.
		if(CurrentNodeState == NodeState.Normal || CurrentNodeState == NodeState.Falling)
		{
			playingSelectedParticles = OnSelectedParticleSystem != null && NodeInMatchChain;
			playingIdleParticles = IdleParticleSystem != null && !playingSelectedParticles;
		}
		else
		{
			if(!this.NodeBeenSwapped)
			{
				playingOnDestroyedParticles = true;
			}
		}

		if(IdleParticleSystem)
		{
			if(playingIdleParticles && !IdleParticlesPlaying)
			{
				IdleParticleSystem.Play(true);
			}
			else if(!playingIdleParticles && IdleParticlesPlaying)
			{
				IdleParticleSystem.Stop(true);
			}
		}

		if(OnSelectedParticleSystem)
		{
			if(playingSelectedParticles && !SelectedParticlesPlaying)
			{
				// Cleared before playing so a reselected node starts a fresh effect.
				OnSelectedParticleSystem.Clear(true);
				OnSelectedParticleSystem.Play(true);
			}
			else if(!playingSelectedParticles && SelectedParticlesPlaying)
			{
				OnSelectedParticleSystem.Stop(true);
			}
		}

		if(OnDestroyedParticleSystem)
		{
			if(playingOnDestroyedParticles)
			{
				// The destroyed effect plays once. It is reparented to the renderer so it is no
				// longer a child of this node, and the reference is cleared so later frames skip
				// it.
				OnDestroyedParticleSystem.Play(true);
				OnDestroyedParticleSystem.transform.parent = ParentMatchGridRenderer.transform;
				OnDestroyedParticleSystem = null;
			}
		}

		IdleParticlesPlaying = playingIdleParticles;
		SelectedParticlesPlaying = playingSelectedParticles;
	}
}
