/*
 * Forwards each call to a service object got from the base class's Connect, which is called again
 * in every method, and passes the dossier and establishment numbers through unchanged, returning
 * the service's result as is.
 */
using Common.Library.Webservices;

namespace KvK.Plugin.Webservices
{
    public class DutchBusinessWebService : WebservicesServiceBase
    {
        /// <summary>
        /// The credentials go only to the base constructor; this class keeps no field of its own.
        /// </summary>
        public DutchBusinessWebService(string username, string password) : base(username, password) { }

        public DutchBusinessDossierV3 GetDossierV3(string dossiernumber, string establishmentNumber)
        {
            var service = Connect();
            return service.dutchBusinessGetDossierV3(dossiernumber, establishmentNumber);
        }

        public DutchBusinessVatNumber GetVatNumber(string dossiernumber)
        {
            var service = Connect();
            return service.dutchBusinessGetVatNumber(dossiernumber);
        }

        /// <summary>
        /// Nothing is returned, and with no try or catch here any failure from the remote call
        /// reaches the caller.
        /// </summary>
        public void AddToUpdateService(string dossiernumber, string establishmentNumber)
        {
            var service = Connect();
            service.dutchBusinessUpdateAddDossier(dossiernumber, establishmentNumber);
        }
    }
}
