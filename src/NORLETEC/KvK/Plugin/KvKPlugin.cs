/*
 * Runs requests to the Dutch business register web service, as a platform plugin driven by a call
 * record whose wsnl_solution is "wsKvK". IsValidContext accepts two cases: a version-2 Create with
 * no response yet, or an Update whose pre-image already holds a response. ExecuteLogic then routes
 * on the lower-cased wsnl_method. On Create, the handlers call the SOAP service and write the JSON
 * result, or a JSON fault, into the call's wsnl_response. The kvkcreate and kvkupdate handlers
 * then build or update an account or lead from that dossier. On Update, those two handlers skip
 * the service and re-parse the dossier stored in the pre-image's wsnl_response instead.
 */
using System;
using System.Linq;
using NORLETEC.KvK.Plugin.Logic;
using Common.Library.Models;
using Common.Library.Plugin;
using Common.Library.Webservices;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Query;


namespace NORLETEC.KvK.Plugin
{
    /// <summary>
    /// Plugin entry point; the base class supplies the WebservicesPluginContext carrying
    /// configuration, tracing and the organization service.
    /// </summary>
    public class KvKPlugin : Common.Library.Plugin.WebservicesPluginBase
    {
        /// <summary>
        /// Returns true only for the two cases the handlers can serve; every other combination of
        /// message, target and images returns false.
        /// </summary>
        public override bool IsValidContext(IPluginExecutionContext context)
        {
            // Offline execution is rejected outright, so no web service call is attempted there.
            if (context.IsExecutingOffline)
                return false;
            if (!context.InputParameters.Contains("Target") ||
                !(context.InputParameters["Target"] is Entity))
                return false;
            // The pattern checks above guarantee the target is an Entity, so this cast cannot
            // yield null.
            Entity createdCallInContext = context.InputParameters["Target"] as Entity;
            if (!createdCallInContext.Contains("wsnl_solution") ||
                createdCallInContext.GetAttributeValue<string>("wsnl_solution") != "wsKvK")
                return false;
            if (!createdCallInContext.Contains("wsnl_method") ||
                string.IsNullOrEmpty(createdCallInContext.GetAttributeValue<string>("wsnl_method")))
                return false;
            // On Create, the version is read from the target itself. A target that already carries
            // a non-empty wsnl_response is skipped, so a call created with a result is never
            // re-executed.
            if (context.MessageName == "Create")
            {
                if (getVersion(createdCallInContext) != Common.Library.Models.eVersion.v2)
                    return false;
                if (createdCallInContext.Contains("wsnl_response") &&
                    !string.IsNullOrEmpty(createdCallInContext.GetAttributeValue<string>("wsnl_response")))
                {
                    return false;
                }
                return true;
            }
            // On Update, the work relies on a response stored earlier, so the pre-image registered
            // as "OriginalValues" must exist and hold a non-empty wsnl_response.
            if (context.MessageName == "Update")
            {
                if (!context.PreEntityImages.Contains("OriginalValues") ||
                    context.PreEntityImages["OriginalValues"] == null)
                {
                    return false;
                }
                Entity preImageEntity = context.PreEntityImages["OriginalValues"];
                if (!preImageEntity.Contains("wsnl_response") ||
                    string.IsNullOrEmpty(preImageEntity.GetAttributeValue<string>("wsnl_response")))
                {
                    return false;
                }
                // Here the version is taken from the pre-image, not from the target, because an
                // update target may carry only the changed attributes.
                if (getVersion(preImageEntity) != Common.Library.Models.eVersion.v2)
                    return false;
                return true;
            }
            // Any message other than Create or Update, such as Delete, is ignored.
            return false;
        }

