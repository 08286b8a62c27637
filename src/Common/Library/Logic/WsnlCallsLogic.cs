/*
 * Reads and writes records of the wsnl_calls entity, which keep the solution, method name,
 * parameters, page, version and JSON-serialized response of a web service call.
 * GetResponseFromCall fetches only the response column and turns it back into a JsonResponse<T>,
 * while CreateResponseCall wraps data in a JsonResponse<T>, serializes it and saves a new record.
 */
using Common.Library.Models;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Common.Library.Logic
{
    public class WsnlCallsLogic : BaseLogic
    {
        public const string EntityLogicalName = "wsnl_calls";

        #region Fields
        public const string Field_Response = "wsnl_response";
        public const string Field_Name = "wsnl_name";
        public const string Field_Method = "wsnl_method";
        public const string Field_Solution = "wsnl_solution";
        public const string Field_Parameters = "wsnl_parameters";
        public const string Field_Version = "wsnl_version";
        public const string Field_Page = "wsnl_page";
        public const string Field_callsid = "wsnl_callsid";
        public const string Field_InputEntityLogicalName = "wsnl_inputentitylogicalname";
        public const string Field_InputEntityId = "wsnl_inputentityid";
        public const string Field_OutputEntityLogicalName = "wsnl_outputentitylogicalname";
        public const string Field_OutputEntityId = "wsnl_outputentityid";
        #endregion

        public WsnlCallsLogic(ITracingService tracingService, IOrganizationService service) : base(tracingService, service) { }

        public JsonResponse<T> GetResponseFromCall<T>(System.Guid id) where T : class
        {
            // Only the response column is requested, keeping the retrieved record small.
            var record = Service.Retrieve(WsnlCallsLogic.EntityLogicalName, id, new ColumnSet(WsnlCallsLogic.Field_Response));

            // A missing or empty response returns null instead of parsing an empty string.
            if (record == null || string.IsNullOrEmpty(record.GetAttributeValue<string>(Field_Response)))
                return null;

            return JsonResponse<T>.ParseJsonString(record.GetAttributeValue<string>(Field_Response));
        }

        public Entity CreateResponseCall<T>(string solution, string call, string parameters, int page, eVersion version, T data
            ) where T : class
        {
            Entity wsnl_call = new Entity(EntityLogicalName);

            wsnl_call.Attributes.Add(Field_Solution, solution);
            wsnl_call.Attributes.Add(Field_Name, call);
            // The call string is stored as both the name and the method.
            wsnl_call.Attributes.Add(WsnlCallsLogic.Field_Method, call);
            wsnl_call.Attributes.Add(WsnlCallsLogic.Field_Parameters, parameters);
            // The option value is the enum's integer added to 605780000; an enum value of 2 is
            // stored as 605780002.
            wsnl_call.Attributes.Add(WsnlCallsLogic.Field_Version, new OptionSetValue(605780000 + (int)version));
            wsnl_call.Attributes.Add(WsnlCallsLogic.Field_Page, page);

            // With null data the record is created without a response column.
            if (data != null)
            {
                var response = new JsonResponse<T>(data);
                wsnl_call.Attributes.Add(WsnlCallsLogic.Field_Response, response.ToJsonString());
            }

            wsnl_call.Id = Service.Create(wsnl_call);

            //To link to the web service, add the id of the wss_call to the web service entity
            wsnl_call.Attributes.Add(WsnlCallsLogic.Field_callsid, wsnl_call.Id);

            return wsnl_call;
        }

    }
}
