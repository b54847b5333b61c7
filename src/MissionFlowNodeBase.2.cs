/*
 * Serializable connection points of a mission flow node. An input counts how many times it has
 * been activated, and an output holds its active flag and the input node it links to. Both store
 * an editor position and learn their parent node through Init.
 */
using UnityEngine;

#region Input Nodes

#region Common
[System.Serializable]
public class MissionFlowNodeInputPoint
{
	[SerializeField]
	private bool canInputBeReconnected = true;
	[SerializeField]
	private int isInputActiveCount = 0;
	[SerializeField]
	private Vector2 nodePos = Vector2.zero;

	protected MissionFlowNodeBase parentNode;
	
	public MissionFlowNodeBase ParentNode
	{
		get { return parentNode; }
	}
	public bool CanInputBeReconnected
	{
		get { return canInputBeReconnected; }
	}
	/// <summary>
	/// Works as a counter, not a flag: true while more activations than deactivations have been
	/// set.
	/// </summary>
	public bool IsInputActive
	{
		get { return isInputActiveCount > 0; }
		// Each activation first runs the parent's SetupBeforeMissionStart when a parent is known,
		// then increments the count.
		set
		{
			if (value)
			{
				if (this.ParentNode != null)
				{
					this.ParentNode.SetupBeforeMissionStart();
				}
				isInputActiveCount++;
			}
			else
			{ 
				--isInputActiveCount; 
			}
		}
	}

	public Vector2 NodePos
	{
		get { return nodePos; }
	}

	/// <summary>
	/// OnInit runs after the parent is stored, so overrides can use ParentNode.
	/// </summary>
	public virtual void Init(MissionFlowNodeBase parent)
	{
		this.parentNode = parent;
        OnInit();
        
    }
    public virtual void OnInit()
    {
        //empty on purpose
    }
    public virtual void ResetStoredNode()
    { 
        //empty on purpose
    }
}
#endregion

#region
#endregion
#endregion

#region Output Nodes

#region Common

[System.Serializable]
public class MissionFlowNodeOutputPoint
{
	[SerializeField]
	private bool isOutputActive = true;
	[SerializeField]
	private FlowController.ConnectableNode connectedInputNode;
    [SerializeField]
    private Vector2 nodePos = Vector2.zero;

    protected MissionFlowNodeBase parentNode;

	public MissionFlowNodeBase ParentNode
	{
		get { return parentNode; }
	}
	public bool IsOutputActive
	{
		get { return isOutputActive; }
		set
		{
			isOutputActive = value;
		}
	}
	public FlowController.ConnectableNode ConnectedInputNodeToThisNode
	{
		get { return connectedInputNode; }
		set
		{
			connectedInputNode = value;
		}
	}

    public Vector2 NodePos
    {
        get { return nodePos; }
    }

    public virtual void Init(MissionFlowNodeBase parent)
	{
		this.parentNode = parent;
	}
}

#endregion
#region

#endregion

#endregion