        /// <summary>
        /// Fails the whole operation when the configuration reports an error, using its ErrorReason
        /// as the message, before any field is read.
        /// </summary>
        public override void ExecuteLogic(WebservicesPluginContext localContext)
        {
            if (localContext.Configuration.Error)
                throw new InvalidPluginExecutionException(OperationStatus.Failed, localContext.Configuration.ErrorReason);
            Entity targetEntity = localContext.GetTargetEntityFromContext();

            // get the request method.
            string method = targetEntity.GetAttributeValue<string>("wsnl_method").ToLowerInvariant();
            
            // Do all calls
            if (localContext.Context.MessageName == "Create")
            {
                localContext.Trace(localContext.Context.MessageName + " " + method);
                // Matching is case-insensitive because the method was lower-cased, so
                // "KvKRetrieve" reaches the first case. An unlisted method does nothing. The true
                // flag tells the create and update handlers to fetch the dossier live.
                switch (method)
                {
                    case "kvkretrieve":
                        HandleKvKRetrieve(localContext,targetEntity);
                        break;
                    case "vatretrieve":
                        this.HandleVatRetrieve(localContext, targetEntity);
                        break;
                    case "addtoupdateservice":
                        this.HandleAddToUpdateService(localContext, targetEntity);
                        break;
                    case "kvkcreate":
                        this.HandleKvKCreate(localContext, true, targetEntity);
                        break;
                    case "kvkupdate":
                        this.HandleKvKUpdate(localContext, true, targetEntity);
                        break;
                }
            }
            else if (localContext.Context.MessageName == "Update")
            {
                localContext.Trace(localContext.Context.MessageName ?? "");
                // IsValidContext has already required this image for Update. Only kvkcreate and
                // kvkupdate act on Update; the retrieve and add-to-update-service methods are
                // Create-only.
                Entity preImage = localContext.Context.PreEntityImages["OriginalValues"];
                switch (method)
                {
                    case "kvkcreate":
                        this.HandleKvKCreate(localContext, false, targetEntity, preImage);
                        break;
                    case "kvkupdate":
                        this.HandleKvKUpdate(localContext, false, targetEntity, preImage);
                        break;
                }
            }
        }

