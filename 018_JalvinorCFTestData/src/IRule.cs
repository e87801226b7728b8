using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
 /// <summary>
 /// Describes a fiber test rule: the standard and fiber it applies to, and its length, connection,
 /// splice and loss limits with their power unit. CheckStatus judges a Fiber against those limits
 /// and returns a ThresholdStates result.
 /// </summary>
 public interface IRule
 {
  string Name { get; set; }
  string Description { get; set; }
  FiberTypes FiberType { get; set; }
  ATStandardsTypes StandardsType { get; set; }
  ATRulesTypes RuleType { get; set; }
  FiberTypeActual SpecificFiberType { get; set; }
  RuleLossTypes RuleLossType { get; set; }
  LengthThresholdTypes LengthThresholdType { get; set; }
  UseTypes UseType { get; set; }
  string Rev { get; set; }
  int MaxConnections { get; set; }
  int MaxSplices { get; set; }
  Distance LengthThreshold { get; set; }
  /// <summary>
  /// A SortedList keeps the loss entries ordered by integer key, so enumeration runs in ascending
  /// key order.
  /// </summary>
  SortedList<int, LossData> LossThresholds { get; set; }
  float LossPerConnectionThreshold { get; set; }
  float LossPerSpliceThreshold { get; set; }
  PowerUnits PowerUnit { get; set; }
  ThresholdStates CheckStatus( Fiber fiber );
  bool IsFiberLoss { get; }
  bool IsTotalLoss { get; }
  bool IsEditable { get; set; }
  Version Version { get; set; }
 }
}
