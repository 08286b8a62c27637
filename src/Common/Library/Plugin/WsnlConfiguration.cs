/*
 * Loads connection settings for an external web service from wsnl_settings records and reports
 * problems through Error and ErrorReason instead of throwing. Get starts from the constructor's
 * defaults, overwrites each recognised setting that has a non-empty value, and then checks that
 * credentials were found.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Library.Plugin
{
	public class WsnlConfiguration
	{
		public static WsnlConfiguration Get(IOrganizationService service)
		{
			var config = new WsnlConfiguration();
			try
			{
				// Only records whose wsnl_solution equals wsCommon are read, and only their name
				// and value columns.
				var query = new QueryByAttribute("wsnl_settings");
				query.ColumnSet = new ColumnSet(new string[] { "wsnl_name", "wsnl_value" });
				query.Attributes.AddRange(new string[] { "wsnl_solution" });
				query.Values.AddRange(new object[] { "wsCommon" });

				var all = service.RetrieveMultiple(query);
				// Names are matched case-sensitively, and unknown names are ignored; if a name
				// appears twice, the later record in result order wins.
				for (var i = 0; i < all.Entities.Count; i++)
				{
					var s = all.Entities[i].GetAttributeValue<string>("wsnl_name");
					if (all.Entities[i].Contains("wsnl_value") && all.Entities[i]["wsnl_value"] != null)
					{
						var v = all.Entities[i].GetAttributeValue<string>("wsnl_value");
						// Empty values are skipped, so the constructor default stays; for example,
						// an empty webserviceurl keeps the built-in RPC address.
						if (!string.IsNullOrEmpty(v))
						{
							// useproxy becomes true only for "true" in any letter case or for "1";
							// a value such as "yes" gives false.
							if (s == "username") config.Username = v;
							else if (s == "password") config.Password = v;
							else if (s == "webserviceurl") config.WebserviceRPCUrl =  v;
							else if (s == "webservicesoapurl") config.WebserviceSoapUrl = v;
							else if (s == "proxyaddress") config.ProxyAddress = v;
							else if (s == "useproxy") config.UseProxy = v.ToLowerInvariant() == "true" || v == "1";
						}
					}
				}

				// Username is checked first, so when both credentials are missing only the
				// username message is kept; an empty result set also ends here with Error set.
				if (string.IsNullOrEmpty(config.Username))
				{
					config.Error = true;
					config.ErrorReason = string.Format("Kon geen username bepalen uit de wsnl_settings");
				}
				else if (string.IsNullOrEmpty(config.Password))
				{
					config.Error = true;
					config.ErrorReason = string.Format("Kon geen password bepalen uit de wsnl_settings");
				}
			}
			catch (System.ServiceModel.FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault> xrm)
			{
				// Any settings read before the failure stay on the returned object.
				config.Error = true;
				config.ErrorReason = "OrganizationServiceFault while fetching wsnl_settings. Message: " + xrm.Message + ", Reason: " + xrm.Reason.ToString() + "";
			}
			catch (Exception exception)
			{
				config.Error = true;
				config.ErrorReason = "Unknown exception occured while fetching wsnl_settings. " + exception.Message;
			}

			return config;
		}

		/// <summary>
		/// WebserviceSoapUrl is not set here and stays null.
		/// </summary>
		public WsnlConfiguration()
		{
			this.Username = string.Empty;
			this.Password = string.Empty;
			this.UseProxy = false;
			this.ProxyAddress = string.Empty;
			this.WebserviceRPCUrl = "https://ws1.webservices.nl/rpc/get-simplexml/utf-8/";
		}

		public string Username { get; set; }
		public string Password { get; set; }
		public string WebserviceRPCUrl { get; set; }
		/// <summary>
		/// The SOAP client's address; empty keeps the client's own default.
		/// </summary>
		public string WebserviceSoapUrl { get; set; }
		public bool UseProxy { get; set; }
		public string ProxyAddress { get; set; }
		/// <summary>
		/// The private setters mean only Get can flag a failure; an object built with new reports
		/// no error.
		/// </summary>
		public bool Error { get; private set; }
		public string ErrorReason { get; private set; }
	}
}
