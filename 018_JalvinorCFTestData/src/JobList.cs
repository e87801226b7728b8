/*
 * Base of the job lists a tester keeps: a derived list says which fibers a job file holds, and
 * ProcessRules arranges a job's tolerance elements after its rules were verified and pruned.
 */
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
    public abstract class JobList
    {
        protected JobList()
        {
        }

        /// <summary>
        /// The fiber numbers the job file holds, in test order.
        /// </summary>
        public abstract List<int> GetFibers(string filename);

        /// <summary>
        /// For every cable, each cabling rule whose length limit comes from the applications takes
        /// the shortest length of the cable's application rules, as the CSV export applies them.
        /// </summary>
        public static void ProcessRules(JobClass job)
        {
            if (job == null)
                return;
            foreach (Route route in job.Routes)
            {
                foreach (Cable cable in route.Cables)
                {
                    RuleList apps = new RuleList();
                    List<Rule> cablingRules = new List<Rule>();
                    foreach (RuleInfo info in cable.Rules)
                    {
                        if (!job.Rules.ContainsKey(info.Key))
                            continue;
                        Rule rule = job.Rules[info.Key];
                        if (rule.StandardsType == ATStandardsTypes.Application)
                            apps.Add(rule);
                        else if (rule.StandardsType == ATStandardsTypes.Cabling && rule.LengthThresholdType == LengthThresholdTypes.Application)
                            cablingRules.Add(rule);
                    }
                    if (apps.Count == 0)
                        continue;
                    foreach (Rule rule in cablingRules)
                        rule.LengthThreshold = RuleList.GetMinimumApplicationLength(apps);
                }
            }
        }
    }
}
