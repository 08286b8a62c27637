/*
 * Loads name/value pairs from wsnl_settings records into a dictionary, optionally narrowed to one
 * solution and by a name filter in which * acts as a wildcard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk;

namespace Common.Library.Logic
{
    public class WsnlSettingsLogic : BaseLogic
    {
        public WsnlSettingsLogic(ITracingService tracingService, IOrganizationService service) : base(tracingService, service) { }

        public Dictionary<string, string> GetSettings(string solution, string namefilter)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();

            var qe = new QueryExpression("wsnl_settings");
            qe.ColumnSet = new ColumnSet("wsnl_name", "wsnl_value");
            // An empty solution adds no solution condition, so settings of all solutions are
            // returned.
            if (!string.IsNullOrEmpty(solution))
            {
                qe.Criteria.AddCondition("wsnl_solution", ConditionOperator.Equal, solution);
            }

            if (!string.IsNullOrEmpty(namefilter))
            {
                // Checks run in this order, so a trailing * wins: "*abc*" becomes BeginsWith
                // "*abc"; "abc*" becomes BeginsWith "abc", "*abc" EndsWith "abc", and "a*c" Like
                // "a%c".
                if (namefilter.EndsWith("*"))
                {
                    qe.Criteria.AddCondition("wsnl_name", ConditionOperator.BeginsWith, namefilter.Substring(0, namefilter.Length - 1));
                }
                else if (namefilter.StartsWith("*"))
                {
                    qe.Criteria.AddCondition("wsnl_name", ConditionOperator.EndsWith, namefilter.Substring(1));
                }
                else if (namefilter.Contains("*"))
                {
                    qe.Criteria.AddCondition("wsnl_name", ConditionOperator.Like, namefilter.Replace("*", "%"));
                }
                else
                {
                    qe.Criteria.AddCondition("wsnl_name", ConditionOperator.Equal, namefilter);
                }
            }

            var settingCollection = Service.RetrieveMultiple(qe);

            foreach (var setting in settingCollection.Entities)
            {
                var name = setting.GetAttributeValue<string>("wsnl_name");
                var value = setting.GetAttributeValue<string>("wsnl_value");
                // Blank names are skipped and the first record for a duplicate name wins; values
                // may be null.
                if (!string.IsNullOrEmpty(name) && !settings.ContainsKey(name))
                {
                    settings.Add(name, value);
                }
            }

            return settings;
        }
    }
}
