/*
 * Keeps a running tally of the nodes in a match chain while it is being built, along with the
 * resources and XP that chain would yield, and turns the tally into a tooltip string. Listeners
 * registered in OnStartImpl feed the tally. Each added node raises its type's count and adds that
 * type's amount after ability modifiers, and each removed node subtracts the same amount. A
 * match-begin event zeroes everything. XP depends only on the total chain length, so it is
 * recomputed at each step. GetToolTipString returns empty until the chain reaches the campaign's
 * minimum match size, then lists one line per positive gain.
 */
using UnityEngine;

public class NodeMatchToolTipData : ToolTipDataBase
{
    #region Properties

    /// <summary>
    /// Per-type node counts for the current chain. The scrap count also picks the scrap amount for
    /// the next or removed scrap node.
    /// </summary>
    private int TotalEnergyNodesInMatch { get; set; }
    private int TotalAmmoNodesInMatch { get; set; }
    private int TotalCoolantNodesInMatch { get; set; }
    private int TotalRepairNodesInMatch { get; set; }
    private int TotalOverdriveNodesInMatch { get; set; }
    private int TotalScrapNodesInMatch { get; set; }
    private int TotalLinkNodesInMatch { get; set; }
    private int TotalMissionResourceNodesInMatch { get; set; }

    /// <summary>
    /// Sums all eight counts. Link nodes yield no resource but still lengthen the chain, so they
    /// count toward XP and toward the minimum-size check.
    /// </summary>
    private int TotalNodesInMatch { get { return TotalEnergyNodesInMatch + TotalAmmoNodesInMatch + TotalCoolantNodesInMatch + TotalRepairNodesInMatch + TotalOverdriveNodesInMatch + TotalScrapNodesInMatch + TotalLinkNodesInMatch + TotalMissionResourceNodesInMatch; } }

    /// <summary>
    /// Gains accumulated after ability modifiers, added on each node and subtracted on removal.
    /// Link has no entry because it yields nothing.
    /// </summary>
    private int TotalEnergyGainedFromMatch { get; set; }
    private int TotalAmmoGainedFromMatch { get; set; }
    private int TotalCoolantGainedFromMatch { get; set; }
    private int TotalRepairGainedFromMatch { get; set; }
    private int TotalOverdriveGainedFromMatch { get; set; }
    private int TotalScrapGainedFromMatch { get; set; }
    private int TotalMissionResourcesFromMatch { get; set; }
    private int TotalXPGainedFromMatch { get; set; }

    #endregion

    /// <summary>
    /// Gain lines always appear in the same order (energy, ammo, coolant, repair, overdrive, scrap,
    /// mission resource, XP), each ending in a newline.
    /// </summary>
    public string GetToolTipString()
    {
        // A chain shorter than the campaign minimum shows no tooltip, even if some gains are
        // already positive.
        if(CanActivateToolTip() == false)
        {
            return string.Empty;
        }

        var ToolTip = string.Empty;

        if (TotalEnergyGainedFromMatch > 0)
        {
            // {0,2} right-aligns the number to width two, so 5 renders as " 5" and 12 as "12".
            // Wider values are not cut.
            ToolTip += string.Format("[sprite +]{0,2}[sprite zap]\n", TotalEnergyGainedFromMatch);
        }

        // A total of zero or less adds no line. If every total is zero, the result is empty even
        // when the tooltip can activate.
        if (TotalAmmoGainedFromMatch > 0)
        {
            ToolTip += string.Format("[sprite +]{0,2}[sprite ammo]\n", TotalAmmoGainedFromMatch);
        }

        if (TotalCoolantGainedFromMatch > 0)
        {
            ToolTip += string.Format("[sprite +]{0,2}[sprite thermo]\n", TotalCoolantGainedFromMatch);
        }

        if (TotalRepairGainedFromMatch > 0)
        {
            ToolTip += string.Format("[sprite +]{0,2}[sprite wrench]\n", TotalRepairGainedFromMatch);
        }

        if (TotalOverdriveGainedFromMatch > 0)
        {
            ToolTip += string.Format("[sprite +]{0,2}[sprite Overdrive]\n", TotalOverdriveGainedFromMatch);
        }

        if (TotalScrapGainedFromMatch > 0)
        {
            ToolTip += string.Format("[sprite +]{0,2}[sprite Scrap]\n", TotalScrapGainedFromMatch);
        }

        if (TotalMissionResourcesFromMatch > 0)
        {
            ToolTip += string.Format("[sprite +]{0,2}[sprite MissionNode]\n", TotalMissionResourcesFromMatch);
        }

        if (TotalXPGainedFromMatch > 0)
        {
            ToolTip += string.Format("[sprite +]{0,2}[sprite XP_logo]\n", TotalXPGainedFromMatch);
        }

        return ToolTip;
    }

