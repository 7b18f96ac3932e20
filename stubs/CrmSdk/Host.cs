// Plain stand-in for the CRM 4.0 host that loads a plug-in: an execution context carrying the
// message, the stage and the Target, and an in-memory CRM service holding stored records.
using System;
using System.Collections.Generic;
using Microsoft.Crm.Sdk;
using Microsoft.Crm.Sdk.Query;

namespace CrmHost
{
    public class InMemoryCrmService : ICrmService
    {
        public Dictionary<Guid, BusinessEntity> Records = new Dictionary<Guid, BusinessEntity>();

        public BusinessEntity Retrieve(string entityName, Guid id, ColumnSetBase columnSet)
        {
            return Records[id];
        }
    }

    public class PluginExecutionContext : IPluginExecutionContext
    {
        public InMemoryCrmService Service = new InMemoryCrmService();

        public PluginExecutionContext(string messageName, int stage, DynamicEntity target)
        {
            MessageName = messageName;
            Stage = stage;
            InputParameters = new PropertyBag();
            InputParameters.Properties["Target"] = target;
        }

        public string MessageName { get; private set; }
        public int Stage { get; private set; }
        public PropertyBag InputParameters { get; private set; }
        public string OrganizationName { get { return "Sample"; } }
        public Guid UserId { get { return Guid.Empty; } }
        public Guid InitiatingUserId { get { return Guid.Empty; } }
        public Guid CorrelationId { get { return Guid.Empty; } }
        public DateTime CorrelationUpdatedTime { get { return DateTime.Now; } }
        public int Depth { get { return 1; } }

        /// <summary>
        /// asSystem is ignored and the same in-memory service always comes back, whereas the CRM
        /// host gives a service running as the system user when it is true.
        /// </summary>
        public ICrmService CreateCrmService(bool asSystem)
        {
            return Service;
        }
    }
}
