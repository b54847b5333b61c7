using UnityEngine;
using System;

public static class IroncastMathUtils
{
    // Stored by value in the mission assets
    public enum ComparisonOperator
    {
        EqualTo,
        NotEqualTo,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo
    }

    // Stored by value in the mission assets
    public enum MathOperation
    {
        Set,
        Add,
        Subtract,
        Multiply,
        Divide
    }

    // Returns the result of "currentValue comparisonOperator valueToCompareAgainst"
    public static bool DoIntComparison(int currentValue, int valueToCompareAgainst, ComparisonOperator comparisonOperator)
    {
        switch (comparisonOperator)
        {
            case ComparisonOperator.EqualTo:                return currentValue == valueToCompareAgainst;
            case ComparisonOperator.NotEqualTo:             return currentValue != valueToCompareAgainst;
            case ComparisonOperator.LessThan:               return currentValue < valueToCompareAgainst;
            case ComparisonOperator.LessThanOrEqualTo:      return currentValue <= valueToCompareAgainst;
            case ComparisonOperator.GreaterThan:            return currentValue > valueToCompareAgainst;
            case ComparisonOperator.GreaterThanOrEqualTo:   return currentValue >= valueToCompareAgainst;
        }

        throw new ArgumentException("Unknown comparison operator");
    }

    // Returns the new value of currentValue once the operation with operationValue is applied to it
    public static int DoIntMathOperation(int currentValue, int operationValue, MathOperation mathOperation)
    {
        switch (mathOperation)
        {
            case MathOperation.Set:         return operationValue;
            case MathOperation.Add:         return currentValue + operationValue;
            case MathOperation.Subtract:    return currentValue - operationValue;
            case MathOperation.Multiply:    return currentValue * operationValue;
            case MathOperation.Divide:      return currentValue / operationValue;
        }

        throw new ArgumentException("Unknown math operation");
    }

    // Rotates the vector about the Z axis, counter clockwise for a positive angle
    public static void RotateZ(ref Vector3 vector, float angleInDegrees)
    {
        vector = Quaternion.Euler(0.0f, 0.0f, angleInDegrees) * vector;
    }

    // The point at t (0 to 1) on the Catmull-Rom spline segment that runs from p1 to p2, with p0 and p3 as the control points either side
    public static Vector2 PointOnCatmullRomCurve(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        return ((p1 * 2.0f) +
                (p2 - p0) * t +
                (p0 * 2.0f - p1 * 5.0f + p2 * 4.0f - p3) * t2 +
                (p1 * 3.0f - p0 - p2 * 3.0f + p3) * t3) * 0.5f;
    }
}
