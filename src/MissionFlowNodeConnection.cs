/*
 * Serializable edge in the mission flow graph that joins one node's output point to another node's
 * input, with a list of 2D helper points for drawing the line. Every property has a private
 * setter, so outside code can read these values but not reassign them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionFlowNodeConnection : ScriptableObject
{
    [SerializeField]
    private MissionFlowNodeOutputPoint outputPoint;
    [SerializeField]
    private MissionFlowNodeBase inputNode;

    [SerializeField]
    private List<Vector2> conectionHelperPoints;

    public MissionFlowNodeOutputPoint OutputPoint
    {
        get { return outputPoint; }
        private set { outputPoint = value; }
    }

    public MissionFlowNodeBase InputNode
    {
        get { return inputNode; }
        private set { inputNode = value; }
    }

    public List<Vector2> ConectionHelperPoints
    {
        get { return conectionHelperPoints; }
        private set { conectionHelperPoints = value; }
    }
}
