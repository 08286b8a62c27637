// Stand-in for Dynamics CRM's organization service, which is not rebuilt here: an in-memory record
// store with the members the plug-in calls. Creating or updating a wsnl_calls record runs KvKPlugin
// first, as CRM runs its registered pre-operation step (see Pipeline.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using Common.Library.Logic;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace CrmHost
{
    /// <summary>
    /// Keeps records in memory, one list per entity name with names matched without regard to case,
    /// and returns copies made by Select. Create and Update of wsnl_calls run the plug-in before
    /// storing, so the plug-in's changes to the Target are what gets saved.
    /// </summary>
    public class OrganizationService : IOrganizationService
    {
        private readonly Dictionary<string, List<Entity>> records = new Dictionary<string, List<Entity>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Where each stored create and update is reported; null reports nothing.
        /// </summary>
        public TextWriter Log { get; set; }

        public Guid Create(Entity entity)
        {
            if (entity.LogicalName == WsnlCallsLogic.EntityLogicalName)
                Pipeline.Run(this, "Create", entity, null);

            var idAttribute = entity.LogicalName + "id";
            // No existing record is looked for, so creating with an id already stored adds a
            // second record; CRM refuses a duplicate key instead.
            var id = entity.Id != Guid.Empty ? entity.Id
                : entity.GetAttributeValue<Guid?>(idAttribute) ?? Guid.NewGuid();
            var record = new Entity(entity.LogicalName, id);
            foreach (var attribute in entity.Attributes.Where(a => a.Value != null))
                record[attribute.Key] = attribute.Value;
            record[idAttribute] = id;
            Records(entity.LogicalName).Add(record);
            Log?.WriteLine("created {0} {1}", entity.LogicalName, id);
            return id;
        }

        public Entity Retrieve(string entityName, Guid id, ColumnSet columnSet)
        {
            return Select(Find(entityName, id), columnSet);
        }

        public void Update(Entity entity)
        {
            var record = Find(entity.LogicalName, entity.Id);
            if (entity.LogicalName == WsnlCallsLogic.EntityLogicalName)
                Pipeline.Run(this, "Update", entity, Select(record, new ColumnSet(true)));

            foreach (var attribute in entity.Attributes)
            {
                if (attribute.Value == null)
                    record.Attributes.Remove(attribute.Key);
                else
                    record[attribute.Key] = attribute.Value;
            }
            Log?.WriteLine("updated {0} {1}: {2}", entity.LogicalName, entity.Id, string.Join(", ", entity.Attributes.Keys));
        }

        public EntityCollection RetrieveMultiple(QueryBase query)
        {
            string entityName;
            ColumnSet columns;
            var conditions = new List<ConditionExpression>();
            if (query is QueryExpression expression)
            {
                entityName = expression.EntityName;
                columns = expression.ColumnSet;
                // Only the top-level conditions are read, and every one must match.
                // Criteria.FilterOperator, nested filters, orders and paging are ignored here,
                // while CRM honours them.
                conditions.AddRange(expression.Criteria.Conditions);
            }
            else if (query is QueryByAttribute byAttribute)
            {
                entityName = byAttribute.EntityName;
                columns = byAttribute.ColumnSet;
                for (int i = 0; i < byAttribute.Attributes.Count; i++)
                    conditions.Add(new ConditionExpression(byAttribute.Attributes[i], ConditionOperator.Equal, byAttribute.Values[i]));
            }
            else
            {
                throw new NotSupportedException(query.GetType().Name);
            }

            var result = new EntityCollection { EntityName = entityName };
            result.Entities.AddRange(Records(entityName)
                .Where(record => conditions.All(condition => Matches(record, condition)))
                .Select(record => Select(record, columns)));
            return result;
        }

        /// <summary>
        /// Text compares without regard to case, as CRM does.
        /// </summary>
        private static bool Matches(Entity record, ConditionExpression condition)
        {
            var value = record.Contains(condition.AttributeName) ? record[condition.AttributeName] : null;
            var wanted = condition.Values.FirstOrDefault();
            // For values that are not text, only Equal is evaluated; any other operator gives
            // false, where CRM would compare the values.
            if (!(value is string text) || !(wanted is string pattern))
                return condition.Operator == ConditionOperator.Equal && Equals(value, wanted);

            switch (condition.Operator)
            {
                case ConditionOperator.Equal:
                    return string.Equals(text, pattern, StringComparison.OrdinalIgnoreCase);
                case ConditionOperator.BeginsWith:
                    return text.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
                case ConditionOperator.EndsWith:
                    return text.EndsWith(pattern, StringComparison.OrdinalIgnoreCase);
                case ConditionOperator.Like:
                    var regex = "^" + string.Join(".*", pattern.Split('%').Select(Regex.Escape)) + "$";
                    return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                default:
                    throw new NotSupportedException(condition.Operator.ToString());
            }
        }

        /// <summary>
        /// A copy of the record with the requested columns that hold a value.
        /// </summary>
        private static Entity Select(Entity record, ColumnSet columns)
        {
            var copy = new Entity(record.LogicalName, record.Id);
            foreach (var attribute in record.Attributes)
            {
                if (columns.AllColumns || columns.Columns.Contains(attribute.Key))
                    copy[attribute.Key] = attribute.Value;
            }
            return copy;
        }

        private List<Entity> Records(string entityName)
        {
            if (!records.TryGetValue(entityName, out var list))
                records[entityName] = list = new List<Entity>();
            return list;
        }

        private Entity Find(string entityName, Guid id)
        {
            var record = Records(entityName).FirstOrDefault(r => r.Id == id);
            if (record == null)
            {
                var fault = new OrganizationServiceFault { Message = $"{entityName} With Id = {id} Does Not Exist" };
                throw new FaultException<OrganizationServiceFault>(fault, fault.Message);
            }
            return record;
        }

        /// <summary>
        /// Delete, Execute, Associate and Disassociate always throw NotSupportedException here; CRM
        /// carries them out.
        /// </summary>
        public void Delete(string entityName, Guid id) => throw new NotSupportedException();

        public OrganizationResponse Execute(OrganizationRequest request) => throw new NotSupportedException();

        public void Associate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities) => throw new NotSupportedException();

        public void Disassociate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities) => throw new NotSupportedException();
    }
}
