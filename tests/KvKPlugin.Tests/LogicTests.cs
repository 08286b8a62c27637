/*
 * Exercises the plug-in's logic classes against the in-memory organization service from TestHost
 * and asserts on the records and attributes they produce. Most KvKLogic cases take
 * TestHost.Dossier, change one part, and read the entity that CreateCrmRecord returns through the
 * Create helper. The update, VAT and call tests instead write to the service and read back what it
 * stored. Settings go in as name/value pairs that TestHost adds before the shipped mapping, so
 * each case overrides only the keys it names.
 */
using System;
using System.Linq;
using Common.Library.Logic;
using Common.Library.Models;
using Common.Library.Webservices;
using CrmHost;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using NORLETEC.KvK.Plugin.Logic;
using Xunit;

namespace KvKPlugin.Tests
{
    /// <summary>
    /// VatNumberLogic, WsnlCallsLogic, WsnlSettingsLogic and KvKLogic.AutoFetchVat through their public
    /// calls, and the rules KvKLogic fills a record by.
    /// </summary>
    public class LogicTests
    {
        /// <summary>
        /// Builds an account entity from the dossier without storing it; the settings alternate
        /// name and value and are added to the wsKvK solution.
        /// </summary>
        private static Entity Create(DutchBusinessDossierV3 dossier, params string[] settings)
        {
            return new KvKLogic(TestHost.Tracing, TestHost.Service(kvkSettings: settings), dossier, "account").CreateCrmRecord();
        }

        [Fact]
        public void VatNumberLogic_UpdatesTheMappedVatFields()
        {
            var service = TestHost.Service();
            // The account must exist first because UpdateCrmRecord writes to an existing id.
            var id = service.Create(new Entity("account"));
            var vat = new DutchBusinessVatNumber { vat_number = "NL801234567B01", date_last_update = new DateTime(2024, 4, 30) };

            new VatNumberLogic(TestHost.Tracing, service, vat, "Account").UpdateCrmRecord(id);

            var account = service.Retrieve("account", id, new ColumnSet(true));
            Assert.Equal("NL801234567B01", account["wsnl_vat_number"]);
            Assert.Equal(new DateTime(2024, 4, 30), account["wsnl_vat_number_date"]);
        }

        [Fact]
        public void WsnlCallsLogic_StoresAndReadsBackTheResponse()
        {
            var service = TestHost.Service();
            var logic = new WsnlCallsLogic(TestHost.Tracing, service);

            // The response object is stored with the call, and GetResponseFromCall reads it back
            // by the call's id, so the last assertion checks the round trip rather than the stored
            // text.
            var call = logic.CreateResponseCall("wsKvK", "vatretrieve", "23456789", 1, eVersion.v2, new DutchBusinessVatNumber { vat_number = "NL002345678B02" });

            var stored = service.Retrieve("wsnl_calls", call.Id, new ColumnSet(true));
            // The eVersion argument is expected on the record as an option set value, not as text.
            Assert.Equal(605780002, stored.GetAttributeValue<OptionSetValue>("wsnl_version").Value);
            Assert.Equal("vatretrieve", stored["wsnl_method"]);
            Assert.Equal("NL002345678B02", logic.GetResponseFromCall<DutchBusinessVatNumber>(call.Id).response.vat_number);
        }

        /// <summary>
        /// Filters use * as a wildcard matched against the whole name: a*o keeps a_two but not
        /// a_one, which ends in e, and an empty filter keeps every name of the solution.
        /// </summary>
        [Theory]
        [InlineData("a_*", "a_one a_two")]
        [InlineData("*_one", "a_one b_one")]
        [InlineData("a*o", "a_two")]
        [InlineData("b_one", "b_one")]
        [InlineData("", "a_one a_two b_one")]
        public void GetSettings_FiltersByNamePattern(string filter, string names)
        {
            var service = new OrganizationService();
            TestHost.Setting(service, "wsTest", "a_one", "first");
            TestHost.Setting(service, "wsTest", "a_two", "2");
            // This setting belongs to another solution and must not appear under any filter.
            TestHost.Setting(service, "wsOther", "c_one", "other solution");
            TestHost.Setting(service, "wsTest", "b_one", "3");
            // A second a_one for the same solution; the final assertion expects the first value to
            // win.
            TestHost.Setting(service, "wsTest", "a_one", "second");

            var settings = new WsnlSettingsLogic(TestHost.Tracing, service).GetSettings("wsTest", filter);

            Assert.Equal(names, string.Join(" ", settings.Keys.OrderBy(k => k)));
            if (settings.ContainsKey("a_one"))
                Assert.Equal("first", settings["a_one"]);
        }

