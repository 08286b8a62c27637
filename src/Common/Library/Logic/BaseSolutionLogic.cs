/*
 * Base for logic classes that fill an entity from web service data and then merge it into an
 * existing record. On construction it loads the solution's settings into a dictionary.
 * GetFieldName turns a setting name into a CRM attribute name through that dictionary, and the
 * SetFieldOnCrmEntity overloads use it to write typed values into newCrmEntity, skipping any
 * setting that has no mapping. CompareAndchangeNewAndOriginalEntity then copies changed values
 * onto the original entity and strips unchanged ones from newCrmEntity, so newCrmEntity must be
 * assigned before any setter runs.
 */
using Microsoft.Xrm.Sdk;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Common.Library.Logic
{
    public abstract class BaseSolutionLogic : BaseLogic
    {
        /// <summary>
        /// Static, so one culture instance is shared by every subclass.
        /// </summary>
        protected static CultureInfo RegionalSetting = new CultureInfo("nl-NL");
        /// <summary>
        /// Collects values from the setters; after the compare step it holds only the attributes
        /// that differ from the original record.
        /// </summary>
        protected Entity newCrmEntity;
        /// <summary>
        /// Prefix for setting keys in GetFieldName; left empty, every key becomes "_" plus the
        /// setting name.
        /// </summary>
        protected string LogicalName = String.Empty;

        protected string Solution;
        protected Dictionary<string, string> Settings { get; set; }

        private BaseSolutionLogic(ITracingService tracingService, IOrganizationService service) : base(tracingService, service) { }

        /// <summary>
        /// Loads settings with an empty name filter, which fetches every setting of the given
        /// solution.
        /// </summary>
        public BaseSolutionLogic(ITracingService tracingService, IOrganizationService service, string solution) : this(tracingService, service)
        {
            this.Solution = solution;
            IntializeSettings(this.Solution, String.Empty);
        }

        /// <summary>
        /// Virtual and called from the constructor, so an override runs before the derived class's
        /// constructor body.
        /// </summary>
        protected virtual void IntializeSettings(string solution, string nameFilter)
        {
            // Retrieve all settings for the current solution
            Settings = new WsnlSettingsLogic(this.TracingService, this.Service).GetSettings(solution, nameFilter);
        }

        protected virtual void CompareAndchangeNewAndOriginalEntity(Entity originalEntity)
        {
            // Removals are gathered and applied after the loop because the attribute collection is
            // still being enumerated.
            var keysToRemove = new List<string>();

            foreach (var key in newCrmEntity.Attributes.Keys)
            {
                var value = newCrmEntity[key];

                // A null that was already null or absent on the original is no change: the
                // original gets an explicit null and the key is dropped from the new entity.
                if (value == null)
                {
                    if (!originalEntity.Contains(key) || originalEntity[key] == null)
                    {
                        originalEntity[key] = null;
                        keysToRemove.Add(key);
                        continue;
                    }
                }
                // Reached with a null only when the original held a value, so clearing it is a
                // real change and the key stays.
                if (value==null)
                {
                    originalEntity[key] = null;
                    continue;
                }
                else if (!originalEntity.Contains(key))
                {
                    originalEntity.Attributes.Add(key, value);
                    continue;
                }
                else if (key == "websiteurl" && string.Format("http://{0}", value) == originalEntity.GetAttributeValue<string>(key))
                {
                    keysToRemove.Add(key);
                    continue;
                }
                else if (value.Equals(originalEntity[key]))//KVK doesnt always return the same value for an attribute
                {
                    keysToRemove.Add(key);
                    continue;
                }
                else
                {
                    // Differing value: the original takes the new one and the key stays in
                    // newCrmEntity.
                    originalEntity[key] = value;
                }
            }

            keysToRemove.ForEach(p => newCrmEntity.Attributes.Remove(p));
        }

        protected virtual void SetFieldOnCrmEntity(string wsnlSettingName, string value)
        {
            var crmField = GetFieldName(wsnlSettingName);
            if (string.IsNullOrEmpty(crmField))
                return;

            // Empty strings become null, which the compare step treats as a clear or, when the
            // original is also empty, as no change.
            newCrmEntity[crmField] = (string.IsNullOrEmpty(value)) ? null : value;
        }

        protected virtual void SetFieldOnCrmEntity(string wsnlSettingName, OptionSetValue optionSetValue)
        {
            var crmField = GetFieldName(wsnlSettingName);
            if (string.IsNullOrEmpty(crmField))
                return;

            newCrmEntity[crmField] = optionSetValue;
        }

        protected virtual void SetFieldOnCrmEntity(string wsnlSettingName, Money moneyValue)
        {
            var crmField = GetFieldName(wsnlSettingName);
            if (string.IsNullOrEmpty(crmField))
                return;

            newCrmEntity[crmField] = moneyValue;
        }

        protected virtual void SetFieldOnCrmEntity(string wsnlSettingName, int? iValue)
        {
            var crmField = GetFieldName(wsnlSettingName);
            if (string.IsNullOrEmpty(crmField))
                return;

            // A null int clears the field rather than leaving it unset.
            if (iValue.HasValue)
            {
                newCrmEntity[crmField] = iValue.Value;
            }
            else
            {
                newCrmEntity[crmField] = null;
            }
        }

        protected virtual void SetFieldOnCrmEntity(string wsnlSettingName, DateTime? dValue)
        {
            var crmField = GetFieldName(wsnlSettingName);
            if (string.IsNullOrEmpty(crmField))
                return;

            if (dValue.HasValue)
            {
                newCrmEntity[crmField] = dValue.Value;
            }
            else
            {
                newCrmEntity[crmField] = null;
            }
        }

        protected virtual void SetFieldOnCrmEntity(string wsnlSettingName, EntityReference eRef)
        {
            var crmField = GetFieldName(wsnlSettingName);
            if (string.IsNullOrEmpty(crmField))
                return;

            newCrmEntity[crmField] = eRef;
        }

        protected virtual void SetFieldOnCrmEntity(string wsnlSettingName, Webservices.DutchBusinessDateV3 date)
        {
            // Conversion runs before the mapping check, so the date is parsed even for an unmapped
            // setting, and an invalid date throws there.
            var convertedDate = ParseDateTime(date);

            var crmField = GetFieldName(wsnlSettingName);
            if (string.IsNullOrEmpty(crmField))
                return;

            newCrmEntity[crmField] = convertedDate;
        }

        protected virtual void SetFieldOnCrmEntity(string wsnlSettingName, bool? bValue)
        {
            var crmField = GetFieldName(wsnlSettingName);
            if (string.IsNullOrEmpty(crmField))
                return;

            if (bValue.HasValue)
            {
                newCrmEntity[crmField] = bValue.Value;
            }
            else
            {
                newCrmEntity[crmField] = null;
            }
        }

        protected virtual string GetFieldName(string setting)
        {
            // Example: LogicalName "account" and setting "name" look up "account_name"; a missing
            // or empty entry returns an empty string, which makes the setters skip the field.
            var wsnlSetting = this.LogicalName + "_" + setting;
            if (!this.Settings.ContainsKey(wsnlSetting) || string.IsNullOrEmpty(this.Settings[wsnlSetting]))
                return string.Empty;

            // Lowercased because CRM attribute logical names are lowercase.
            return this.Settings[wsnlSetting].ToLowerInvariant();
        }

        protected virtual DateTime? ParseDateTime(Webservices.DutchBusinessDateV3 dateTobeTransformed)
        {
            if (dateTobeTransformed == null)
            {
                return null;
            }

            // Unspecified parts default to 1, so a missing year falls into the null case below.
            int day = dateTobeTransformed.daySpecified ? dateTobeTransformed.day : 1;
            int month = dateTobeTransformed.monthSpecified ? dateTobeTransformed.month : 1;
            int year = dateTobeTransformed.yearSpecified ? dateTobeTransformed.year : 1;

            // A year of 0 or 1 counts as no date and returns null.
            if (year == 1 || year == 0)
            {
                return null;
            }
            else if (year < 1753)
            {
                return new DateTime(1753, 1, 1); //CRM/SQL accepts dates from 1st January 1753
            }
            else
            {
                // A zero month or day becomes 1; year 1990, month 5 and an unspecified day give 1
                // May 1990. Other out-of-range parts make the DateTime constructor throw.
                return new DateTime(year, (month == 0) ? 1 : month, (day == 0) ? 1 : day);
            }

        }
    }
}
