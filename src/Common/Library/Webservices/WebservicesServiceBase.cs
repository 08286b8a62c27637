/*
 * Builds a Webservicesnl client. The constructor stores the credentials, and Connect puts them
 * into a new HeaderLoginType. That header becomes the client's HeaderLogin, with
 * HeaderAuthenticate left null.
 */
using System.Xml.Serialization;
using System.ServiceModel;

namespace Common.Library.Webservices
{
    public abstract class WebservicesServiceBase 
    {
        public WebservicesServiceBase(string username, string password)
        {
            this.Username = username;

            this.Password = password;
        }

        public HeaderLoginType HeaderLoginType { get; set; }
        /// <remarks/>
        public HeaderAuthenticateType HeaderAuthenticateType { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// The SOAP address to post to; empty keeps the client's own default.
        /// </summary>
        public string Url { get; set; }


        public Webservicesnl Connect()
        {
            // Each call builds a new header from the current Username and Password. Changes made
            // to them after construction therefore apply on the next Connect, which also
            // overwrites any HeaderLoginType assigned earlier.
            HeaderLoginType = new HeaderLoginType() { username = Username, password = Password };

            Webservicesnl service = new Webservicesnl() { HeaderLogin = HeaderLoginType, HeaderAuthenticate = null };
            if (!string.IsNullOrEmpty(Url))
                service.Url = Url;

            return service;
        }
    }
}
