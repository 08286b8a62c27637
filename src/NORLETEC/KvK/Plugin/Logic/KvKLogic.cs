/*
 * Maps a DutchBusinessDossierV3 into an account or lead entity and writes it through
 * IOrganizationService. CreateCrmRecord and UpdateCrmRecord both call CreateEntity, which rebuilds
 * the shared newCrmEntity by running a fixed series of Add methods. Each Add method copies one
 * group of dossier values through SetFieldOnCrmEntity. Several Add methods read flag settings
 * through GetFieldName, and AddSbiCodes looks up SBI records by code, creating any that are
 * missing. Updates first retrieve the existing record with the same columns and pass it to
 * CompareAndchangeNewAndOriginalEntity before saving.
 */
using Common.Library.Webservices;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NORLETEC.KvK.Plugin.Logic
{
    public class KvKLogic : Common.Library.Logic.BaseSolutionLogic
    {
        /// <summary>
        /// These setting keys are passed to GetFieldName, and the result is read as a flag by the
        /// helper methods near the end of the class.
        /// </summary>
        public const string Setting_VatDirectAdd = "vat_kvk_direct_search";

        public const string Setting_SplitAddressNumber = "gescheiden_adres_nr";

        public const string Setting_SplitAddressNumberAddition = "gescheiden_adres_nr_toevoeging";

        public const string Setting_CapitalizeCity = "plaatsnaam_inhoofdletters";

        /// <summary>
        /// Source data for every Add method. It is set once in the constructor, so an instance
        /// always maps the same dossier. AddSbiCodes may replace its sbi_collection.company_info.
        /// </summary>
        private DutchBusinessDossierV3 Dossier;

        /// <summary>
        /// The SBI entity and field names are resolved once in the constructor through
        /// GetFieldName, then used by GetSbiEntityReference and CreateSbiEntity.
        /// </summary>
        private string SbiEntityLogicalName;

        private string SbiEntityCodeField;

        private string SbiEntityDescriptionField;



        /// <summary>
        /// Rejects an empty name and any name other than account or lead, compared
        /// case-insensitively. For example, "Account" is accepted and stored as "account", which
        /// then serves as the entity type for create, retrieve and update.
        /// </summary>
        public KvKLogic(ITracingService tracingService, IOrganizationService service, DutchBusinessDossierV3 dossier, string logicalName)
            : base(tracingService, service, "wsKvK")
        {
            if (string.IsNullOrEmpty(logicalName))
            {
                throw new ArgumentException("logicalname can't be empty");
            }

            if (!new string[] 
            {
                "account",
                "lead"
            }.Contains(logicalName.ToLowerInvariant()))
            {
                throw new ArgumentException("logicalname should be account or lead");
            }

            LogicalName = logicalName.ToLowerInvariant();

            this.Dossier = dossier;

            SbiEntityLogicalName = GetFieldName("sbi_entiteit");
            SbiEntityCodeField = GetFieldName("sbi_code");
            SbiEntityDescriptionField = GetFieldName("sbi_omschrijving");
        }

        /// <summary>
        /// Builds the entity and creates it. The returned entity carries the Id that Create
        /// assigned, so it refers to the new record.
        /// </summary>
        public Entity CreateCrmRecord()
        {
            CreateEntity();

            newCrmEntity.Id = Service.Create(newCrmEntity);

            return newCrmEntity;
        }

        public Entity UpdateCrmRecord(Guid recordid)
        {
            CreateEntity();

            newCrmEntity.Id = recordid;

            // Retrieves only the columns the mapping produced. The returned oldEntity is this
            // pre-update snapshot, not the saved result.
            ColumnSet columnSet = new ColumnSet(newCrmEntity.Attributes.Keys.ToArray());
            Entity oldEntity = Service.Retrieve(LogicalName, recordid, columnSet);

            CompareAndchangeNewAndOriginalEntity(oldEntity);

            // Update is called only if attributes remain after the comparison.
            if (newCrmEntity.Attributes.Count > 0)
            {
                Service.Update(newCrmEntity);
            }

            return oldEntity;
        }

        private void CreateEntity()
        {
            // A new entity is started on each call, so no values from an earlier create or update
            // on this instance carry over.
            newCrmEntity = new Entity(LogicalName);

            AddGeneralDetails();

            // A trace follows each step, so the last message logged before a failure shows which
            // step completed.
            TracingService.Trace("Added general details");

            // Uses the official address when present and otherwise the original one. If the result
            // is null, AddAddress writes null to every adres1 field.
            AddAddress(Dossier.establishment_address.official != null ? Dossier.establishment_address.official : Dossier.establishment_address.original, "adres1");

            TracingService.Trace("Added establishment address");

            AddAddress(Dossier.correspondence_address.official != null ? Dossier.correspondence_address.official : Dossier.correspondence_address.original, "adres2");

            TracingService.Trace("Added correspondence address");

            AddShareCapital();

            TracingService.Trace("Added share capital details");

            AddSbiCodes();

            TracingService.Trace("Added sbicode details");

            AddFinancialStatement();

            TracingService.Trace("Added financial statement details");

            AddDates();

            TracingService.Trace("Added dates");

            AddContactperson();

            TracingService.Trace("Added contactperson details");

            AddUpdateInfo();

            TracingService.Trace("Added update Info details");

            AddPersonnel();

            TracingService.Trace("Added personnel details");

            AddIndications();

            TracingService.Trace("Added indication details");

            AddStructure();

            TracingService.Trace("Added structure details");
        }

        private void AddShareCapital()
        {
            // Written as currency then amount, for example "EUR " followed by the amount formatted
            // with RegionalSetting. If neither the amount nor a currency is present, an explicit
            // null is written. The same rule holds for the issued and paid-up capital below.
            if (Dossier.authorized_share_capitalSpecified || !string.IsNullOrEmpty(Dossier.authorized_share_capital_currency))
            {
                SetFieldOnCrmEntity("maatschappelijk_kapitaal", string.Format("{0} {1}", Dossier.authorized_share_capital_currency, Dossier.authorized_share_capital.ToString(RegionalSetting)));
            }
            else
            {
                SetFieldOnCrmEntity("maatschappelijk_kapitaal", (string)null);
            }

            if (Dossier.issued_share_capitalSpecified || !string.IsNullOrEmpty(Dossier.issued_share_capital_currency))
            {
                SetFieldOnCrmEntity("geplaatst_kapitaal", string.Format("{0} {1}", Dossier.issued_share_capital_currency, Dossier.issued_share_capital.ToString(RegionalSetting)));
            }
            else
            {
                SetFieldOnCrmEntity("geplaatst_kapitaal", (string)null);
            }

            if (Dossier.paid_up_share_capitalSpecified || !string.IsNullOrEmpty(Dossier.paid_up_share_capital_currency))
            {
                SetFieldOnCrmEntity("gestort_kapitaal", string.Format("{0} {1}", Dossier.paid_up_share_capital_currency, Dossier.paid_up_share_capital.ToString(RegionalSetting)));
            }
            else
            {
                SetFieldOnCrmEntity("gestort_kapitaal", (string)null);
            }
        }

        private void AddGeneralDetails()
        {
            SetFieldOnCrmEntity("mobiel", Dossier.mobile_number);
            SetFieldOnCrmEntity("naam", Dossier.trade_name_full);
            SetFieldOnCrmEntity("naam_hoofdkantoor", Dossier.legal_name);
            SetFieldOnCrmEntity("nummer", Dossier.dossier_number);
            // Assigned directly onto the entity under a fixed attribute name, bypassing
            // SetFieldOnCrmEntity, as the dossier number appended to a fixed prefix.
            newCrmEntity["wsnl_companyinfo"] = "https://company.info/id/" + Dossier.dossier_number;
            SetFieldOnCrmEntity("vestigingsnummer", Dossier.establishment_number);
            SetFieldOnCrmEntity("kamernummer", Dossier.chamber_number);
            SetFieldOnCrmEntity("rsin", Dossier.rsin_number);
            SetFieldOnCrmEntity("nummer_hoofdkantoor", Dossier.main_establishment_number);
            SetFieldOnCrmEntity("telefoon", Dossier.telephone_number);
            SetFieldOnCrmEntity("website", Dossier.domain_name);
            // Trade names are joined one per line, separated by CRLF.
            SetFieldOnCrmEntity("tradenames", string.Join("\r\n", Dossier.trade_names));
            // Both option values are null when the code is empty or not recognised by the matching
            // Parse method.
            SetFieldOnCrmEntity("organisatietype", ParseOrganizationTypeCode());
            SetFieldOnCrmEntity("rechtsvorm", ParseLegalFormCode());
            SetFieldOnCrmEntity("rechtsvorm_code", Dossier.legal_form_code);
            SetFieldOnCrmEntity("rechtsvorm_code_omschrijving", Dossier.legal_form_text);
        }

        private void AddDates()
        {
            // Set directly, bypassing SetFieldOnCrmEntity, to the local time of the running
            // process at mapping time.
            newCrmEntity["wsnl_kvklastupdated"] = DateTime.Now;
            SetFieldOnCrmEntity("datum_oprichting", Dossier.founding_date);
            SetFieldOnCrmEntity("datum_start", Dossier.establishment_date);
            SetFieldOnCrmEntity("datum_stop", Dossier.discontinuation_date);
            SetFieldOnCrmEntity("datum_wijziging_rechtsvorm", Dossier.continuation_date);
        }

        private void AddUpdateInfo()
        {
            // If update_info is absent, an explicit null is written for the last update field.
            if (Dossier.update_info != null)
            {
                SetFieldOnCrmEntity("laatste_update", Dossier.update_info.date_last_update);
            }
            else
            {
                SetFieldOnCrmEntity("laatste_update", (string)null);
            }
        }

        private void AddPersonnel()
        {
            SetFieldOnCrmEntity("personeel", Dossier.personnel);
            SetFieldOnCrmEntity("personeel_ci", Dossier.personnel_ci);
            SetFieldOnCrmEntity("personeel_date", Dossier.personnel_reference_date);
            SetFieldOnCrmEntity("personeel_date_ci", Dossier.personnel_ci_reference_date);

            // The classification is written only for values 1 to 12. Any other value leaves the
            // field off the new entity entirely rather than writing null.
            if (Dossier.class_personnel > 0 && Dossier.class_personnel < 13)
            {
                SetFieldOnCrmEntity("personeel_classificatie", new OptionSetValue(Dossier.class_personnel));
            }

            if (Dossier.class_personnel_ci > 0 && Dossier.class_personnel_ci < 13)
            {
                SetFieldOnCrmEntity("personeel_classificatie_ci", new OptionSetValue(Dossier.class_personnel_ci));
            }
        }

        private void AddContactperson()
        {
            // Collects the non-empty parts in a fixed order (both titles, initials, prefix,
            // surname, then gender in parentheses) and joins them with single spaces. For example,
            // "Dr.", "A.", "Surname" and "M" give "Dr. A. Surname (M)". With no parts, the field
            // is set to an empty string.
            List<string> contactFields = new List<string>();

            if (!string.IsNullOrEmpty(Dossier.contact_title1))
            {
                contactFields.Add(Dossier.contact_title1);
            }

            if (!string.IsNullOrEmpty(Dossier.contact_title2))
            {
                contactFields.Add(Dossier.contact_title2);
            }

            if (!string.IsNullOrEmpty(Dossier.contact_initials))
            {
                contactFields.Add(Dossier.contact_initials);
            }

            if (!string.IsNullOrEmpty(Dossier.contact_prefix))
            {
                contactFields.Add(Dossier.contact_prefix);
            }

            if (!string.IsNullOrEmpty(Dossier.contact_surname))
            {
                contactFields.Add(Dossier.contact_surname);
            }

            if (!string.IsNullOrEmpty(Dossier.contact_gender))
            {
                contactFields.Add("(" + Dossier.contact_gender + ")");
            }

            string contactname = string.Join(" ", contactFields.ToArray());

            SetFieldOnCrmEntity("contactpersoon", contactname);
        }

        private void AddIndications()
        {
            // A Specified flag tells whether the service sent a value. When it did not, an
            // explicit null is written instead of the default false of the bool.
            if (Dossier.indication_exportSpecified)
            {
                SetFieldOnCrmEntity("export_actief", Dossier.indication_export);
            }
            else
            {
                SetFieldOnCrmEntity("export_actief", (bool?)null);
            }

            if (Dossier.indication_importSpecified)
            {
                SetFieldOnCrmEntity("import_actief", Dossier.indication_import);
            }
            else
            {
                SetFieldOnCrmEntity("import_actief", (bool?)null);
            }

            // These five indications are written as they stand, with no Specified check.
            SetFieldOnCrmEntity("economisch_actief", Dossier.indication_economically_active);
            SetFieldOnCrmEntity("faillissement", Dossier.indication_bankruptcy);
            SetFieldOnCrmEntity("surseance", Dossier.indication_dip);
            SetFieldOnCrmEntity("geenmailing", Dossier.indication_non_mailing);
            SetFieldOnCrmEntity("is_hoofdkantoor", Dossier.indication_main_establishment);
        }

        private void AddFinancialStatement()
        {
            // Each amount becomes a Money value only when the summary, the item and its
            // amountSpecified flag are all present. Otherwise an explicit null is written.
            DutchBusinessAnnualFinancialStatementSummary summary = Dossier.annual_financial_statement_summary;

            if (summary != null && summary.assets != null && summary.assets.amountSpecified)
            {
                SetFieldOnCrmEntity("annual_financial_summary_assets", new Microsoft.Xrm.Sdk.Money(summary.assets.amount));
            }
            else
            {
                SetFieldOnCrmEntity("annual_financial_summary_assets", (Microsoft.Xrm.Sdk.Money)null);
            }

            if (summary != null && summary.profit != null && summary.profit.amountSpecified)
            {
                SetFieldOnCrmEntity("annual_financial_summary_profit", new Microsoft.Xrm.Sdk.Money(summary.profit.amount));
            }
            else
            {
                SetFieldOnCrmEntity("annual_financial_summary_profit", (Microsoft.Xrm.Sdk.Money)null);
            }

            if (summary != null && summary.turnover != null && summary.turnover.amountSpecified)
            {
                SetFieldOnCrmEntity("annual_financial_summary_turnover", new Microsoft.Xrm.Sdk.Money(summary.turnover.amount));
            }
            else
            {
                SetFieldOnCrmEntity("annual_financial_summary_turnover", (Microsoft.Xrm.Sdk.Money)null);
            }

            // A year of 1 or lower counts as absent, so a year of 0 writes null.
            if (summary != null && summary.year > 1)
            {
                SetFieldOnCrmEntity("annual_financial_summary_year", summary.year);
            }
            else
            {
                SetFieldOnCrmEntity("annual_financial_summary_year", (string)null);
            }
        }

        /// <summary>
        /// Fills the address fields named by the prefix plus a suffix, and a null address writes
        /// null to all six. The two split settings choose the layout. Take street "Main", number 12
        /// and addition "A": with both on, adres is "Main", nummer "12" and toevoeging "A". With
        /// only the number split, nummer is "12A" and toevoeging is null. With splitting off, adres
        /// is "Main 12A", nummer is null and toevoeging is not written.
        /// </summary>
        private void AddAddress(DutchBusinessAddressV3 address, string prefix)
        {
            if (address != null)
            {
                if (SplitHousenumber())
                {
                    SetFieldOnCrmEntity(prefix + "_adres", address.street);
                    if (SplitHousenumberAddition())
                    {
                        // A missing addition becomes an empty string here, not null.
                        SetFieldOnCrmEntity(prefix + "_nummer_toevoeging", address.house_number_addition ?? "");
                        SetFieldOnCrmEntity(prefix + "_nummer", string.Format("{0}", address.house_number));
                    }
                    else
                    {
                        SetFieldOnCrmEntity(prefix + "_nummer_toevoeging", (string)null);
                        SetFieldOnCrmEntity(prefix + "_nummer", string.Format("{0}{1}", address.house_number, address.house_number_addition));
                    }
                }
                else
                {
                    SetFieldOnCrmEntity(prefix + "_adres", string.Format("{0} {1}{2}", address.street, address.house_number, address.house_number_addition));
                    SetFieldOnCrmEntity(prefix + "_nummer", (string)null);
                }

                SetFieldOnCrmEntity(prefix + "_land", address.country);
                // Inserts a space after the fourth character of postcodes longer than four
                // characters, so "1234AB" becomes "1234 AB". Shorter or empty values pass through
                // unchanged.
                SetFieldOnCrmEntity(prefix + "_postcode", !string.IsNullOrEmpty(address.postcode) && address.postcode.Length > 4 ? address.postcode.Substring(0, 4) + " " + address.postcode.Substring(4) : address.postcode);
                if (CapitalizeCity())
                {
                    // Upper-cases with the invariant culture when the setting is on. A null or
                    // empty city passes through as it is.
                    SetFieldOnCrmEntity(prefix + "_plaats", string.IsNullOrEmpty(address.city) ? address.city : address.city.ToUpperInvariant());
                }
                else
                {
                    SetFieldOnCrmEntity(prefix + "_plaats", address.city);
                }
            }
            else
            {
                SetFieldOnCrmEntity(prefix + "_adres", (string)null);
                SetFieldOnCrmEntity(prefix + "_nummer", (string)null);
                SetFieldOnCrmEntity(prefix + "_nummer_toevoeging", (string)null);
                SetFieldOnCrmEntity(prefix + "_land", (string)null);
                SetFieldOnCrmEntity(prefix + "_postcode", (string)null);
                SetFieldOnCrmEntity(prefix + "_plaats", (string)null);
            }
        }

        /// <summary>
        /// The primary SBI code and two secondary SBI codes fill their own lookups. Then up to five
        /// codes from sbi_collection.company_info fill sbicode1_ci to sbicode5_ci. Any lookup may
        /// create an SBI record through GetSbiEntityReference.
        /// </summary>
        private void AddSbiCodes()
        {
            //lookup entity fields
            SetFieldOnCrmEntity("primairesbi", GetSbiEntityReference(Dossier.primary_sbi_code, Dossier.primary_sbi_code_text));

            SetFieldOnCrmEntity("secundairesbi1", GetSbiEntityReference(Dossier.secondary_sbi_code1, Dossier.secondary_sbi_code1_text));

            SetFieldOnCrmEntity("secundairesbi2", GetSbiEntityReference(Dossier.secondary_sbi_code2, Dossier.secondary_sbi_code2_text));

            // A missing list is replaced on the dossier itself by an empty array. The loop then
            // sees length zero and writes null to all five fields.
            if (Dossier.sbi_collection.company_info == null)
            {
                Dossier.sbi_collection.company_info = new DutchBusinessSBICode[0];
            }

            // Exactly five slots are always written. With three codes, slots 1 to 3 get lookups
            // and slots 4 and 5 get null. Codes after the fifth are ignored.
            for (int i = 0; i < 5; i++)
            {
                EntityReference sbicodeLookup = null;

                if (i < Dossier.sbi_collection.company_info.Length)
                {
                    DutchBusinessSBICode current = Dossier.sbi_collection.company_info[i];

                    sbicodeLookup = GetSbiEntityReference(current.sbi_code, current.description);
                }

                SetFieldOnCrmEntity(string.Format("sbicode{0}_ci", i + 1), sbicodeLookup);
            }
        }

        private void AddStructure()
        {
            // Without structure data, all three fields get explicit nulls. The subsidiaries count
            // follows its Specified flag, like the indications do.
            if (Dossier.structure != null)
            {
                if (Dossier.structure.number_of_subsidiariesSpecified)
                {
                    SetFieldOnCrmEntity("nr_of_subsidiaries", Dossier.structure.number_of_subsidiaries);
                }
                else
                {
                    SetFieldOnCrmEntity("nr_of_subsidiaries", (int?)null);
                }

                SetFieldOnCrmEntity("direct_parent", Dossier.structure.parent);
                SetFieldOnCrmEntity("ultimate_parent", Dossier.structure.ultimate_parent);
            }
            else
            {
                SetFieldOnCrmEntity("nr_of_subsidiaries", (int?)null);
                SetFieldOnCrmEntity("direct_parent", (string)null);
                SetFieldOnCrmEntity("ultimate_parent", (string)null);
            }
        }

        /// <summary>
        /// All four flag helpers share one rule: an empty setting, "0", or text starting with f in
        /// either case means false, and anything else means true. For example, "False" and "0" give
        /// false, while "1" and "yes" give true.
        /// </summary>
        private bool SplitHousenumber()
        {
            string setting = GetFieldName(Setting_SplitAddressNumber);

            if (string.IsNullOrEmpty(setting) || setting == "0" || setting.ToLowerInvariant().StartsWith("f"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool SplitHousenumberAddition()
        {
            string setting = GetFieldName(Setting_SplitAddressNumberAddition);

            if (string.IsNullOrEmpty(setting) || setting == "0" || setting.ToLowerInvariant().StartsWith("f"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool CapitalizeCity()
        {
            string setting = GetFieldName(Setting_CapitalizeCity);

            if (string.IsNullOrEmpty(setting) || setting == "0" || setting.ToLowerInvariant().StartsWith("f"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Public, unlike the other flag helpers, and not called anywhere in this class.
        /// </summary>
        public bool AutoFetchVat()
        {
            string setting = GetFieldName(Setting_VatDirectAdd);

            if (string.IsNullOrEmpty(setting) || setting == "0" || setting.ToLowerInvariant().StartsWith("f"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Matches a single-letter organisation code case-insensitively, so "v" maps like "V". An
        /// empty code or any other code gives null.
        /// </summary>
        private OptionSetValue ParseOrganizationTypeCode()
        {
            if (string.IsNullOrEmpty(Dossier.indication_organisation_code))
            {
                return null;
            }

            var org = Dossier.indication_organisation_code.ToUpperInvariant();
            switch (org)
            {
                case "O":
                    return new OptionSetValue(100000001);

                case "V":
                    return new OptionSetValue(100000002);

                case "S":
                    return new OptionSetValue(100000003);

                case "K":
                    return new OptionSetValue(100000004);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Accepts only numeric codes listed in ValidLegalFomCodes and adds 100000000 to them, so
        /// "41" gives 100000041. Non-numeric text such as "4A" gives null, and so does an unlisted
        /// number such as 4.
        /// </summary>
        private OptionSetValue ParseLegalFormCode()
        {
            if (string.IsNullOrEmpty(Dossier.legal_form_code))
            {
                return null;
            }

            int code;
            if (!int.TryParse(Dossier.legal_form_code, out code))
            {
                return null;
            }

            if (!ValidLegalFomCodes.Contains(code))
            {
                return null;
            }

            return new OptionSetValue(100000000 + code);
        }



        /// <summary>
        /// The allowed legal form codes. Contains scans this array linearly.
        /// </summary>
        private static int[] ValidLegalFomCodes = new int[] {
            1,2,3,5,7,11,12,21,22,23,40,41,42,51,52,53,54,55,56,61,62,63,64,65,66,70,71,72,73,74,81,82,83,84,85,86,88,89,91,92,93,94,95,96,97
        };

        /// <summary>
        /// Returns null for an empty code without querying. Otherwise it looks for SBI records
        /// whose code field equals the code and returns the first match, retrieving only the
        /// primary key column because only a reference is needed. If none is found, a record is
        /// created, so every non-empty code met during mapping ends up with a lookup target.
        /// </summary>
        private EntityReference GetSbiEntityReference(string code, string description)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            QueryByAttribute query = new QueryByAttribute(SbiEntityLogicalName);
            query.ColumnSet = new ColumnSet(SbiEntityLogicalName + "id");
            query.Attributes.Add(SbiEntityCodeField);
            query.Values.Add(code);

            var results = Service.RetrieveMultiple(query);

            // A null or empty result set leads to creation instead of an error.
            if (results == null || results.EntityName == null || results.Entities.Count < 1)
            {
                return CreateSbiEntity(code, description);
            }
            else
            {
                return results.Entities.First().ToEntityReference();
            }
        }

        /// <summary>
        /// Stores the code and the description, which may be null. Returns a reference built from
        /// the Id that Create assigns.
        /// </summary>
        private EntityReference CreateSbiEntity(string code, string description)
        {
            Entity entity = new Entity(SbiEntityLogicalName);

            entity.Attributes.Add(SbiEntityCodeField, code);
            entity.Attributes.Add(SbiEntityDescriptionField, description);

            return new EntityReference(SbiEntityLogicalName, Service.Create(entity));
        }
    }
}
