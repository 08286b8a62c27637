/*
 * Supplies what the tests share: a local SOAP server on a free port, an in-memory organization
 * service seeded with settings, sample call records and dossiers, and a reader for the service's
 * update log. GetSettings keeps the first value for a repeated name, which is why Service writes
 * the per-test wsKvK values before it loads the shipped CSV. Settings whose value is null are
 * skipped, so tests can leave out any login field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Common.Library.Webservices;
using CrmHost;
using Microsoft.Xrm.Sdk;
using WebservicesNl;

namespace KvKPlugin.Tests
{
    /// <summary>
    /// The webservices.nl stand-in on a free 127.0.0.1 port, serving the register that ships with it.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Username = "tester";
        public const string Password = "secret";

        public ServerFixture()
        {
            // Port 0 lets the system pick a free loopback port; the listener is then stopped so
            // the SOAP server can bind that port itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            // The server is given the fixed login and the register.xml from the test output
            // directory.
            Server = new SoapServer(port, Username, Password, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "register.xml"));
        }

        public SoapServer Server { get; }

        public string Url { get; }

        public void Dispose() => Server.Dispose();
    }

    public static class TestHost
    {
        /// <summary>
        /// An in-memory organization service holding the given wsKvK settings, then the shipped
        /// mapping, then the wsCommon settings that are not null.
        /// </summary>
        public static OrganizationService Service(string url = null, string username = ServerFixture.Username, string password = ServerFixture.Password, params string[] kvkSettings)
        {
            var service = new OrganizationService { Log = new StringWriter() };
            // kvkSettings must hold name/value pairs, read two at a time.
            for (int i = 0; i < kvkSettings.Length; i += 2)
                Setting(service, "wsKvK", kvkSettings[i], kvkSettings[i + 1]);
            CrmHost.Program.LoadSettings(service, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wsnl_settings.csv"));
            // Null arguments write no setting, which is how tests leave out the login or the URL.
            Setting(service, "wsCommon", "username", username);
            Setting(service, "wsCommon", "password", password);
            Setting(service, "wsCommon", "webservicesoapurl", url);
            return service;
        }

        public static void Setting(IOrganizationService service, string solution, string name, string value)
        {
            if (value != null)
                CrmHost.Program.AddSetting(service, solution, name, value);
        }

        /// <summary>
        /// The attributes of the one update of a record of the entity, as the service logged it.
        /// </summary>
        public static List<string> UpdatedFields(OrganizationService service, string entityName)
        {
            // Single requires exactly one matching log line, so a second update of the entity
            // fails the test; the fields are the comma-separated list after the first colon.
            var line = service.Log.ToString().Split('\n').Single(l => l.StartsWith("updated " + entityName));
            return line.Split(':')[1].Split(',').Select(k => k.Trim()).ToList();
        }

        public static Entity Call(string method, string cocNumber, string establishmentNumber, params string[] attributes)
        {
            var call = new Entity("wsnl_calls");
            call["wsnl_solution"] = "wsKvK";
            call["wsnl_method"] = method;
            call["wsnl_version"] = new OptionSetValue(605780002);
            call["wsnl_kvkcocnumber"] = cocNumber;
            // Null leaves the establishment number off, while an empty string still sets it.
            if (establishmentNumber != null)
                call["wsnl_kvkestablishmentnumber"] = establishmentNumber;
            // Extra attributes come as name/value pairs.
            for (int i = 0; i < attributes.Length; i += 2)
                call[attributes[i]] = attributes[i + 1];
            return call;
        }

        /// <summary>
        /// A ServiceProvider built with no service or context serves as the tracing service; each
        /// read makes a new one.
        /// </summary>
        public static ITracingService Tracing => new ServiceProvider(null, null);

        /// <summary>
        /// A dossier with only what KvKLogic reads without null checks.
        /// </summary>
        public static DutchBusinessDossierV3 Dossier()
        {
            return new DutchBusinessDossierV3
            {
                dossier_number = "55555555",
                trade_name_full = "Proef B.V.",
                establishment_number = "000055555555",
                trade_names = new[] { "Proef" },
                establishment_address = new DutchBusinessFormattedAddress
                {
                    original = new DutchBusinessAddressV3 { street = "Laan", house_number = 3, house_number_addition = "b", postcode = "2611AB", city = "Delft", country = "Nederland" },
                },
                correspondence_address = new DutchBusinessFormattedAddress(),
                sbi_collection = new DutchBusinessSBICollection(),
            };
        }
    }
}
