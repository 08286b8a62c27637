// Stand-in for the webservices.nl SOAP server, which can't be had here: a small HttpListener on
// 127.0.0.1 that answers dutchBusinessGetDossierV3, dutchBusinessGetVatNumber and
// dutchBusinessUpdateAddDossier (SOAP 1.1, document/literal, wrapped) from the register in an XML
// data file, after checking the HeaderLogin header. Unknown numbers and a wrong login give SOAP faults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace WebservicesNl
{
    /// <summary>
    /// Loads the register once in the constructor and answers on one background thread, one request
    /// at a time. Dispose closes the listener, which makes GetContext throw and ends that thread.
    /// Faults go out with status 500 in the same kind of envelope as answers, and UpdateList is
    /// written under a lock.
    /// </summary>
    public class SoapServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ws = "http://www.webservices.nl/soap/";

        private readonly HttpListener listener = new HttpListener();
        private readonly string username;
        private readonly string password;
        private readonly XElement register;

        /// <summary>
        /// Dossier and establishment numbers added by dutchBusinessUpdateAddDossier, in order.
        /// </summary>
        public List<string> UpdateList { get; } = new List<string>();

        public SoapServer(int port, string username, string password, string registerPath)
        {
            this.username = username;
            this.password = password;
            register = XDocument.Load(registerPath).Root;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                XElement answer;
                try
                {
                    answer = Answer(XDocument.Load(context.Request.InputStream));
                }
                catch (SoapFault fault)
                {
                    context.Response.StatusCode = 500;
                    answer = new XElement(Soap + "Fault",
                        new XElement("faultcode", "SOAP-ENV:" + fault.Code),
                        new XElement("faultstring", fault.Message));
                }

                var envelope = new XElement(Soap + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "SOAP-ENV", Soap),
                    new XAttribute("xmlns", Ws),
                    new XElement(Soap + "Body", answer));
                var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private XElement Answer(XDocument request)
        {
            var login = request.Descendants(Ws + "HeaderLogin").FirstOrDefault();
            if (login == null || (string)login.Element(Ws + "username") != username || (string)login.Element(Ws + "password") != password)
                throw new SoapFault("Server.Authentication.InvalidCredentials", "Invalid username and/or password.");

            var call = request.Descendants(Soap + "Body").Elements().First();
            string dossierNumber = (string)call.Element(Ws + "dossier_number");
            string establishmentNumber = (string)call.Element(Ws + "establishment_number");
            var response = new XElement(Ws + (call.Name.LocalName + "Response"));

            switch (call.Name.LocalName)
            {
                case "dutchBusinessGetDossierV3":
                    response.Add(new XElement(Ws + "out", FindDossier(dossierNumber, establishmentNumber).Elements()));
                    break;
                case "dutchBusinessGetVatNumber":
                    var vat = register.Elements(Ws + "vat").FirstOrDefault(v => (string)v.Element(Ws + "dossier_number") == dossierNumber);
                    if (vat == null || string.IsNullOrEmpty((string)vat.Element(Ws + "vat_number")))
                        throw NotFound(dossierNumber);
                    response.Add(new XElement(Ws + "out", vat.Elements()));
                    break;
                case "dutchBusinessUpdateAddDossier":
                    var dossier = FindDossier(dossierNumber, establishmentNumber);
                    var entry = dossierNumber + " " + (string)dossier.Element(Ws + "establishment_number");
                    lock (UpdateList)
                        UpdateList.Add(entry);
                    Console.WriteLine("Added to the update list: " + entry);
                    break;
                default:
                    throw new SoapFault("Client.Method", "Unknown method " + call.Name.LocalName);
            }

            return response;
        }

        /// <summary>
        /// An empty establishment number gives the company's main establishment.
        /// </summary>
        private XElement FindDossier(string dossierNumber, string establishmentNumber)
        {
            var dossier = register.Elements(Ws + "dossier").FirstOrDefault(d =>
                (string)d.Element(Ws + "dossier_number") == dossierNumber &&
                (string.IsNullOrEmpty(establishmentNumber)
                    ? (bool?)d.Element(Ws + "indication_main_establishment") == true
                    : (string)d.Element(Ws + "establishment_number") == establishmentNumber));
            if (dossier == null)
                throw NotFound(dossierNumber + " " + establishmentNumber);
            return dossier;
        }

        private static SoapFault NotFound(string what)
        {
            return new SoapFault("Server.Data.NotFound", "No data found for " + what.Trim());
        }

        private class SoapFault : Exception
        {
            public string Code { get; }

            public SoapFault(string code, string message) : base(message)
            {
                Code = code;
            }
        }
    }
}
