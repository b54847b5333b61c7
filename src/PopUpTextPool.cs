using UnityEngine;

/// <summary>
/// Pool of pop-up text objects; each one returns itself to the pool when its dfTweenGroup finishes.
/// </summary>
public class PopUpTextPool : GameObjectPool
{
    protected override void OnPoolInit(int initialCount)
    {
        base.OnPoolInit(initialCount);
    }

    protected override void OnPoolDestroyed()
    {
        base.OnPoolDestroyed();
    }

    protected override void OnNewInstanceCreated(GameObject instance)
    {
        base.OnNewInstanceCreated(instance);

        // Setup callback on popup text when it finishes it's pop up animation
        dfTweenGroup popUpTextTweenGroup = instance.GetComponent<dfTweenGroup>();
        // Subscribed once per created instance, not per allocation, so reused instances gain no
        // extra handlers. The prefab must carry a dfTweenGroup.
        popUpTextTweenGroup.TweenCompleted += OnPopUpTweenFinished;
    }

    protected override void OnNewInstanceAllocatedFromPool(GameObject instance)
    {
        base.OnNewInstanceAllocatedFromPool(instance);
    }

    protected override void OnNewInstanceReturnedToPool(GameObject instance)
    {
        base.OnNewInstanceReturnedToPool(instance);
    }

    public override void Update()
    {
        base.Update();
    }

    public void OnPopUpTweenFinished(dfTweenPlayableBase sender)
    {
        dfControl popUpControl = sender.gameObject.GetComponent<dfControl>();

        // need to remove from the parent because that will destroy them when parent is destroyed
        if (popUpControl.Parent != null)
        {
            popUpControl.Parent.RemoveControl(popUpControl);
        }

        ReleaseInstanceToPool(sender.gameObject);
    }
}
