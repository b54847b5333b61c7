/*
 * Computes term n of a configurable series: constant, arithmetic, geometric,
 * arithmetico-geometric, or sampled from an animation curve. The term can be combined with a
 * caller's base value by addition or multiplication, and is then rounded. Sums of terms 1 through
 * n call the term calculation once per term and are cached by term index and base value. Every
 * setter that changes a setting clears that cache, since each cached sum depends on all the
 * settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GrowthVariable {

  public enum GrowFunction {
    NoGrowth,
    Arithmetric,
    Geometric,
    ArithmeticoGeometric,
    CustomAnimCurve
  }

  public enum BaseValueOperation {
    AddToBaseValue,
    MultiplyWithBaseValue,
  }

  [SerializeField]
  private bool roundValue = false;

  [SerializeField]
  private GrowFunction growthFunction = GrowFunction.Geometric;
  public GrowFunction GrowthFunction {
    get {
      return this.growthFunction;
    }
    set {
      if (this.growthFunction != value) {
        this.growthFunction = value;
        this.InvalidateSumCache();
      }
    }
  }

  [SerializeField]
  private BaseValueOperation baseValOperation = BaseValueOperation.MultiplyWithBaseValue;
  public BaseValueOperation BaseValOperation {
    get {
      return this.baseValOperation;
    }
    set {
      if (this.baseValOperation != value) {
        this.baseValOperation = value;
        this.InvalidateSumCache();
      }
    }
  }

  public bool RoundValue {
    get {
      return this.roundValue;
    }
    set {
      if (this.roundValue != value) {
        this.roundValue = value;
        this.InvalidateSumCache();
      }
    }
  }

  /// <summary>
  /// Rounding is skipped when this is zero or negative, even with RoundValue on.
  /// </summary>
  [SerializeField]
  private float roundToNearestN = 1; // Only works if RoundValue is true.

  public float RoundToNearestN {
    get {
      return this.roundToNearestN;
    }
    set {
      if (this.roundToNearestN != value) {
        this.roundToNearestN = value;
        this.InvalidateSumCache();
      }
    }
  }

  [SerializeField]
  private float firstValue = 10;
  public float FirstValue {
    get {
      return this.firstValue;
    }
    set {
      if (this.firstValue != value) {
        this.firstValue = value;
        this.InvalidateSumCache();
      }
    }
  }
  [SerializeField]
  private float commonDiffrence = 5; // For Arithmetric and ArithmeticoGeometric - e.g 5,10,15, ...
  public float CommonDiffrence {
    get {
      return this.commonDiffrence;
    }
    set {
      if (this.commonDiffrence != value) {
        this.commonDiffrence = value;
        this.InvalidateSumCache();
      }
    }
  }

  [SerializeField]
  private float commonRatio = 2; // For Geometric and ArithmeticoGeometric - e.g 10,20,40, ...
  public float CommonRatio {
    get {
      return this.commonRatio;
    }
    set {
      if (this.commonRatio != value) {
        this.commonRatio = value;
        this.InvalidateSumCache();
      }
    }
  }

  [SerializeField]
  private AnimationCurve customCurve = new AnimationCurve();
  public AnimationCurve CustomCurve {
    get {
      return this.customCurve;
    }
    set {
      // Only a curve that GameUtils reports as unequal replaces the stored one and clears the
      // cache.
      if (!GameUtils.AreAnimationCurvesEqual(this.customCurve, value)) {
        this.customCurve = value;
        this.InvalidateSumCache();
      }
    }
  }

  /// <summary>
  /// Not serialized; it holds sums keyed by term index and base value and is emptied by
  /// InvalidateSumCache.
  /// </summary>
  [NonSerialized]
  Dictionary<SumCacheKey, float> sumCache = new Dictionary<SumCacheKey, float>();

  /// <summary>
  /// As a struct it compares by both fields, so the same term index with a different base value is
  /// cached separately.
  /// </summary>
  private struct SumCacheKey {
    public int TermID;
    public float SumTermMultiplyer;

    public SumCacheKey(int termID, float sumTermMultiplyer) {
      this.TermID = termID;
      this.SumTermMultiplyer = sumTermMultiplyer;
    }
  }

  public float GetValueForTerm(int termIndex) {
    return this.GetValueForTermInternal(termIndex, false, 0f);
  }

  public float GetValueForTerm(int termIndex, float baseValue) {
    return this.GetValueForTermInternal(termIndex, true, baseValue);
  }

  /// <summary>
  /// Terms are numbered from 1. With first value 10, difference 5 and ratio 2, term 3 gives 10 +
  /// 2*5 = 20 (arithmetic), 10 * 2^2 = 40 (geometric) and (10 + 10) * 4 = 80
  /// (arithmetico-geometric).
  /// </summary>
  float GetValueForTermInternal(int termIndex, bool combineWithBaseValue, float baseValue) {
    if (termIndex <= 0) {
      throw new ArgumentException("Term index must be greater then 0!", "termIndex");
    }

    float termValue = 0;

    switch (this.GrowthFunction) {
      case GrowFunction.NoGrowth:
        termValue = this.FirstValue;
      break;

      case GrowFunction.Arithmetric:
        termValue = this.FirstValue + ((termIndex - 1) * this.CommonDiffrence);
      break;

      case GrowFunction.Geometric:
        termValue = this.FirstValue * Mathf.Pow(this.CommonRatio, (float)(termIndex - 1));
      break;

      case GrowFunction.ArithmeticoGeometric:
        termValue = (this.FirstValue + ((termIndex - 1) * this.CommonDiffrence)) * Mathf.Pow(this.CommonRatio, (float)(termIndex - 1));
      break;

      // The curve is sampled at the term index itself, so its time axis is the term number.
      case GrowFunction.CustomAnimCurve:
        termValue = this.CustomCurve.Evaluate(termIndex);
      break;
    }

    // Combining happens before rounding, so the rounded result is of the combined value; for
    // example, term 20 multiplied by base 1.5 gives 30 before rounding.
    if (combineWithBaseValue) {
      switch (this.BaseValOperation) {
        case BaseValueOperation.AddToBaseValue:
          termValue += baseValue;
        break;

        case BaseValueOperation.MultiplyWithBaseValue:
          termValue *= baseValue;
        break;
      }
    }

    if (this.RoundValue && this.RoundToNearestN > 0) {
      termValue = GameUtils.RoundToNearestN(termValue, this.RoundToNearestN);
    }

    return termValue;
  }

  public float GetSumOfValuesFromOneToTerm(int termIndex) {
    return this.GetSumOfValuesFromOneToTermInternal(termIndex, false, 0f);
  }

  public float GetSumOfValuesFromOneToTerm(int termIndex, float baseValue) {
    return this.GetSumOfValuesFromOneToTermInternal(termIndex, true, baseValue);
  }

  /// <summary>
  /// On a cache miss it adds terms 1 through n one by one, so cost grows linearly with n. Each term
  /// is rounded before it is added; for example, arithmetic 10, 5 up to term 3 sums 10 + 15 + 20 =
  /// 45.
  /// </summary>
  float GetSumOfValuesFromOneToTermInternal(int termIndex, bool combineWithBaseValue, float baseValue) {
    if (termIndex <= 0) { // Check it! If it is less then or equal to zero it throws an exception.
      throw new ArgumentException("Term index must be greater then 0!", "termIndex");
    }

    // Check if sum has been cached.
    var cacheKey = new SumCacheKey(termIndex, baseValue);
    if (this.sumCache.ContainsKey(cacheKey)) {
      return this.sumCache[cacheKey];
    }

    // Add values for each term and return the sum.
    float sum = 0;
    for (var i = 1; i <= termIndex; i++) {
      sum += this.GetValueForTermInternal(i, combineWithBaseValue, baseValue);
    }

    // Add is reached only after the ContainsKey miss above, so the key is not yet present.
    this.sumCache.Add(cacheKey, sum);
    return sum;
  }

  void InvalidateSumCache() {
    this.sumCache.Clear();
  }
}
