// Stand-in for the CRM 4.0 SDK (microsoft.crm.sdk and microsoft.crm.sdktypeproxy), which can't be
// had here: only the types and members that MyPlugin names, in the namespaces it uses.
using System;
using System.Collections.Generic;
using Microsoft.Crm.Sdk.Query;

namespace Microsoft.Crm.Sdk
{
    public interface IPlugin
    {
        void Execute(IPluginExecutionContext context);
    }

    public interface IPluginExecutionContext
    {
        string MessageName { get; }
        int Stage { get; }
        PropertyBag InputParameters { get; }
        string OrganizationName { get; }
        Guid UserId { get; }
        Guid InitiatingUserId { get; }
        Guid CorrelationId { get; }
        DateTime CorrelationUpdatedTime { get; }
        int Depth { get; }
        ICrmService CreateCrmService(bool asSystem);
    }

    /// <summary>
    /// Only Retrieve is declared here, while the SDK's ICrmService also has Create, Update, Delete,
    /// Execute, Fetch and RetrieveMultiple.
    /// </summary>
    public interface ICrmService
    {
        BusinessEntity Retrieve(string entityName, Guid id, ColumnSetBase columnSet);
    }

    public class InvalidPluginExecutionException : Exception
    {
        public InvalidPluginExecutionException(string message) : base(message) { }
        public InvalidPluginExecutionException(string message, Exception inner) : base(message, inner) { }
    }

    public abstract class Property
    {
        public string Name;
        public abstract object RawValue { get; set; }
    }

    public class StringProperty : Property
    {
        public string Value;
        public StringProperty(string name, string value) { Name = name; Value = value; }
        public override object RawValue { get { return Value; } set { Value = (string)value; } }
    }

    public class Key
    {
        public Guid Value;
        public Key(Guid value) { Value = value; }
    }

    public class KeyProperty : Property
    {
        public Key Value;
        public KeyProperty(string name, Key value) { Name = name; Value = value; }
        public override object RawValue { get { return Value; } set { Value = (Key)value; } }
    }

    /// <summary>Properties by name; the indexer reads and writes a property's value.</summary>
    public class PropertyCollection
    {
        private readonly Dictionary<string, Property> props = new Dictionary<string, Property>();

        public bool Contains(string name) { return props.ContainsKey(name); }
        public void Add(Property property) { props.Add(property.Name, property); }
        public object this[string name]
        {
            get { return props[name].RawValue; }
            set { props[name].RawValue = value; }
        }
    }

    public class PropertyBagDictionary : Dictionary<string, object>
    {
        public bool Contains(string name) { return ContainsKey(name); }
    }

    public class PropertyBag
    {
        public PropertyBagDictionary Properties = new PropertyBagDictionary();
    }

    public class BusinessEntity
    {
    }

    public class DynamicEntity : BusinessEntity
    {
        public string Name;
        public PropertyCollection Properties = new PropertyCollection();
        public DynamicEntity(string name) { Name = name; }
    }

    public class CrmAuthenticationToken
    {
        public int AuthenticationType;
        public string OrganizationName;
        public Guid CallerId;
    }

    public class CorrelationToken
    {
        public Guid CorrelationId;
        public DateTime CorrelationUpdatedTime;
        public int Depth;
    }
}

namespace Microsoft.Crm.Sdk.Query
{
    public abstract class ColumnSetBase
    {
    }

    public class AllColumns : ColumnSetBase
    {
    }
}

namespace Microsoft.Crm.SdkTypeProxy
{
    /// <summary>
    /// Only three entity names here, while the SDK's EntityName lists every CRM entity.
    /// </summary>
    public enum EntityName { account, contact, lead }

    /// <summary>The CRM web service client; MyPlugin only sets these.</summary>
    public class CrmService
    {
        public Microsoft.Crm.Sdk.CrmAuthenticationToken CrmAuthenticationTokenValue;
        public Microsoft.Crm.Sdk.CorrelationToken CorrelationTokenValue;
        public bool UseDefaultCredentials;
        public string Url;
    }
}

namespace Microsoft.Crm.SdkTypeProxy.Metadata
{
    public class MetadataService
    {
        public Microsoft.Crm.Sdk.CrmAuthenticationToken CrmAuthenticationTokenValue;
        public bool UseDefaultCredentials;
        public string Url;
    }
}
