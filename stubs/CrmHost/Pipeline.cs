// Stand-in for Dynamics CRM's event pipeline, which is not rebuilt here: KvKPlugin is registered on
// Create and Update of wsnl_calls, pre-operation, with the pre-image "OriginalValues" on Update. The
// service provider hands out the execution context, a tracing service that writes to the console and
// an organization service factory.
using System;
using Microsoft.Xrm.Sdk;
using NORLETEC.KvK.Plugin;

namespace CrmHost
{
    /// <summary>
    /// Each Run makes a new plug-in and context and calls Execute synchronously. The context stays
    /// at Depth 1 even when the plug-in's own service calls reach Run again, where CRM raises the
    /// depth for each nested call.
    /// </summary>
    public static class Pipeline
    {
        /// <summary>
        /// Runs the registered step on the Target before the caller stores it.
        /// </summary>
        public static void Run(IOrganizationService service, string message, Entity target, Entity preImage)
        {
            new KvKPlugin().Execute(new ServiceProvider(service, new PluginExecutionContext(message, target, preImage)));
        }
    }

    public class ServiceProvider : IServiceProvider, IOrganizationServiceFactory, ITracingService
    {
        private readonly IOrganizationService service;
        private readonly IPluginExecutionContext context;

        public ServiceProvider(IOrganizationService service, IPluginExecutionContext context)
        {
            this.service = service;
            this.context = context;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPluginExecutionContext))
                return context;
            if (serviceType == typeof(ITracingService) || serviceType == typeof(IOrganizationServiceFactory))
                return this;
            return null;
        }

        /// <summary>
        /// The user id is ignored and the same service is returned, where CRM acts as the given
        /// user.
        /// </summary>
        public IOrganizationService CreateOrganizationService(Guid? userId) => service;

        public void Trace(string format, params object[] args)
        {
            Console.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }

    public class PluginExecutionContext : IPluginExecutionContext
    {
        public PluginExecutionContext(string message, Entity target, Entity preImage)
        {
            MessageName = message;
            PrimaryEntityName = target.LogicalName;
            PrimaryEntityId = target.Id;
            InputParameters["Target"] = target;
            if (preImage != null)
                PreEntityImages["OriginalValues"] = preImage;
        }

        public int Stage { get; set; } = 20;
        public IPluginExecutionContext ParentContext { get; set; }
        public int Mode { get; set; }
        public int IsolationMode { get; set; } = 2;
        public int Depth { get; set; } = 1;
        public string MessageName { get; set; }
        public string PrimaryEntityName { get; set; }
        public Guid? RequestId { get; set; }
        public string SecondaryEntityName { get; set; } = "none";
        public ParameterCollection InputParameters { get; } = new ParameterCollection();
        public ParameterCollection OutputParameters { get; } = new ParameterCollection();
        public ParameterCollection SharedVariables { get; } = new ParameterCollection();
        public Guid UserId { get; set; } = Guid.NewGuid();
        public Guid InitiatingUserId { get; set; }
        public Guid BusinessUnitId { get; set; }
        public Guid OrganizationId { get; set; }
        public string OrganizationName { get; set; } = "CrmHost";
        public Guid PrimaryEntityId { get; set; }
        public EntityImageCollection PreEntityImages { get; } = new EntityImageCollection();
        public EntityImageCollection PostEntityImages { get; } = new EntityImageCollection();
        public EntityReference OwningExtension { get; set; }
        public Guid CorrelationId { get; set; } = Guid.NewGuid();
        public bool IsExecutingOffline { get; set; }
        public bool IsOfflinePlayback { get; set; }
        public bool IsInTransaction { get; set; } = true;
        public Guid OperationId { get; set; }
        public DateTime OperationCreatedOn { get; set; } = DateTime.UtcNow;
    }
}