        /// <summary>
        /// Only 1 switches the automatic VAT lookup on in these cases; 0 and False both read as
        /// off.
        /// </summary>
        [Theory]
        [InlineData("1", true)]
        [InlineData("0", false)]
        [InlineData("False", false)]
        public void AutoFetchVat_FollowsTheSetting(string value, bool expected)
        {
            var logic = new KvKLogic(TestHost.Tracing, TestHost.Service(kvkSettings: new[] { "account_vat_kvk_direct_search", value }), TestHost.Dossier(), "account");

            Assert.Equal(expected, logic.AutoFetchVat());
        }

        [Fact]
        public void UpdateCrmRecord_SendsOnlyChangedAndClearedFields()
        {
            var service = TestHost.Service();
            var account = new Entity("account");
            account["name"] = "Proef B.V.";
            account["websiteurl"] = "http://proef.nl";
            account["telephone1"] = "0150000000";
            account["wsnl_datum_stop"] = new DateTime(2020, 1, 1);
            // The stored record differs from the dossier only in its phone number; its name and
            // web address match, and it holds a stop date that the dossier lacks.
            var id = service.Create(account);
            var dossier = TestHost.Dossier();
            dossier.domain_name = "proef.nl";
            dossier.telephone_number = "0151234567";

            // UpdateCrmRecord is expected to compare against the stored record and send a single
            // update that holds only changed fields and fields to clear.
            new KvKLogic(TestHost.Tracing, service, dossier, "account").UpdateCrmRecord(id);

            var update = TestHost.UpdatedFields(service, "account");
            Assert.Contains("telephone1", update);
            Assert.Contains("wsnl_datum_stop", update);
            Assert.DoesNotContain("name", update);
            Assert.DoesNotContain("websiteurl", update);
            Assert.DoesNotContain("wsnl_rsin", update);
            // The cleared stop date must be gone from the stored record, not only listed in the
            // update.
            Assert.False(service.Retrieve("account", id, new ColumnSet(true)).Contains("wsnl_datum_stop"));
        }

        [Fact]
        public void Dates_AreParsedWithinCrmRange()
        {
            var dossier = TestHost.Dossier();
            // A year-1 date and a date with a month but no year both come out null, a 1700 date is
            // raised to 1 January 1753, and month and day 0 in 2005 fall back to 1 January.
            dossier.founding_date = new DutchBusinessDateV3 { year = 1, yearSpecified = true };
            dossier.discontinuation_date = new DutchBusinessDateV3 { month = 5, monthSpecified = true };
            dossier.establishment_date = new DutchBusinessDateV3 { year = 1700, yearSpecified = true, month = 6, monthSpecified = true };
            dossier.continuation_date = new DutchBusinessDateV3 { year = 2005, yearSpecified = true, month = 0, monthSpecified = true, day = 0, daySpecified = true };

            var created = Create(dossier);

            Assert.Null(created["wsnl_datum_oprichting"]);
            Assert.Null(created["wsnl_datum_stop"]);
            Assert.Equal(new DateTime(1753, 1, 1), created["wsnl_datum_start"]);
            Assert.Equal(new DateTime(2005, 1, 1), created["wsnl_datum_wijziging_rechtsvorm"]);
        }

        /// <summary>
        /// With splitting off, the number and addition stay in line one as Laan 3b. Splitting alone
        /// moves 3b into the number field, and splitting the addition as well gives number 3 with b
        /// in its own field. The value true works like 1, and the capitals flag gives DELFT.
        /// </summary>
        [Theory]
        [InlineData("0", "0", "0", "Laan 3b", null, "Delft")]
        [InlineData("1", "0", "0", "Laan", "3b", "Delft")]
        [InlineData("true", "1", "1", "Laan", "3", "DELFT")]
        public void Address_FollowsTheSplitAndCapitalFlags(string split, string splitAddition, string capitals, string line, string number, string city)
        {
            var created = Create(TestHost.Dossier(),
                "account_gescheiden_adres_nr", split,
                "account_gescheiden_adres_nr_toevoeging", splitAddition,
                "account_plaatsnaam_inhoofdletters", capitals);

            Assert.Equal(line, created["address1_line1"]);
            Assert.Equal(number, created["wsnl_address1_number"]);
            Assert.Equal(splitAddition == "1" ? "b" : null, created.GetAttributeValue<string>("wsnl_address1_numberaddition"));
            Assert.Equal(city, created["address1_city"]);
            // The postcode 2611AB is written as 2611 AB under every flag combination.
            Assert.Equal("2611 AB", created["address1_postalcode"]);
            // The dossier's correspondence address is empty, so the second address line is null.
            Assert.Null(created["address2_line1"]);
        }