    public override bool CanActivateToolTip()
    {
        // For example, with a minimum of 3, a chain of two nodes of any types returns false, and a
        // third node makes it true.
        return TotalNodesInMatch >= CampaignData.CurrentCampaign.CampaignGameSettings.MinNumNodesForMatch;
    }

    protected override void OnStartImpl()
    {
        // Each subscription here is paired with a RemoveListener in OnDestroyImpl that uses the
        // same method group, so the handlers stop firing once this object is destroyed.
        EventManager.Instance.AddListener<OnMatchGridNodeAddedToMatchChainEvent>(OnMatchChainNodeAddedEventTriggered);
        EventManager.Instance.AddListener<OnMatchGridNodeRemovedFromMatchChainEvent>(OnMatchChainNodeRemovedEventTriggered);
        EventManager.Instance.AddListener<OnMatchGridNodeMatchBeginEvent>(OnMatchGridNodeMatchBeginTriggered);
    }
    protected override void OnDestroyImpl()
    {
        EventManager.Instance.RemoveListener<OnMatchGridNodeAddedToMatchChainEvent>(OnMatchChainNodeAddedEventTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNodeRemovedFromMatchChainEvent>(OnMatchChainNodeRemovedEventTriggered);
        EventManager.Instance.RemoveListener<OnMatchGridNodeMatchBeginEvent>(OnMatchGridNodeMatchBeginTriggered);
    }

    /// <summary>
    /// Zeroes all sixteen tallies. TotalNodesInMatch follows automatically because it is derived
    /// from the eight counts.
    /// </summary>
    private void ResetNodeCount()
    {
        TotalEnergyNodesInMatch = 0;
        TotalAmmoNodesInMatch = 0;
        TotalCoolantNodesInMatch = 0;
        TotalRepairNodesInMatch = 0;
        TotalOverdriveNodesInMatch = 0;
        TotalScrapNodesInMatch = 0;
        TotalLinkNodesInMatch = 0;
        TotalMissionResourceNodesInMatch = 0;

        TotalEnergyGainedFromMatch = 0;
        TotalAmmoGainedFromMatch = 0;
        TotalCoolantGainedFromMatch = 0;
        TotalRepairGainedFromMatch = 0;
        TotalOverdriveGainedFromMatch = 0;
        TotalMissionResourcesFromMatch = 0;
        TotalScrapGainedFromMatch = 0;
        TotalXPGainedFromMatch = 0;
    }

    #region Events

    private void OnMatchChainNodeAddedEventTriggered(OnMatchGridNodeAddedToMatchChainEvent e)
    {
        // Each resource case takes a per-node base amount from the campaign settings. It then lets
        // the ability controller adjust that amount through ref for the chain owner, before adding
        // it to the total.
        switch (e.AddedNodeType)
        {
            case MatchGrid.NodeType.Energy:
                TotalEnergyNodesInMatch++;
                var EnergyGained = (int) CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfEnergyPerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Energy, ref EnergyGained, true);
                TotalEnergyGainedFromMatch += EnergyGained;
                break;
            case MatchGrid.NodeType.Coolant:
                TotalCoolantNodesInMatch++;
                var CoolantGained = (int) CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfCoolantPerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Coolant, ref CoolantGained, true);
                TotalCoolantGainedFromMatch += CoolantGained;
                break;
            case MatchGrid.NodeType.Ammo:
                TotalAmmoNodesInMatch++;
                var AmmoGained = (int) CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfAmmoPerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Ammo, ref AmmoGained, true);
                TotalAmmoGainedFromMatch += AmmoGained;
                break;
            case MatchGrid.NodeType.Repair:
                TotalRepairNodesInMatch++;
                // Repair and overdrive amounts are used without the int cast that the energy,
                // coolant and ammo amounts get.
                var RepairGained = CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfRepairPerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Repair, ref RepairGained, true);
                TotalRepairGainedFromMatch += RepairGained;
                break;
            case MatchGrid.NodeType.Overdrive:
                TotalOverdriveNodesInMatch++;
                var OverdriveGained = CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfOverdrivePerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Overdrive, ref OverdriveGained, true);
                TotalOverdriveGainedFromMatch += OverdriveGained;
                break;
            case MatchGrid.NodeType.Scrap:
                TotalScrapNodesInMatch++;
                // The scrap amount is looked up with the count after the increment, so the nth
                // scrap node contributes the value for length n. For example, the third scrap node
                // adds GetScrapForNodeMatchLength(3).
                var ScrapGained = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapForNodeMatchLength(TotalScrapNodesInMatch);
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Scrap, ref ScrapGained, true);
                TotalScrapGainedFromMatch += ScrapGained;
                break;
            // Link nodes only lengthen the chain. They add no resource but still trigger the XP
            // step below.
            case MatchGrid.NodeType.Link:
                TotalLinkNodesInMatch++;
                break;
            case MatchGrid.NodeType.MissionResource:
                TotalMissionResourceNodesInMatch++;
                // Mission resources skip the ability modifiers and add the flat per-node setting.
                TotalMissionResourcesFromMatch += CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfMissionResourcePerNodeConsumed;
                break;
        }

        // XP uses the total length after this node was counted, so adding the k-th node adds the
        // XP for length k. A chain of three gains XP(1)+XP(2)+XP(3) before modifiers. A node type
        // that no case handles leaves the length unchanged but still adds XP for the current
        // length.
        var XPGained = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetXPForNodeMatchLength(TotalNodesInMatch);
        AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.XP, ref XPGained, true);
        TotalXPGainedFromMatch += XPGained;
    }

    private void OnMatchChainNodeRemovedEventTriggered(OnMatchGridNodeRemovedFromMatchChainEvent e)
    {
        // Runs before any count is decremented, so the length still includes the removed node.
        // This subtracts the XP that was added when the chain reached this length, reversing the
        // add handler's last XP step.
        var XPGained = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetXPForNodeMatchLength(TotalNodesInMatch);
        AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.XP, ref XPGained, true);
        TotalXPGainedFromMatch -= XPGained;

        // Each case recomputes the amount the same way the add handler did, then subtracts it. The
        // result matches the original gain only if the settings and ability modifiers still give
        // the same value.
        switch (e.RemovedNodeType)
        {
            case MatchGrid.NodeType.Energy:
                var EnergyGained = (int)CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfEnergyPerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Energy, ref EnergyGained, true);
                TotalEnergyGainedFromMatch -= EnergyGained;

                // The count is lowered only after the amount is computed. For energy this makes no
                // difference, but the scrap case depends on the same ordering.
                TotalEnergyNodesInMatch--;
                break;
            case MatchGrid.NodeType.Coolant:
                var CoolantGained = (int)CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfCoolantPerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Coolant, ref CoolantGained, true);
                TotalCoolantGainedFromMatch -= CoolantGained;

                TotalCoolantNodesInMatch--;
                break;
            case MatchGrid.NodeType.Ammo:
                var AmmoGained = (int)CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfAmmoPerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Ammo, ref AmmoGained, true);
                TotalAmmoGainedFromMatch -= AmmoGained;

                TotalAmmoNodesInMatch--;
                break;
            case MatchGrid.NodeType.Repair:
                var RepairGained = CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfRepairPerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Repair, ref RepairGained, true);
                TotalRepairGainedFromMatch -= RepairGained;

                TotalRepairNodesInMatch--;
                break;
            case MatchGrid.NodeType.Overdrive:
                var OverdriveGained = CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfOverdrivePerNodeConsumed;
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Overdrive, ref OverdriveGained, true);
                TotalOverdriveGainedFromMatch -= OverdriveGained;

                TotalOverdriveNodesInMatch--;
                break;
            case MatchGrid.NodeType.Scrap:
                // Uses the scrap count before the decrement, so removing with n scrap nodes
                // subtracts the length-n amount, the same one added when the nth scrap node
                // joined.
                var ScrapGained = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapForNodeMatchLength(TotalScrapNodesInMatch);
                AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Scrap, ref ScrapGained, true);
                TotalScrapGainedFromMatch -= ScrapGained;

                TotalScrapNodesInMatch--;
                break;
            case MatchGrid.NodeType.Link:
                TotalLinkNodesInMatch--;
                break;
            case MatchGrid.NodeType.MissionResource:
                TotalMissionResourceNodesInMatch--;
                // Subtracts the flat setting without modifiers, mirroring the add case.
                TotalMissionResourcesFromMatch -= CampaignData.CurrentCampaign.CampaignGameSettings.AmountOfMissionResourcePerNodeConsumed;
                break;
        }
    }

    /// <summary>
    /// Clears all tallies when a match begins, so a chain built afterwards starts counting from
    /// zero.
    /// </summary>
    private void OnMatchGridNodeMatchBeginTriggered(OnMatchGridNodeMatchBeginEvent e)
    {
        ResetNodeCount();
    }
    #endregion
}
