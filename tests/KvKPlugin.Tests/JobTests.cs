/*
 * Tests drive KvKPlugin end to end. TestHost.Call builds a wsnl_calls record, and Create or Update
 * on the in-memory OrganizationService runs the plug-in on it before storing. The test then reads
 * the stored record back to check wsnl_response, or checks the record named by
 * wsnl_outputentitylogicalname and wsnl_outputentityid. The SoapServer is reached through
 * server.Url, and its UpdateList shows which dossiers were added. The last two tests use a service
 * with no SOAP address and a stored dossier, and run the plug-in through Update instead.
 */
using System;
using Common.Library.Models;
using Common.Library.Webservices;
using CrmHost;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Xunit;

namespace KvKPlugin.Tests
{
    /// <summary>
    /// One test for each method KvKPlugin runs: wsnl_calls records created and updated through the
    /// CRM stand-in, which runs KvKPlugin, against the webservices.nl stand-in.
    /// </summary>
    public class JobTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// xUnit makes one ServerFixture for the whole class, so its UpdateList keeps entries from
        /// every test that has run; each test gets a new JobTests and so a new call to
        /// TestHost.Service.
        /// </summary>
        private readonly ServerFixture server;
        private readonly OrganizationService service;

        public JobTests(ServerFixture server)
        {
            this.server = server;
            service = TestHost.Service(server.Url);
        }

        /// <summary>
        /// Create runs the plug-in on the Target before copying it into the store, so the retrieved
        /// record already holds what the plug-in set, such as wsnl_response.
        /// </summary>
        private Entity Stored(Entity record) => service.Retrieve(record.LogicalName, service.Create(record), new ColumnSet(true));

        private Entity Get(string entityName, string id) => service.Retrieve(entityName, new Guid(id), new ColumnSet(true));

        /// <summary>
        /// ColumnSet(false) copies no attributes, because only the number of records is wanted.
        /// </summary>
        private int Count(string entityName) => service.RetrieveMultiple(new QueryExpression(entityName) { ColumnSet = new ColumnSet(false) }).Entities.Count;

        [Fact]
        public void KvkRetrieve_StoresTheDossierAsJson()
        {
            // A non-empty establishment number makes FindDossier pick that establishment rather
            // than the main one, which the last assertion checks.
            var call = Stored(TestHost.Call("kvkretrieve", "12345678", "000087654321"));

            var dossier = JsonResponse<DutchBusinessDossierV3>.ParseJsonString(call.GetAttributeValue<string>("wsnl_response")).response;
            Assert.Equal("Van Dijk Banket Zeist", dossier.trade_name_full);
            Assert.Equal("000087654321", dossier.update_info.establishment_number);
        }

        [Fact]
        public void VatRetrieve_StoresTheVatNumberAsJson()
        {
            var call = Stored(TestHost.Call("vatretrieve", "23456789", null));

            var vat = JsonResponse<DutchBusinessVatNumber>.ParseJsonString(call.GetAttributeValue<string>("wsnl_response")).response;
            Assert.Equal("NL002345678B02", vat.vat_number);
            Assert.Equal(new DateTime(2023, 10, 1), vat.date_last_update);
        }

        [Fact]
        public void AddToUpdateService_ListsTheDossierOnTheServer()
        {
            var call = Stored(TestHost.Call("addtoupdateservice", "23456789", "000023456789"));

            Assert.Equal("{\"response\":\"success\"}", call.GetAttributeValue<string>("wsnl_response"));
            // SoapServer records each added dossier as the dossier number, a space, and the
            // establishment number of the dossier it found.
            Assert.Contains("23456789 000023456789", server.Server.UpdateList);
        }

        [Fact]
        public void KvkCreate_CreatesAnAccountWithTheMappedFieldsAndSbiCodes()
        {
            var call = Stored(TestHost.Call("kvkcreate", "23456789", "000023456789", "wsnl_inputentitylogicalname", "account"));

            Assert.Equal("account", call["wsnl_outputentitylogicalname"]);
            var account = Get("account", call.GetAttributeValue<string>("wsnl_outputentityid"));
            Assert.Equal("Fietsenmakerij De Spaak V.O.F.", account["name"]);
            Assert.Equal("Kerkweg 7bis", account["address1_line1"]);
            Assert.Equal("9711 LM", account["address1_postalcode"]);
            var primary = service.Retrieve("wsnl_sbicode", account.GetAttributeValue<EntityReference>("wsnl_primairesbi").Id, new ColumnSet(true));
            Assert.Equal("4764", primary["wsnl_code"]);
            Assert.Equal("Winkels in sport- en kampeerartikelen", primary["wsnl_name"]);
            // Count sees every wsnl_sbicode record in this service, so 4 holds only when the
            // service starts without any.
            Assert.Equal(4, Count("wsnl_sbicode"));
        }

