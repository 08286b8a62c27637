/*
 * Runs the plug-in through CrmHost's ServiceProvider and PluginExecutionContext to check which
 * call records it turns away and how it reacts to missing login settings. A turned-away context
 * must leave the target's attributes untouched. An accepted one with no username or password must
 * throw and leave no call stored.
 */
using CrmHost;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Xunit;

namespace KvKPlugin.Tests
{
    /// <summary>
    /// The plug-in's gate and configuration.
    /// </summary>
    public class PluginGateTests
    {
        [Theory]
        [InlineData("another solution")]
        [InlineData("v1")]
        [InlineData("response already")]
        [InlineData("offline")]
        [InlineData("update without pre-image")]
        [InlineData("update without stored response")]
        public void RefusedContexts_DoNothing(string refusal)
        {
            // No wsCommon settings: a context that got through would raise the configuration error.
            var service = TestHost.Service(null, null, null);
            // As built, this kvkretrieve call would be accepted; each case then spoils one
            // condition.
            var target = TestHost.Call("kvkretrieve", "12345678", "");
            var context = new PluginExecutionContext("Create", target, null);
            switch (refusal)
            {
                case "another solution": target["wsnl_solution"] = "wsPostcode"; break;
                // Swaps in a version option other than the one TestHost.Call sets.
                case "v1": target["wsnl_version"] = new OptionSetValue(605780001); break;
                case "response already": target["wsnl_response"] = "{}"; break;
                case "offline": context.IsExecutingOffline = true; break;
                case "update without pre-image": context.MessageName = "Update"; break;
                // An Update whose pre-image holds no stored response.
                case "update without stored response": context = new PluginExecutionContext("Update", target, new Entity("wsnl_calls")); break;
            }
            // The count taken before Execute must match the count after it, showing that the
            // plug-in added nothing to the target.
            var before = target.Attributes.Count;

            new NORLETEC.KvK.Plugin.KvKPlugin().Execute(new ServiceProvider(service, context));

            Assert.Equal(before, target.Attributes.Count);
        }

        [Theory]
        [InlineData(null, ServerFixture.Password, "Kon geen username bepalen uit de wsnl_settings")]
        [InlineData(ServerFixture.Username, null, "Kon geen password bepalen uit de wsnl_settings")]
        public void MissingLogin_RaisesTheConfigurationErrorAndStoresNothing(string username, string password, string message)
        {
            var service = TestHost.Service(null, username, password);

            // Creating the call through the service runs the plug-in, so the error surfaces from
            // Create.
            var error = Assert.Throws<InvalidPluginExecutionException>(() => service.Create(TestHost.Call("kvkretrieve", "12345678", "")));

            Assert.Equal(message, error.Message);
            // The failed create leaves no wsnl_calls record behind.
            Assert.Empty(service.RetrieveMultiple(new QueryExpression("wsnl_calls") { ColumnSet = new ColumnSet(true) }).Entities);
        }
    }
}
