/*
 * Runs the plugin by hand against two in-memory entities, a new account and then an existing
 * contact, and prints the address fields after each call.
 */
using System;
using Crm.Plugins;
using CrmHost;
using Microsoft.Crm.Sdk;

namespace Example
{
    /// <summary>Runs MyPlugin as CRM does: Create of an account, then Update of a stored contact.</summary>
    class Program
    {
        static void Main(string[] args)
        {
            string sPostcode = args.Length > 0 ? args[0] : "CB1 1AA";
            MyPlugin plugin = new MyPlugin("", "");

            DynamicEntity account = new DynamicEntity("account");
            account.Properties.Add(new StringProperty("address1_postalcode", sPostcode));
            plugin.Execute(new PluginExecutionContext("Create", 10, account));
            Print("Create account", account);

            Guid id = Guid.NewGuid();
            DynamicEntity contact = new DynamicEntity("contact");
            contact.Properties.Add(new KeyProperty("contactid", new Key(id)));
            contact.Properties.Add(new StringProperty("address1_postalcode", sPostcode));
            PluginExecutionContext context = new PluginExecutionContext("Update", 10, contact);
            // The contact is put in the context's service records under the same id before
            // Execute, so a lookup of that id there can find a stored record.
            context.Service.Records[id] = new DynamicEntity("contact");
            plugin.Execute(context);
            Print("Update contact", contact);
        }

        static void Print(string sTitle, DynamicEntity entity)
        {
            Console.WriteLine(sTitle + ":");
            foreach (string sField in new[] { "address1_line1", "address1_line2", "address1_line3", "address1_city", "address1_postalcode" })
                Console.WriteLine("  " + sField + " = " + (entity.Properties.Contains(sField) ? entity.Properties[sField] : ""));
        }
    }
}
