/*
 * Models one cable under test: an ID that serves as its key, a list of fibers, a
 * certification-data flag and the rules that apply to it. Fiber-based queries read the list's
 * active fiber, or the first fiber when none is active, so the result tracks whichever fiber is
 * currently selected. IsEquivalentCableTypes builds on those queries to decide whether two cables
 * may be treated as the same type, and SetRules and CopyTo fill the rule and fiber collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalvinor.CF.TestData
{
  public class Cable : TestDataBase
  {
    private FiberList mFibers;
    private string msCableID;
    private bool mHasCertificationData = false;
    private RuleInfoList mRules;

    /// <summary>
    /// A cable built without an ID is named "A1".
    /// </summary>
    public Cable()
      : this("A1")
    {
    }

    /// <summary>
    /// Goes through the CableID setter, so it throws NotSupportedException if IsReadOnly is already
    /// true at this point.
    /// </summary>
    public Cable(string cableID)
    {
      CableID = cableID;
      mFibers = new FiberList();
      mRules = new RuleInfoList();
    }

    /// <summary>
    /// Writes msCableID directly, skipping the read-only check, and takes the source's Fibers and
    /// Rules objects as they are instead of copying entries the way CopyTo does.
    /// </summary>
    public Cable(string cableID, Cable cable)
    {
      msCableID = cableID;
      mFibers = cable.Fibers;
      mHasCertificationData = cable.HasCertificationData;
      mRules = cable.Rules;
    }

    public string CableID
    {
      get { return msCableID; }
      set 
      {
        if (IsReadOnly) 
          throw new System.NotSupportedException("CableID cannot be set while a member of a cable list");
        msCableID = value; 
      }
    }
    public FiberList Fibers
    {
      get { return mFibers; }
    }

    /// <summary>
    /// Returns None for a missing or empty fiber list, otherwise the FTA of the active fiber, or of
    /// fiber 0 when nothing is active.
    /// </summary>
    public FiberTypeActual GetActiveFTA()
    {
      if (mFibers == null || mFibers.Count <= 0)
        return FiberTypeActual.None;
      return (mFibers.ActiveItem != null) ? mFibers.ActiveItem.FiberTypeActualInfo.FTA : mFibers[0].FiberTypeActualInfo.FTA;
    }

    public FiberTypes GetActiveTestPort()
    {
      if (mFibers == null || mFibers.Count <= 0)
        return FiberTypes.None;
      return (mFibers.ActiveItem != null) ? mFibers.ActiveItem.FiberType : mFibers[0].FiberType;
    }

    public bool HasCertificationData
    {
      get { return mHasCertificationData; }
      set { mHasCertificationData = value; }
    }

    public bool HasFibers
    {
      get { return (mFibers != null && mFibers.Count > 0); }
    }
    public RuleInfoList Rules
    {
      get { return mRules; }
      set { mRules = value; }
    }

    /// <summary>
    /// Copies into dest's existing fiber and rule lists; dest's HasCertificationData is left as it
    /// is.
    /// </summary>
    public void CopyTo(Cable dest)
    {
      dest.msCableID = msCableID;
      mFibers.CopyTo(dest.mFibers);
      mRules.CopyTo(dest.mRules);
    }

    /// <summary>
    /// Uses fiber 0's type rather than the active fiber; returns null when there are no fibers.
    /// </summary>
    public RuleInfo GetCablingStandard()
    {
      if (mFibers.Count > 0)
        return mRules.GetCablingStandard(mFibers[0].FiberType);
      return null;
    }

    /// <summary>
    /// The fallback RuleInfo is built from the rule but is not added to mRules.
    /// </summary>
    public RuleInfo GetRuleInfoForRule(Rule rule)
    {
      if (mRules.ContainsKey(rule.Key))
        return mRules[rule.Key];
      else
        return new RuleInfo(rule);
    }

    /// <summary>
    /// Example: two certified multimode cables whose active fibers have different FTAs return
    /// false, while two single-mode cables return true whatever their FTAs are.
    /// </summary>
    public bool IsEquivalentCableTypes(Cable otherCable)
    {
      // If we don't have both (A and B) fibers populated OR
      // neither cable has certification data then any types are equivalent
      if (mFibers == null || otherCable == null || otherCable.mFibers == null ||
          otherCable.mFibers.Count <= 0 || mFibers.Count <= 0 || (!HasCertificationData && !otherCable.HasCertificationData))
        return true;

      // The test port type must be the same
      FiberTypes fibType = GetActiveTestPort();
      FiberTypes fibTypeOther = otherCable.GetActiveTestPort();
      if (fibType != fibTypeOther)
        return false;

      // MM only - cable type must be the same
      if (fibType == FiberTypes.Singlemode || GetActiveFTA() == otherCable.GetActiveFTA())
        return true;

      // Cable types do not match
      return false;
    }

    /// <summary>
    /// Replaces every existing entry, wrapping each Rule in a new RuleInfo.
    /// </summary>
    public void SetRules(RuleList rules)
    {
      mRules.Clear();
      for (int i = 0; i < rules.Count; i++)
      {
        mRules.Add(new RuleInfo(rules[i]));
      }
    }

    /// <summary>
    /// Lists the distinct fiber types in first-seen order; fibers MM, MM, SM give [MM, SM], and a
    /// cable without fibers gives an empty list.
    /// </summary>
    public List<FiberTypes> SupportedTestPorts()
    {
      List<FiberTypes> ret = new List<FiberTypes>();
      if (HasFibers)
      {
        for (int i = 0; i < mFibers.Count; i++)
        {
          if (!ret.Contains(mFibers[i].FiberType))
            ret.Add(mFibers[i].FiberType);
        }
      }

      return ret;
    }

    public override string Key
    {
      get
      {
        return MakeKey();
      }
    }

    protected override string MakeKey()
    {
      return CableID;
    }
  }
}