        [Fact]
        public void KvkUpdate_WritesOnlyTheFieldsThatChanged()
        {
            // This is not a wsnl_calls record, so Create stores it without running the plug-in.
            var account = new Entity("account");
            account["name"] = "Oude naam";
            // telephone1 and websiteurl are set to what the test expects the dossier to give, so
            // an update that writes only changes must leave them out, while name differs.
            account["telephone1"] = "0301234567";
            account["websiteurl"] = "http://www.bakkerijvandijk.nl";
            var id = service.Create(account);

            // An empty establishment number makes FindDossier return the company's main
            // establishment.
            var call = Stored(TestHost.Call("kvkupdate", "12345678", "", "wsnl_inputentitylogicalname", "account", "wsnl_inputentityid", id.ToString()));

            Assert.Equal(id.ToString(), call["wsnl_outputentityid"]);
            Assert.Equal("Bakkerij Van Dijk B.V.", Get("account", id.ToString())["name"]);
            var update = TestHost.UpdatedFields(service, "account");
            Assert.Contains("name", update);
            Assert.DoesNotContain("telephone1", update);
            Assert.DoesNotContain("websiteurl", update);
        }

        [Theory]
        [InlineData("99999999", ServerFixture.Password, "Server.Data.NotFound")]
        [InlineData("12345678", "wrong", "Server.Authentication.InvalidCredentials")]
        public void KvkRetrieve_StoresTheFaultJson(string cocNumber, string password, string faultCode)
        {
            // The first case logs in correctly but asks for a number the test expects the register
            // to lack, which gives Server.Data.NotFound. The second sends a bad password, which
            // Answer rejects before reading the call.
            var wrongLogin = TestHost.Service(server.Url, password: password);

            // Create is expected to return normally, with the fault stored as JSON in
            // wsnl_response rather than thrown.
            var id = wrongLogin.Create(TestHost.Call("kvkretrieve", cocNumber, ""));

            var json = wrongLogin.Retrieve("wsnl_calls", id, new ColumnSet("wsnl_response")).GetAttributeValue<string>("wsnl_response");
            var fault = JsonResponse<FaultResponse>.ParseJsonString(json).response.fault;
            Assert.Equal(faultCode, fault.faultCode);
            Assert.False(string.IsNullOrEmpty(fault.faultString));
        }

        [Theory]
        [InlineData("kvkretrieve", "", "000034567890")]
        [InlineData("addtoupdateservice", "34567890", "")]
        public void EmptyNumbers_CallNothing(string method, string cocNumber, string establishmentNumber)
        {
            var call = Stored(TestHost.Call(method, cocNumber, establishmentNumber));

            Assert.False(call.Contains("wsnl_response"));
            // UpdateList is shared with the other tests, so only entries for this dossier number
            // are checked.
            Assert.DoesNotContain(server.Server.UpdateList, entry => entry.StartsWith("34567890"));
        }

        /// <summary>
        /// A call that already holds a dossier, on a service with no SOAP address: any service
        /// call would fail.
        /// </summary>
        private static (OrganizationService, Guid) StoredDossierCall()
        {
            var offline = TestHost.Service();
            // The dossier JSON is put into wsnl_response when the call is created, so later steps
            // can read it without the service.
            var call = TestHost.Call("kvkretrieve", "55555555", "", "wsnl_response", new JsonResponse<DutchBusinessDossierV3>(TestHost.Dossier()).ToJsonString());
            return (offline, offline.Create(call));
        }

        private static Entity UpdateCall(OrganizationService offline, Guid id, string method, string entityName, string entityId = null)
        {
            // Only the solution, the method and the input entity fields are sent. Update hands the
            // plug-in the full stored record as the OriginalValues pre-image, and only that record
            // holds the dossier JSON.
            var update = new Entity("wsnl_calls", id);
            update["wsnl_solution"] = "wsKvK";
            update["wsnl_method"] = method;
            update["wsnl_inputentitylogicalname"] = entityName;
            if (entityId != null)
                update["wsnl_inputentityid"] = entityId;
            offline.Update(update);
            // Update copies the Target, with whatever the plug-in set on it, into the stored
            // record, so a fresh Retrieve shows the output fields.
            return offline.Retrieve("wsnl_calls", id, new ColumnSet(true));
        }

        [Fact]
        public void KvkCreateOnUpdate_CreatesALeadFromTheStoredJson()
        {
            var (offline, id) = StoredDossierCall();

            var call = UpdateCall(offline, id, "kvkcreate", "lead");

            Assert.Equal("lead", call["wsnl_outputentitylogicalname"]);
            var lead = offline.Retrieve("lead", new Guid(call.GetAttributeValue<string>("wsnl_outputentityid")), new ColumnSet(true));
            Assert.Equal("Proef B.V.", lead["companyname"]);
            Assert.Equal("000055555555", lead["wsnl_vestigingsnummer"]);
        }

        [Fact]
        public void KvkUpdateOnUpdate_UpdatesTheRecordFromTheStoredJson()
        {
            var (offline, id) = StoredDossierCall();
            var lead = new Entity("lead");
            lead["companyname"] = "Oud";
            lead["address1_city"] = "Delft";
            var leadId = offline.Create(lead);

            var call = UpdateCall(offline, id, "kvkupdate", "lead", leadId.ToString());

            Assert.Equal(leadId.ToString(), call["wsnl_outputentityid"]);
            var updated = offline.Retrieve("lead", leadId, new ColumnSet(true));
            Assert.Equal("Proef B.V.", updated["companyname"]);
            // address1_postalcode was not set on the lead before, so it can only have come from
            // the stored dossier.
            Assert.Equal("2611 AB", updated["address1_postalcode"]);
        }
    }
}
