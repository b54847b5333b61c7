/*
 * Asset listing the commanders and player mechs offered for selection; both lists are exposed by
 * reference through plain properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectableMechsAndCommandersList : ScriptableObject
{
    [SerializeField]
    protected List<CommanderDefinition> selectableCommanders;

    [SerializeField]
    protected List<PlayerMechDefinition> selectableMechs;

    public List<CommanderDefinition> SelectableCommanders
    {
        get { return selectableCommanders; }
        set { selectableCommanders = value; }
    }

    public List<PlayerMechDefinition> SelectableMechs
    {
        get { return selectableMechs; }
        set { selectableMechs = value; }
    }

    /// <summary>
    /// Creates empty lists when none were serialized, so callers can iterate without null checks.
    /// </summary>
    void OnEnable()
    {
        if (SelectableCommanders == null)
        {
            SelectableCommanders = new List<CommanderDefinition>();
        }
        if (SelectableMechs == null)
        {
            SelectableMechs = new List<PlayerMechDefinition>();
        }
    }
}
