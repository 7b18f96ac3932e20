/*
 * Drives MyPlugin through the stub CRM host. Each test builds a DynamicEntity holding
 * address1_postalcode and runs Execute with a PluginExecutionContext whose Target is that entity.
 * It then reads back the address fields the plug-in wrote into the same entity. Create on an
 * account and Update on a contact fill the address. A Delete, a lead or a postcode with no data
 * leave the entity as it was.
 */
using System;
using Crm.Plugins;
using CrmHost;
using Microsoft.Crm.Sdk;
using Xunit;

public class CrmPluginTests
{
    static DynamicEntity Entity(string sName, string sPostcode)
    {
        DynamicEntity entity = new DynamicEntity(sName);
        entity.Properties.Add(new StringProperty("address1_postalcode", sPostcode));
        return entity;
    }

    static string Field(DynamicEntity entity, string sField)
    {
        // Gives null for a field never added, where the stub's indexer would throw
        // KeyNotFoundException.
        return entity.Properties.Contains(sField) ? (string)entity.Properties[sField] : null;
    }

    [Fact]
    public void CreateOfAnAccountFillsTheAddressFromThePostcode()
    {
        // The leading space and lower case go in, and the postcode read back at the end is trimmed
        // and upper case.
        DynamicEntity account = Entity("account", " cb3 2cb");
        new MyPlugin("", "").Execute(new PluginExecutionContext("Create", 10, account));
        Assert.Equal("Ivy Court", Field(account, "address1_line1"));
        Assert.Equal("Hazel Drive", Field(account, "address1_line2"));
        Assert.Equal("Westmere", Field(account, "address1_line3"));
        Assert.Equal("CAMBRIDGE", Field(account, "address1_city"));
        Assert.Equal("CB3 2CB", Field(account, "address1_postalcode"));
    }

    [Fact]
    public void UpdateOfAContactRetrievesTheStoredRecordAndFillsTheAddress()
    {
        Guid id = Guid.NewGuid();
        DynamicEntity contact = Entity("contact", "CB1 2AB");
        contact.Properties.Add(new KeyProperty("contactid", new Key(id)));
        contact.Properties.Add(new StringProperty("address1_line3", "Old line"));
        PluginExecutionContext context = new PluginExecutionContext("Update", 10, contact);

        // No contact is stored under this id yet, so the stub Retrieve's dictionary lookup fails
        // and Execute must end in an exception. This shows that Update reads the stored record.
        Assert.ThrowsAny<Exception>(() => new MyPlugin("", "").Execute(context));

        // With a stored record under the id, the same context now succeeds.
        context.Service.Records[id] = new DynamicEntity("contact");
        new MyPlugin("", "").Execute(context);
        Assert.Equal("Beech Street", Field(contact, "address1_line1"));
        Assert.Equal("Mill End", Field(contact, "address1_line2"));
        // This premise has no third line, so "Old line" is overwritten with an empty string rather
        // than kept.
        Assert.Equal("", Field(contact, "address1_line3"));
        Assert.Equal("CAMBRIDGE", Field(contact, "address1_city"));
    }

    [Theory]
    [InlineData("Delete", "account", "CB1 1AA")]
    [InlineData("Create", "lead", "CB1 1AA")]
    [InlineData("Create", "account", "ZZ9 9ZZ")]
    public void OtherMessagesEntitiesAndUnknownPostcodesLeaveTheFields(string sMessage, string sEntity, string sPostcode)
    {
        DynamicEntity entity = Entity(sEntity, sPostcode);
        new MyPlugin("", "").Execute(new PluginExecutionContext(sMessage, 10, entity));
        // Nothing is touched: the postcode is not normalised and no address field is added.
        Assert.Equal(sPostcode, Field(entity, "address1_postalcode"));
        Assert.Null(Field(entity, "address1_line1"));
        Assert.Null(Field(entity, "address1_city"));
    }
}
