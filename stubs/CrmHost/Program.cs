// The CRM host stand-in's console: loads wsnl_settings records from CSV files, then reads commands,
// one a line, from standard input and runs them against the in-memory organization service.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace CrmHost
{
    /// <summary>
    /// Settings are loaded before Log is set, so they are not reported. Each command line is
    /// matched by one regular expression, turned into an Entity whose values Value converts, and
    /// sent to the service, where creating or updating wsnl_calls runs the plug-in. Plug-in errors,
    /// malformed lines and service faults are printed and the loop goes on, while any other
    /// exception ends the program.
    /// </summary>
    public static class Program
    {
        private const string Usage = "commands: create ENTITY name=value ... | update ENTITY ID name=value ... | get ENTITY ID | list ENTITY";

        public static int Main(string[] args)
        {
            var service = new OrganizationService();
            foreach (var file in args)
                LoadSettings(service, file);
            service.Log = Console.Out;

            Console.WriteLine(Usage);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                try
                {
                    Run(service, line);
                }
                catch (InvalidPluginExecutionException exception)
                {
                    // CRM shows the plug-in's error to the user; nothing is stored.
                    Console.WriteLine("error: " + exception.Message);
                }
                catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is System.ServiceModel.FaultException)
                {
                    Console.WriteLine("error: " + exception.Message);
                }
            }

            return 0;
        }

        /// <summary>
        /// Each line after the header holds wsnl_solution,wsnl_name,wsnl_value.
        /// </summary>
        public static void LoadSettings(IOrganizationService service, string file)
        {
            foreach (var line in File.ReadAllLines(file).Skip(1).Where(l => l.Trim().Length > 0))
            {
                var columns = line.Split(new[] { ',' }, 3);
                AddSetting(service, columns[0].Trim(), columns[1].Trim(), columns.Length > 2 ? columns[2].Trim() : null);
            }
        }

        public static void AddSetting(IOrganizationService service, string solution, string name, string value)
        {
            var setting = new Entity("wsnl_settings");
            setting["wsnl_solution"] = solution;
            setting["wsnl_name"] = name;
            setting["wsnl_value"] = value;
            service.Create(setting);
        }

        private static void Run(IOrganizationService service, string line)
        {
            var command = Regex.Match(line, @"^(\w+)\s+(\w+)(?:\s+([0-9a-fA-F-]{36}))?((?:\s+\w+=(?:""[^""]*""|\S*))*)\s*$");
            if (!command.Success)
                throw new FormatException("malformed line; " + Usage);

            var entityName = command.Groups[2].Value;
            var hasId = command.Groups[3].Success;
            var entity = new Entity(entityName, hasId ? new Guid(command.Groups[3].Value) : Guid.Empty);
            foreach (Match pair in Regex.Matches(command.Groups[4].Value, @"(\w+)=(""[^""]*""|\S*)"))
                entity[pair.Groups[1].Value] = Value(entityName, pair.Groups[1].Value, pair.Groups[2].Value.Trim('"'));

            switch (command.Groups[1].Value + (hasId ? " id" : ""))
            {
                case "create":
                    Console.WriteLine(service.Create(entity));
                    break;
                case "update id":
                    service.Update(entity);
                    break;
                case "get id":
                    var record = service.Retrieve(entityName, entity.Id, new ColumnSet(true));
                    foreach (var attribute in record.Attributes.OrderBy(a => a.Key))
                        Console.WriteLine("  {0} = {1}", attribute.Key, Text(attribute.Value));
                    break;
                case "list":
                    var all = service.RetrieveMultiple(new QueryExpression(entityName) { ColumnSet = new ColumnSet(true) });
                    foreach (var found in all.Entities)
                    {
                        var name = new[] { "name", "companyname", "wsnl_name" }.FirstOrDefault(found.Contains);
                        Console.WriteLine(name == null ? found.Id.ToString() : found.Id + " " + Text(found[name]));
                    }
                    break;
                default:
                    throw new FormatException("unknown command; " + Usage);
            }
        }

        /// <summary>
        /// A value is text; "option:N" gives an option set value, the record's own id attribute a
        /// Guid, and an empty value null, which clears the attribute on update.
        /// </summary>
        private static object Value(string entityName, string name, string text)
        {
            if (text.Length == 0)
                return null;
            if (text.StartsWith("option:"))
                return new OptionSetValue(int.Parse(text.Substring(7), CultureInfo.InvariantCulture));
            if (name == entityName + "id")
                return new Guid(text);
            return text;
        }

        private static string Text(object value)
        {
            switch (value)
            {
                case OptionSetValue option:
                    return option.Value.ToString(CultureInfo.InvariantCulture);
                case Money money:
                    return money.Value.ToString(CultureInfo.InvariantCulture);
                case EntityReference reference:
                    return reference.Id.ToString();
                case DateTime date:
                    return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(value);
            }
        }
    }
}
