/*
 * Attribute carrying a rig type name string, set once in its constructor.
 */
using System;

public class MechAnimatorInfoAttribute : Attribute
{
    public MechAnimatorInfoAttribute(string rigTypeName)
    {
        RigTypeName = rigTypeName;
    }

    public string RigTypeName
    {
        get;
        private set;
    }
}
