/*
 * Generic object pool for Unity objects. InitPool clones a base object into a free stack,
 * AllocateNewInstanceFromPool moves instances to an active list, and ReleaseInstanceToPool moves
 * them back. Subclasses react through the virtual hooks. New instances pass through
 * ReleaseInstanceToPool at creation, so the return hook also runs once for every fresh instance.
 * InitPool must be called before anything else, and again after DestroyPool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityObjectPool<T> where T : UnityEngine.Object
{
    protected T BaseObject { get; private set; }
    protected int ResizeAmount { get; private set; }

    protected Stack<T> InstanceFreePool { get; private set; }
    protected List<T> InstanceActivePool { get; private set; }

    protected string PoolName { get; private set; }

    #region virtuals
    protected virtual void OnNewInstanceCreated(T instance)
    {

    }

    protected virtual void OnNewInstanceAllocatedFromPool(T instance)
    {

    }

    protected virtual void OnNewInstanceReturnedToPool(T instance)
    {

    }

    protected virtual void OnPoolInit(int initialCount)
    {

    }

    protected virtual void OnPoolDestroyed()
    {

    }

    public virtual void Update()
    {

    }
    #endregion

    public void InitPool(T baseObject, string poolName, int initialCount, int resizeAmount)
    {
        if (baseObject == null)
        {
            throw new ArgumentNullException("baseObject");
        }
        BaseObject = baseObject;
        ResizeAmount = resizeAmount;
        PoolName = poolName;
        InstanceFreePool = new Stack<T>(initialCount);
        InstanceActivePool = new List<T>(initialCount);
        // This hook runs before any instance is created, so subclass state used by
        // OnNewInstanceCreated is ready.
        OnPoolInit(initialCount);
        for (int i = 0; i < initialCount; i++)
        {
            CreateNewInstance();
        }
       
    }

    public void DestroyPool()
    {
        // This hook runs while both collections still hold their instances.
        OnPoolDestroyed();
        BaseObject = null;
        ResizeAmount = 0;
        PoolName = string.Empty;

        while (InstanceFreePool.Count > 0)
        {
            T instance = InstanceFreePool.Pop();
            if (instance != null)
            {
                UnityEngine.Object.Destroy(instance);
            }
        }

        while (InstanceActivePool.Count > 0)
        {
            T instance = InstanceActivePool[InstanceActivePool.Count - 1];
            if (instance != null)
            {
                UnityEngine.Object.Destroy(instance);
            }
            InstanceActivePool.RemoveAt(InstanceActivePool.Count - 1);
        }
        InstanceFreePool = null;
        InstanceActivePool = null;
    }

    public T AllocateNewInstanceFromPool()
    {
        T instance = null;
        // The pool grows only when the free stack is empty. With ResizeAmount 5, an empty pool
        // makes 5 clones, hands out one and keeps 4 free; a ResizeAmount of 0 or less throws
        // instead.
        if (InstanceFreePool.Count > 0)
        {
            instance = InstanceFreePool.Pop();
        }
        else if(ResizeAmount > 0)
        {
            Debug.LogWarning("'" + PoolName + "' object pool ran out of instances!, Adding '" + ResizeAmount + "' more to pool");
            for (int i = 0; i < ResizeAmount; i++)
            {
                CreateNewInstance();
            }
            instance = InstanceFreePool.Pop();
        }
        else
        {
            throw new InvalidOperationException("'" + PoolName + "' is Trying to allocate a new instance when pool is empty and Resizing disabled!");
        }

        // A null entry, such as a destroyed Unity object, is returned untracked and without the
        // allocation hook.
        if (instance != null)
        {
            InstanceActivePool.Add(instance);
            OnNewInstanceAllocatedFromPool(instance);
        }

        return instance;
    }

    public void ReleaseInstanceToPool(T instance)
    {
        // Callers must release each instance once; nothing checks whether it is already free, and
        // List.Remove is a linear search.
        InstanceActivePool.Remove(instance);
        InstanceFreePool.Push(instance);

        OnNewInstanceReturnedToPool(instance);
    }

    private void CreateNewInstance()
    {
        T instance = UnityEngine.Object.Instantiate(BaseObject) as T;
        OnNewInstanceCreated(instance);
        ReleaseInstanceToPool(instance);
    }
}
