/*
 * Named exit point on a mission flow node, storing its 2D position and a link back to the node
 * that owns it. ParentNode has a private setter, so only serialized data or this class can set it.
 */
using System;
using UnityEngine;


[Serializable]
public class MissionFlowNodeOutputPoint : ScriptableObject
{
    [SerializeField]
    private string ouputPointName;

    [SerializeField]
    private Vector2 ouputPointPos;

    [SerializeField]
    private MissionFlowNodeBase parentNode;

    public string OutputPointName
    {
        get { return ouputPointName; }
        set { ouputPointName = value; }
    }

    public Vector2 OuputPointPos
    {
        get { return ouputPointPos; }
        set { ouputPointPos = value; }
    }

    public MissionFlowNodeBase ParentNode
    {
        get { return parentNode; }
        private set { parentNode = value; }
    }
}