        /// <summary>
        /// Legal form 41 maps to 100000041, while the unknown 99 and the non-numeric 4x map to no
        /// value; organisation code o gives 100000001, K gives 100000004, and Z gives none.
        /// </summary>
        [Theory]
        [InlineData("41", "o", 100000041, 100000001)]
        [InlineData("99", "K", null, 100000004)]
        [InlineData("4x", "Z", null, null)]
        public void LegalFormAndOrganisationType_MapToOptionValues(string legalForm, string organisation, int? legalOption, int? organisationOption)
        {
            var dossier = TestHost.Dossier();
            dossier.legal_form_code = legalForm;
            dossier.indication_organisation_code = organisation;

            var created = Create(dossier);

            Assert.Equal(legalOption, created.GetAttributeValue<OptionSetValue>("wsnl_rechtsvorm")?.Value);
            Assert.Equal(organisationOption, created.GetAttributeValue<OptionSetValue>("wsnl_organisatietype")?.Value);
        }

        [Fact]
        public void ShareCapital_IsWrittenAsCurrencyAndAmount()
        {
            var dossier = TestHost.Dossier();
            // Only the authorised capital has an amount. The issued capital has a currency but no
            // amount and comes out as EUR 0, and the paid-up capital has neither and stays null.
            dossier.authorized_share_capital = 90000;
            dossier.authorized_share_capitalSpecified = true;
            dossier.authorized_share_capital_currency = "EUR";
            dossier.issued_share_capital_currency = "EUR";

            var created = Create(dossier);

            Assert.Equal("EUR 90000", created["wsnl_maatschappelijk_kapitaal"]);
            Assert.Equal("EUR 0", created["wsnl_geplaatst_kapitaal"]);
            Assert.Null(created["wsnl_gestort_kapitaal"]);
        }

        [Fact]
        public void SbiCodes_AreFoundAgainRatherThanCreatedTwice()
        {
            var service = TestHost.Service();
            var dossier = TestHost.Dossier();
            dossier.primary_sbi_code = "1071";
            dossier.sbi_collection.company_info = new[]
            {
                new DutchBusinessSBICode { sbi_code = "1071", description = "Brood" },
                new DutchBusinessSBICode { sbi_code = "4724", description = "Winkels in brood" },
            };

            // Both creates share one service, so the SBI records made for the account are looked
            // up again for the lead instead of being made twice.
            var first = new KvKLogic(TestHost.Tracing, service, dossier, "account").CreateCrmRecord();
            var second = new KvKLogic(TestHost.Tracing, service, dossier, "lead").CreateCrmRecord();

            // Codes 1071 and 4724 each exist once after both runs.
            Assert.Equal(2, service.RetrieveMultiple(new QueryExpression("wsnl_sbicode") { ColumnSet = new ColumnSet(true) }).Entities.Count);
            // The account's primary SBI and the lead's first company SBI both point at the record
            // for 1071.
            Assert.Equal(first.GetAttributeValue<EntityReference>("wsnl_primairesbi").Id, second.GetAttributeValue<EntityReference>("wsnl_sbicode1_ci").Id);
            // Only two company codes are given, so the third slot is null.
            Assert.Null(second["wsnl_sbicode3_ci"]);
        }

        /// <summary>
        /// Classes 1 through 12 are written, while 13 and 0 leave the attribute out entirely rather
        /// than setting it to null.
        /// </summary>
        [Theory]
        [InlineData(12, true)]
        [InlineData(13, false)]
        [InlineData(0, false)]
        public void PersonnelClass_OutsideOneToTwelveIsLeftOut(int personnelClass, bool written)
        {
            var dossier = TestHost.Dossier();
            dossier.class_personnel = personnelClass;

            var created = Create(dossier);

            Assert.Equal(written, created.Contains("wsnl_personeel_classificatie"));
        }
    }
}
