/*
 * Turns tutorial highlight particles on or off when the flow enters this node. A BattleUI target
 * toggles one named battle UI highlight. The three node targets go through
 * SetNodeHighlightVisible, which sets a particle on each grid cell according to whether the
 * player's match grid has that node type there. The node runs instantly and exits through its
 * first output.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ToggleUIHighlightFlowNode : MissionFlowNodeBase
{
    /// <summary>
    /// BattleUI uses hightlightName; the other three map to a MatchGrid.NodeType in OnEnterNode.
    /// </summary>
    public enum UIHighlightTarget
    {
        BattleUI,
        OverdriveNodeHightlight,
        LinkNodeHighlight,
        ScrapNodeHighlight
    }

    #region Serialized Variables

    [SerializeField]
    UIHighlightTarget hightlightType;

    #region Highlight Target: BattleUI

    /// <summary>
    /// Only read for the BattleUI target.
    /// </summary>
    [SerializeField]
    BattleUIController.BattleUITutorialHighlights hightlightName = BattleUIController.BattleUITutorialHighlights.AmmoBar;

    /// <summary>
    /// Shared by all targets. For node highlights, false clears every cell and true shows only the
    /// cells whose type matches.
    /// </summary>
    [SerializeField]
    bool showParticle = false;

    #endregion

    #endregion

    #region Properties

    public UIHighlightTarget HightlightType
    {
        get
        {
            return hightlightType;
        }

        set
        {
            hightlightType = value;
        }
    }


    // BattleUI
    public BattleUIController.BattleUITutorialHighlights HightlightName
    {
        get
        {
            return hightlightName;
        }

        set
        {
            hightlightName = value;
        }
    }

    public bool ShowParticle
    {
        get
        {
            return showParticle;
        }

        set
        {
            showParticle = value;
        }
    }


    #endregion

    #region Mission Flow Overrides

    protected override void OnSetupBeforeMissionStartSpecific()
    {
        
    }

    public override void OnMissionStart()
    {

    }

    public override void OnMissionEnd()
    {

    }

    public override bool ShouldExecuteNodeInstantly()
    {
        return true;
    }

    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        switch(hightlightType)
        {
            case UIHighlightTarget.BattleUI:
                ParentController.BattleUIController.ChangeBattleHighlightParticleVisibility(HightlightName, ShowParticle);
                break;
            case UIHighlightTarget.OverdriveNodeHightlight:
                SetNodeHighlightVisible(MatchGrid.NodeType.Overdrive);
                break;
            case UIHighlightTarget.LinkNodeHighlight:
                SetNodeHighlightVisible(MatchGrid.NodeType.Link);
                break;
            case UIHighlightTarget.ScrapNodeHighlight:
                SetNodeHighlightVisible(MatchGrid.NodeType.Scrap);
                break;
        }
    }

    /// <summary>
    /// Visits 36 cell coordinates, with i and j each running from 0 to 5. The grid is read once on
    /// entry, so later changes to the grid are not reflected until the node runs again.
    /// </summary>
    public void SetNodeHighlightVisible(MatchGrid.NodeType nodeType)
    {
        if (ShowParticle == false)
        {
            // Hiding ignores nodeType and switches off every cell's particle.
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    ParentController.BattleUIController.ChangeNodeHighlightParticleVisibility(i, j, false);
                }
            }
        }
        else
        {

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    // Example: for Scrap, cell (2,3) shows its particle only if
                    // GetNodeTypeAtCell(2,3) returns Scrap; every other cell is hidden.
                    ParentController.BattleUIController.ChangeNodeHighlightParticleVisibility(i, j, ParentController.PlayerMechComponents.MatchGrid.GetNodeTypeAtCell(i, j) == nodeType);
                }
            }
        }

    }

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {
    }

    public override void UpdateNode()
    {
    }

    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        outputPointToExitWithOut = OutputPoints[0];

        return true;
    }

    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        return currentMissionState;
    }

    #endregion

}