        /// <summary>
        /// Fetches a dossier by CoC and establishment number and stores it as JSON in
        /// wsnl_response. Returns the dossier, or null when inputs are missing or a service fault
        /// was recorded instead. Create handlers use that null to stop.
        /// </summary>
        private DutchBusinessDossierV3 HandleKvKRetrieve(WebservicesPluginContext localContext, Entity currentCall)
        {
            // check wsnl_kvkcocnumber for company number
            if (!currentCall.Contains("wsnl_kvkcocnumber") || !currentCall.Contains("wsnl_kvkestablishmentnumber"))
                return null;
            string cocnumber = currentCall.GetAttributeValue<string>("wsnl_kvkcocnumber");
            string establishmentnumber = currentCall.GetAttributeValue<string>("wsnl_kvkestablishmentnumber");
            // Both attributes must be present, but only the CoC number must be non-empty; the
            // establishment number is passed on as it is, even when empty.
            if (string.IsNullOrEmpty(cocnumber))
                return null;
            localContext.Trace("retrieve inputparameters cocnumber: " + cocnumber + " and establishmentnumber: " + establishmentnumber);
            // The stopwatch is restarted after each step, so every trace and error message reports
            // the time of that step alone, not a running total.
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            try
            {
                // Do request
                var service = new global::KvK.Plugin.Webservices.DutchBusinessWebService(localContext.Configuration.Username, localContext.Configuration.Password) { Url = localContext.Configuration.WebserviceSoapUrl };
                localContext.Trace($"initialized service {stopWatch.Elapsed.TotalMilliseconds}ms");
                stopWatch.Restart();

                // A service failure here skips the wsnl_response assignment, and a catch block
                // below decides between rethrowing and recording a fault.
                var result = service.GetDossierV3(cocnumber, establishmentnumber);
                localContext.Trace($"Dossier retrieved {stopWatch.Elapsed.TotalMilliseconds}ms");
                stopWatch.Restart();

                // Set output field
                currentCall["wsnl_response"] = new JsonResponse<Common.Library.Webservices.DutchBusinessDossierV3>(result).ToJsonString();
                localContext.Trace($"wsnl_calls.wsnl_response record set {stopWatch.Elapsed.TotalMilliseconds}ms");
                return result;
            }
            catch (System.ServiceModel.FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault> ex)
            {
                // C# requires this derived fault type to be caught before the plain
                // FaultException. Platform faults abort the operation; they are not stored as a
                // response.
                throw new InvalidPluginExecutionException($"OrganizationServiceFault in plugin. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                // Other WCF faults are written into wsnl_response as a fault JSON instead of
                // failing the operation, and execution falls through to return null.
                HandleFaultException(localContext, currentCall, fex, stopWatch);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // SOAP faults from the service are recorded the same way, so the call record saves
                // with an error payload.
                HandleSoapException(localContext, currentCall, ex, stopWatch);
            }
            catch (Exception ex)
            {
                // Any other exception fails the plugin, with the inner exception kept for
                // diagnosis.
                throw new InvalidPluginExecutionException($"An error occurred in plug-in. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            finally
            {
                stopWatch.Stop();
            }

            // Reached only after a fault was recorded, which signals callers that no dossier is
            // available.
            return null;
        }

        /// <summary>
        /// Same flow as HandleKvKRetrieve, but the lookup needs only the CoC number and returns the
        /// VAT number result. Null means missing input or a recorded fault.
        /// </summary>
        private DutchBusinessVatNumber HandleVatRetrieve(WebservicesPluginContext localContext, Entity currentCall)
        {
            // check wsnl_kvkcocnumber for company number
            if (!currentCall.Contains("wsnl_kvkcocnumber")) return null;
            string cocnumber = currentCall.GetAttributeValue<string>("wsnl_kvkcocnumber");
            if (string.IsNullOrEmpty(cocnumber))
                return null;
            localContext.Trace("retrieve inputparameters cocnumber: " + cocnumber);
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            try
            {
                // Do request
                var service = new global::KvK.Plugin.Webservices.DutchBusinessWebService(localContext.Configuration.Username, localContext.Configuration.Password) { Url = localContext.Configuration.WebserviceSoapUrl };
                localContext.Trace($"initialized service {stopWatch.Elapsed.TotalMilliseconds}ms");
                stopWatch.Restart();

                // retrieve results
                var result = service.GetVatNumber(cocnumber);
                // The VAT result is serialized into wsnl_response just as a dossier is, inside the
                // generic JsonResponse wrapper.
                localContext.Trace($"Vat result retrieved {stopWatch.Elapsed.TotalMilliseconds}ms");
                stopWatch.Restart();

                // Set output field
                currentCall["wsnl_response"] = new JsonResponse<Common.Library.Webservices.DutchBusinessVatNumber>(result).ToJsonString();
                localContext.Trace($"wsnl_calls.wsnl_response record set {stopWatch.Elapsed.TotalMilliseconds}ms");
                return result;
            }
            catch (System.ServiceModel.FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault> ex)
            {
                throw new InvalidPluginExecutionException($"OrganizationServiceFault in plugin. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                HandleFaultException(localContext, currentCall, fex, stopWatch);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                HandleSoapException(localContext, currentCall, ex, stopWatch);
            }
            catch (Exception ex)
            {
                throw new InvalidPluginExecutionException($"An error occurred in plug-in. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            finally
            {
                stopWatch.Stop();
            }

            return null;
        }

        /// <summary>
        /// Creates an account or lead from a dossier. With iscreate true, the dossier comes from a
        /// live retrieve. With iscreate false, it comes from the JSON in the preImage's
        /// wsnl_response, so preImage must be supplied in that case.
        /// </summary>
        private void HandleKvKCreate(WebservicesPluginContext localContext, bool iscreate , Entity currentCall, Entity preImage = null)
        {
            Common.Library.Webservices.DutchBusinessDossierV3 result = null;
            if (iscreate)
            {
                // HandleKvKRetrieve has already written wsnl_response, either the dossier or a
                // fault. A null result means there is nothing to build from, so creation stops.
                result = HandleKvKRetrieve(localContext, currentCall);
                if (result == null) return;
            }

            // entity logicalname
            string entityLogicalname = currentCall.GetAttributeValue<string>("wsnl_inputentitylogicalname");
            // The comparison is case-insensitive: "Account" passes, while "contact" or an empty
            // value stops with only a trace. On the create path the response remains set either
            // way.
            if (string.IsNullOrEmpty(entityLogicalname) || !(new string[] { "account", "lead" }).Contains(entityLogicalname.ToLowerInvariant()))
            {
                localContext.Trace("wsnl_inputentitylogicalname is not account or lead");
                return;
            }

            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            try
            {
                // retrieve from json when update
                if (!iscreate)
                {
                    // On update, the dossier is taken from the pre-image's wsnl_response, which is
                    // the JSON that HandleKvKRetrieve wrote when the call was created.
                    var json = preImage.GetAttributeValue<string>("wsnl_response");
                    result = JsonResponse<Common.Library.Webservices.DutchBusinessDossierV3>.ParseJsonString(json).response;
                    localContext.Trace($"Dossier parsed from json {stopWatch.Elapsed.TotalMilliseconds}ms");
                }
                // Guards against a stored response that parses to no dossier, such as a fault
                // payload saved by an earlier failed retrieve.
                if (result == null)
                {
                    localContext.Trace("Dossier seems to be null. Stopping, unexpected!");
                    return;
                }
                stopWatch.Restart();
                // KvKLogic maps the dossier onto the chosen entity type, and its CreateCrmRecord
                // returns the new record.
                var logic = new KvKLogic(localContext.TracingService, localContext.Service, result, entityLogicalname);
                var createdEntity = logic.CreateCrmRecord();
                localContext.Trace($"Crm record created {stopWatch.Elapsed.TotalMilliseconds}ms");
                // Writing the id as a string and the logical name back to the call lets the caller
                // locate the resulting record.
                currentCall.Attributes["wsnl_outputentityid"] = createdEntity.Id.ToString();
                currentCall.Attributes["wsnl_outputentitylogicalname"] = createdEntity.LogicalName;
            }
            catch (System.ServiceModel.FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault> ex)
            {
                throw new InvalidPluginExecutionException($"OrganizationServiceFault in plugin. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // A SOAP fault is recorded in wsnl_response instead of failing the operation.
                // There is no plain FaultException catch here, so such a fault reaches the generic
                // catch and is rethrown.
                HandleSoapException(localContext, currentCall, ex, stopWatch);
                return;
            }
            catch (Exception ex)
            {
                throw new InvalidPluginExecutionException($"An error occurred in plug-in. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Mirrors HandleKvKCreate, but it applies the dossier to an existing record named by
        /// wsnl_inputentityid and wsnl_inputentitylogicalname instead of creating one.
        /// </summary>
        private void HandleKvKUpdate(WebservicesPluginContext localContext, bool iscreate, Entity currentCall, Entity preImage = null)
        {
            // Retrieve dossier from service
            Common.Library.Webservices.DutchBusinessDossierV3 result = null;
            if (iscreate)
            {
                result = HandleKvKRetrieve(localContext, currentCall);
                if (result == null) return;
            }

            // entity logicalname and id
            string entityLogicalname = currentCall.GetAttributeValue<string>("wsnl_inputentitylogicalname");
            var entityguidstring = currentCall.GetAttributeValue<string>("wsnl_inputentityid");
            Guid entityguid;
            // The id is validated before the entity name. An absent or malformed value, such as
            // "abc", stops the work with a trace, leaving any response already written by the
            // retrieve in place.
            if (!Guid.TryParse(entityguidstring, out entityguid))
            {
                localContext.Trace("wsnl_inputentityid is not a valid guid");
                return;
            }
            if (string.IsNullOrEmpty(entityLogicalname) || !(new string[] { "account", "lead" }).Contains(entityLogicalname.ToLowerInvariant()))
            {
                localContext.Trace("wsnl_inputentitylogicalname is not account or lead");
                return;
            }

            // Update, but first by changing the entities
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            try
            {
                // retrieve from json when update
                if (!iscreate)
                {
                    var json = preImage.GetAttributeValue<string>("wsnl_response");
                    result = JsonResponse<Common.Library.Webservices.DutchBusinessDossierV3>.ParseJsonString(json).response;
                    localContext.Trace($"Dossier parsed from json {stopWatch.Elapsed.TotalMilliseconds}ms");
                }
                if (result == null)
                {
                    localContext.Trace("Dossier seems to be null. Stopping, unexpected!");
                    return;
                }
                stopWatch.Restart();
                var logic = new KvKLogic(localContext.TracingService, localContext.Service, result, entityLogicalname);
                // UpdateCrmRecord receives the parsed guid, and its returned entity supplies the
                // output id and logical name below.
                var updatedEntity = logic.UpdateCrmRecord(entityguid);
                localContext.Trace($"Crm record updated {stopWatch.Elapsed.TotalMilliseconds}ms");
                currentCall.Attributes["wsnl_outputentityid"] = updatedEntity.Id.ToString();
                currentCall.Attributes["wsnl_outputentitylogicalname"] = updatedEntity.LogicalName;
            }
            catch (System.ServiceModel.FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault> ex)
            {
                throw new InvalidPluginExecutionException($"OrganizationServiceFault in plugin. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                HandleSoapException(localContext, currentCall, ex, stopWatch);
                return;
            }
            catch (Exception ex)
            {
                throw new InvalidPluginExecutionException($"An error occurred in plug-in. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Registers a CoC and establishment number pair with the service's update service. It
        /// writes a JSON wrapper holding "success" on completion, or a fault JSON on a service
        /// fault.
        /// </summary>
        private void HandleAddToUpdateService(WebservicesPluginContext localContext, Entity currentCall)
        {
            // check wsnl_kvkcocnumber for company number
            if (!currentCall.Contains("wsnl_kvkcocnumber") || !currentCall.Contains("wsnl_kvkestablishmentnumber")) return;
            string cocnumber = currentCall.GetAttributeValue<string>("wsnl_kvkcocnumber");
            string establishmentnumber = currentCall.GetAttributeValue<string>("wsnl_kvkestablishmentnumber");
            // Unlike the dossier retrieve, this requires both numbers to be non-empty.
            if (string.IsNullOrEmpty(cocnumber) || string.IsNullOrEmpty(establishmentnumber)) return;
            localContext.Trace("retrieve inputparameters cocnumber: " + cocnumber + " and establishmentnumber: " + establishmentnumber);
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            try
            {
                // Do request
                var service = new global::KvK.Plugin.Webservices.DutchBusinessWebService(localContext.Configuration.Username, localContext.Configuration.Password) { Url = localContext.Configuration.WebserviceSoapUrl };
                localContext.Trace($"initialized service {stopWatch.Elapsed.TotalMilliseconds}ms");
                stopWatch.Restart();

                // add to updateservice
                service.AddToUpdateService(cocnumber, establishmentnumber);
                // This trace runs only if AddToUpdateService returned without throwing, so a
                // success response is never written after a failure.
                localContext.Trace($"Dossier added to update service {stopWatch.Elapsed.TotalMilliseconds}ms");

                // Set output field
                currentCall["wsnl_response"] = new JsonResponse<string>("success").ToJsonString();
            }
            catch (System.ServiceModel.FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault> ex)
            {
                throw new InvalidPluginExecutionException($"OrganizationServiceFault in plugin. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                HandleFaultException(localContext, currentCall, fex, stopWatch);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                HandleSoapException(localContext, currentCall, ex, stopWatch);
            }
            catch (Exception ex)
            {
                throw new InvalidPluginExecutionException($"An error occurred in plug-in. {stopWatch.Elapsed.TotalMilliseconds}ms", ex);
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        
        /// <summary>
        /// Records a WCF fault as the call's response, tracing how long the failed step took before
        /// the fault was formatted.
        /// </summary>
        private void HandleFaultException(WebservicesPluginContext localContext, Entity currentCall, System.ServiceModel.FaultException fex, System.Diagnostics.Stopwatch stopWatch)
        {
            localContext.Trace($"FaultException: {fex.Message} {stopWatch.Elapsed.TotalMilliseconds}ms");
            stopWatch.Restart();
            // A fault with no code is stored with code "9999"; otherwise the code's Name is used,
            // so a fault coded "Client" is stored as "Client".
            this.SetFaultResponse(currentCall, fex.Code == null ? "9999" : fex.Code.Name, fex.Message);
            localContext.Trace($"wsnl_calls.wsnl_response filled with fault {stopWatch.Elapsed.TotalMilliseconds}ms");
        }

        /// <summary>
        /// Same as HandleFaultException but for SOAP exceptions, using the same "9999" fallback
        /// when the exception carries no code.
        /// </summary>
        private void HandleSoapException(WebservicesPluginContext localContext, Entity currentCall, System.Web.Services.Protocols.SoapException ex, System.Diagnostics.Stopwatch stopWatch)
        {
            localContext.Trace($"SoapException: {ex.Message} {stopWatch.Elapsed.TotalMilliseconds}ms");
            stopWatch.Restart();
            this.SetFaultResponse(currentCall, ex.Code == null ? "9999" : ex.Code.Name, ex.Message);
            localContext.Trace($"wsnl_calls.wsnl_response filled with fault {stopWatch.Elapsed.TotalMilliseconds}ms");
            return;
        }

        /// <summary>
        /// Builds a FaultResponse holding the code and message and serializes it into
        /// wsnl_response. Any dossier or earlier value in that field is overwritten.
        /// </summary>
        private void SetFaultResponse(Entity currentcall, string code, string message)
        {
            var error = new Common.Library.Models.FaultResponse()
            {
                fault = new Common.Library.Models.Fault()
                {
                    faultCode = code,
                    faultString = message,
                }
            };
            currentcall["wsnl_response"] = new Common.Library.Models.JsonResponse<FaultResponse>(error).ToJsonString();
        }
        
    }
}
