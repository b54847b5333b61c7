/*
 * Dialog whose setup, per-frame update, show and hide hooks are all empty, adding no behaviour to
 * DialogUIBase.
 */
using UnityEngine;

public class DialogUI_StatsDialog : DialogUIBase
{
    protected override void InitDialogSpecific()
    {
    }

    protected override void UpdateDialog()
    {
    }

    protected override void OnBeforeShowDialog()
    {
    }
    protected override void OnBeforeHideDialog(bool saveChanges)
    {
    }
}
