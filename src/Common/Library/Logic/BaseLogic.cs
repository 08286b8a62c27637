namespace Common.Library.Logic
{
    using Microsoft.Xrm.Sdk;

    public abstract class BaseLogic
    {
        internal ITracingService TracingService { get; set; }
        internal IOrganizationService Service { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseLogic"/> class.
        /// </summary>
        /// <param name="tracingService">The tracing service.</param>
        /// <param name="service">The service.</param>
        public BaseLogic(ITracingService tracingService, IOrganizationService service)
        {
            // Both services are stored as given and are never null-checked, so derived logic fails
            // on first use if either is missing.
            this.TracingService = tracingService;
            this.Service = service;
        }
    }
}
