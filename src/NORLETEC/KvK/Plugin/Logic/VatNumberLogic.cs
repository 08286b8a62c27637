/*
 * Writes a Dutch VAT number and its last-update date onto an existing account or lead. The
 * settings loaded for that entity type feed the base class helpers, which place the values.
 * UpdateCrmRecord builds the new values, then reads the current record for only those attributes.
 * After the compare step, it sends an update only if any attribute remains.
 */
using Common.Library.Webservices;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using System;
using System.Linq;

namespace NORLETEC.KvK.Plugin.Logic
{
    public class VatNumberLogic : Common.Library.Logic.BaseSolutionLogic
    {
        #region Init
        /// <summary>
        /// Setting keys passed to SetFieldOnCrmEntity for the VAT number and its date.
        /// </summary>
        public const string Setting_VatNumberField = "vat_number";
        public const string Setting_VatNumberDateField = "vat_number_date";
        public DutchBusinessVatNumber VatNumber { get; set; }

    
        /// <summary>
        /// Rejects an empty name or anything other than account or lead, in any casing. It then
        /// stores the lower-cased name, so settings are loaded with a pattern such as
        /// "account_vat*".
        /// </summary>
        public VatNumberLogic(ITracingService tracingService, IOrganizationService service, DutchBusinessVatNumber vatnumber, string logicalName) : base(tracingService, service, "wsKvK")
        {
            if (string.IsNullOrEmpty(logicalName)) throw new ArgumentException("logicalname can't be empty");
            if (!(new string[] { "account", "lead" }).Contains(logicalName.ToLowerInvariant()))
                throw new ArgumentException("logicalname should be account or lead");
            LogicalName = logicalName.ToLowerInvariant();

            VatNumber = vatnumber;
            Settings = new Common.Library.Logic.WsnlSettingsLogic(tracingService, service).GetSettings("wsKvk", LogicalName + "_vat*");
        }


        #endregion


        /// <summary>
        /// Returns the record as retrieved before the update, not the entity that was sent.
        /// </summary>
        public Entity UpdateCrmRecord(Guid recordid)
        {
            InitializeNewCrmEntity();

            // retrieve existing records
            newCrmEntity.Id = recordid;
            // The retrieve asks only for the attributes that InitializeNewCrmEntity placed on
            // newCrmEntity.
            var columns = new ColumnSet(newCrmEntity.Attributes.Keys.ToArray());
            Entity origRecord = Service.Retrieve(LogicalName, recordid, columns);

            // compare, and make new one
            CompareAndchangeNewAndOriginalEntity(origRecord);

            // Update record
            if (newCrmEntity.Attributes.Count > 0) Service.Update(newCrmEntity);
            return origRecord;
        }
            

        /// <summary>
        /// Must run before any retrieve or compare, because it replaces newCrmEntity and decides
        /// which columns are read.
        /// </summary>
        private void InitializeNewCrmEntity()
        {
            newCrmEntity = new Entity(LogicalName);

            SetFieldOnCrmEntity(Setting_VatNumberField, VatNumber.vat_number);
            SetFieldOnCrmEntity(Setting_VatNumberDateField, VatNumber.date_last_update);
        }
    }
}
