/*
 * Abstract ScriptableObject base for nodes in the mission flow graph. It holds the node's output
 * points, name and editor canvas position, and defines the lifecycle hooks a concrete node must
 * supply. OnSetupBeforeMissionStart stores the controller before calling the subclass hook, so
 * ParentController is set by the time OnSetupBeforeMissionStartSpecific runs.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public abstract class MissionFlowNodeBase : ScriptableObject
{
    [SerializeField]
    private List<MissionFlowNodeOutputPoint> outputPoints;
    [SerializeField]
    private string nodeName;

    [SerializeField]
    private float editorNodeTopLeftPosX;
    [SerializeField]
    private float editorNodeTopLeftPosY;

    /// <summary>
    /// Entry and exit hooks receive the neighbouring node, which may be a different type of node.
    /// </summary>
    public abstract void OnEnterNode(MissionFlowNodeBase previousNode);
    public abstract void OnExitNode(MissionFlowNodeBase nextNode);
    public abstract void UpdateNode();

    /// <summary>
    /// Reports whether the node may be left; when it returns true, the out parameter names the
    /// output point to follow.
    /// </summary>
    public abstract bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut);

    /// <summary>
    /// Takes the current result and returns a possibly changed one, which lets a node alter the
    /// mission outcome.
    /// </summary>
    public abstract MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionResult);

    /// <summary>
    /// Not serialized, since it is protected with no SerializeField, so it stays null until
    /// OnSetupBeforeMissionStart assigns it.
    /// </summary>
    protected MissionFlowController ParentController;



    public List<MissionFlowNodeOutputPoint> OutputPoints
    {
        get { return outputPoints; }
        // Only subclasses may replace the list.
        protected set { outputPoints = value; }
    }

    public string NodeName
    {
        get { return nodeName; }
        set { nodeName = value; }
    }

    public float EditorNodeTopLeftPosX
    {
        get { return editorNodeTopLeftPosX; }
        set { editorNodeTopLeftPosX = value; }
    }

    public float EditorNodeTopLeftPosY
    {
        get { return editorNodeTopLeftPosY; }
        set { editorNodeTopLeftPosY = value; }
    }



    /// <summary>
    /// Assigns the controller first, then calls the subclass setup; reversing these two steps would
    /// give subclasses a null ParentController.
    /// </summary>
    public void OnSetupBeforeMissionStart(MissionFlowController parentController)
    {
        ParentController = parentController;
        OnSetupBeforeMissionStartSpecific();
    }

    protected abstract void OnSetupBeforeMissionStartSpecific();

    public abstract void OnMissionStart();

    public abstract void OnMissionEnd();

    public abstract bool ShouldExecuteNodeInstantly();
}
