using System;
using System.Diagnostics;
using Common.Library.Models;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;

namespace Common.Library.Plugin
{
    /// <summary>
    /// An abstract class representing a Plugin.
    /// </summary>
    public abstract class WebservicesPluginBase : IPlugin
    {
        /// <summary>
        /// Check if the context is the right context to run this plugin from.
        /// </summary>
        /// <param name="context">The execution context.</param>
        public abstract bool IsValidContext(IPluginExecutionContext context);

        /// <summary>
        /// Method that executes logic of the plugin.
        /// </summary>
        /// <param name="localContext">The local context.</param>
        public abstract void ExecuteLogic(WebservicesPluginContext localContext);


        public void Execute(IServiceProvider serviceProvider)
        {
            // The stopwatch starts before the context check, but a rejected context returns early
            // and nothing is traced, so only runs that reach the logic report a duration.
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            // The context check runs before the local context is built, so a rejected message
            // never creates the organization service or queries the settings records.
            if (!IsValidContext((IPluginExecutionContext)serviceProvider.GetService(typeof(IPluginExecutionContext))))
            {
                return;
            }

            var localContext = new WebservicesPluginContext(serviceProvider);

            try
            {
                this.ExecuteLogic(localContext);
            }
            finally
            {
                // The finally block makes sure the duration is traced even when the logic throws,
                // and the exception still propagates to the platform.
                stopWatch.Stop();
                localContext.Trace(string.Format("Execute ended duration: {0}ms", stopWatch.Elapsed.TotalMilliseconds));
            }
        }

        #region Configuration

        internal eVersion getVersion(Entity currentCall)
        {
            // Any option value other than the two known ones, or a missing attribute, falls back
            // to v1.
            var versionOption = currentCall.GetAttributeValue<OptionSetValue>("wsnl_version");
            if (versionOption != null)
            {
                switch (versionOption.Value)
                {
                    case 605780001:
                        return eVersion.v1;

                    case 605780002:
                        return eVersion.v2;
                }
            }

            return eVersion.v1;
        }
        #endregion
    }
}
