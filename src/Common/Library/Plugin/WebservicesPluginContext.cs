using System;
using Microsoft.Xrm.Sdk;

namespace Common.Library.Plugin
{
    /// <summary>
    /// Plugin development guide: http://go.microsoft.com/fwlink/?LinkId=201576
    /// Best practices and guidance: http://go.microsoft.com/fwlink/?LinkId=196205
    /// </summary>
    public class WebservicesPluginContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebservicesPluginContext"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public WebservicesPluginContext(IServiceProvider serviceProvider)
        {
            // These services are resolved once per execution; the organization service runs as the
            // calling user, so the settings query below uses that user's privileges.
            this.TracingService = (ITracingService)serviceProvider.GetService(typeof(ITracingService));
            this.Context = (IPluginExecutionContext)serviceProvider.GetService(typeof(IPluginExecutionContext));
            this.ServiceFactory = (IOrganizationServiceFactory)serviceProvider.GetService(typeof(IOrganizationServiceFactory));
            this.Service = this.ServiceFactory.CreateOrganizationService(this.Context.UserId);

			// Configuration is loaded eagerly on every execution and never throws; callers must
			// check Error before using the credentials.
			this.Configuration = WsnlConfiguration.Get(this.Service);
		}

		public WsnlConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets the tracing service.
        /// </summary>
        /// <value>
        /// The tracing service.
        /// </value>
        public ITracingService TracingService { get; set; }

        /// <summary>
        /// Gets the plugin execution context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public IPluginExecutionContext Context { get; set; }

        /// <summary>
        /// Gets the organization service factory.
        /// </summary>
        /// <value>
        /// The service factory.
        /// </value>
        public IOrganizationServiceFactory ServiceFactory { get; set; }

        /// <summary>
        /// Gets the organization service.
        /// </summary>
        /// <value>
        /// The organization service.
        /// </value>
        public IOrganizationService Service { get; set; }

        /// <summary>
        /// Gets the target entity<see cref="Entity" /> from the execution context.
        /// </summary>
        /// <returns>The entity.</returns>
        public Entity GetTargetEntityFromContext()
        {
            // This returns null for messages whose Target is an EntityReference or absent, so
            // callers must handle null.
            if (this.Context.InputParameters.Contains("Target") &&
                this.Context.InputParameters["Target"] is Entity)
            {
                return this.Context.InputParameters["Target"] as Entity;
            }

            return null;
        }

        /// <summary>
        /// Gets the input parameter from the execution context.
        /// </summary>
        /// <typeparam name="T">Inputparameter T</typeparam>
        /// <param name="parameter">The parameter key.</param>
        /// <returns>The input paramater of specified type.</returns>
        public T GetInputParameter<T>(string parameter)
        {
            // A missing key and a value of another type both yield default(T), so a null or zero
            // result cannot tell the two apart.
            if (this.Context.InputParameters.Contains(parameter) &&
                this.Context.InputParameters[parameter] is T)
            {
                return (T)this.Context.InputParameters[parameter];
            }

            return default(T);
        }

        public void SetOuputParameter(string parameter, object value)
        {
            // The indexer overwrites any value already set for the same key.
            this.Context.OutputParameters[parameter] = value;
        }

        public T GetOutputParameter<T>(string parameter)
        {
            if (this.Context.OutputParameters.Contains(parameter) &&
                this.Context.OutputParameters[parameter] is T)
            {
                return (T)this.Context.OutputParameters[parameter];
            }

            return default(T);
        }

        /// <summary>
        /// Writes a trace message.
        /// </summary>
        /// <param name="trace">The trace.</param>
        /// <param name="args">The arguments.</param>
        public void Trace(string trace, params object[] args)
        {
            // The trace text is a format string when args are given, so literal braces in it need
            // escaping.
            this.TracingService.Trace(trace, args);
        }
    }
}
