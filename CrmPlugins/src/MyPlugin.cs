/*
 * Fills in the UK address fields of account and contact records from the postcode they carry,
 * using the AddressUKNET lookup. Execute first creates and initialises a lookup object. It then
 * checks that the Target input parameter is a DynamicEntity named account or contact, sent on a
 * Create or Update message. At stage 10 it reads address1_postalcode, asks the lookup for area and
 * road data, and turns them into a city, up to three address lines and a postcode. Those values
 * are written back into the same entity object through setFieldString. The private helpers build
 * web service proxies from an authentication token, the server URL held in the registry and, for
 * the CRM service, the context's correlation data.
 */
using System;
using Microsoft.Crm.Sdk;
using Microsoft.Crm.Sdk.Query;
using Microsoft.Crm.SdkTypeProxy;
using Microsoft.Crm.SdkTypeProxy.Metadata;
using AddressUKNET;

namespace Crm.Plugins
{
    /// <summary>
    /// Plug-in that completes the address of a contact or account from its UK postcode
    /// on the Create and Update messages.
    /// </summary>
    public class MyPlugin : IPlugin
    {
        private string _secureInformation;
        private string _unsecureInformation;
        
        //the secure and unsecure configuration is saved in memory for later use
        public MyPlugin(string unsecureInfo, string secureInfo)
        {
            // The constructor takes the unsecure string first and the secure one second, so the
            // assignments run in the opposite order to the parameters to give each field its
            // matching argument.
            _secureInformation = secureInfo;
            _unsecureInformation = unsecureInfo;
        }

        public void xExecute(IPluginExecutionContext context)
        {
            // Throws an InvalidPluginExecutionException with a fixed message every time it is
            // called, so any caller sees the operation fail.
            throw new InvalidPluginExecutionException("Hello world!");
        }

        /// <summary>
        /// Executes the plug-in.
        /// </summary>
        /// <param name="context">The execution context for the plug-in.</param>
        public void Execute(IPluginExecutionContext context)
        {
            ICrmService crmService;
            string _cstrUKNETdir;

            // The lookup is created and initialised on every Execute call, before any of the
            // checks below. Records that are later filtered out still pay for this step.
            Address UKNETLookup = new Address();
            // The data folder is bin\AddressData under the application domain's base directory.
            // The path is joined by plain concatenation with no separator added, so it depends on
            // BaseDirectory ending with a backslash.
            _cstrUKNETdir = System.AppDomain.CurrentDomain.BaseDirectory + "bin\\AddressData";
            UKNETLookup.InitAddress(_cstrUKNETdir);

            // Anything other than a DynamicEntity under Target goes to the else branch below and
            // returns without creating a service.
            if (context.InputParameters.Properties.Contains("Target") && context.InputParameters.Properties["Target"] is DynamicEntity)
            {
                DynamicEntity entity = (DynamicEntity)context.InputParameters.Properties["Target"];

                // Only the account and contact entity names pass this check. Every other entity
                // returns here unchanged.
                if (entity.Name != EntityName.contact.ToString() && entity.Name != EntityName.account.ToString())
                {
                    return;
                }

                // Messages other than Create and Update return here, leaving the entity untouched.
                if (context.MessageName != "Create" && context.MessageName != "Update")
                {
                    return;
                }

                // For any other stage value no field is changed, and control drops through to the
                // service creation at the end of the method.
                if (context.Stage == 10)
                {
                    // The line variables start as empty strings because the filling loop below
                    // tests for "" to find the next free line. postcode gets no initial value
                    // because each branch assigns it before use.
                    string postcode, areadata = "", roaddata = "", city = "", line1 = "", line2 = "", line3 = "", post_code = "";
                    string[] roadfields; // Seq, wing, building, premises, street, area, locality, town, post town, post code

                    // The Update and Create branches run the same lookup and the same field
                    // writes. Update differs only by creating a service and calling Retrieve
                    // first.
                    if (context.MessageName == "Update")
                    {
                        // Create the context
                        crmService = context.CreateCrmService(false);
                                              
                        // The id is read from the property named after the entity plus "id", for
                        // example accountid, and cast to Key. An Update target must therefore
                        // carry its key under that exact name.
                        crmService.Retrieve(entity.Name, ((Key)entity.Properties[entity.Name +"id"]).Value, new AllColumns());
                        
                        switch (entity.Name)
                        {
                            case "account":
                                if (entity.Properties.Contains("address1_postalcode"))
                                {
                                    // The cast requires the postal code property to hold a string.
                                    // The value goes to the lookup exactly as entered, with no
                                    // trimming.
                                    postcode = (string)entity.Properties["address1_postalcode"];

                                    int iRetVal;
                                    bool failed;

                                    // failed records whether any of the three lookup calls
                                    // returned a non-zero code. Later calls still run after an
                                    // earlier failure, but once failed is set nothing is written
                                    // to the entity.
                                    iRetVal = UKNETLookup.SeekPostcode(postcode);
                                    failed = false;
                                    if (iRetVal != 0) { failed = true; }
                                    iRetVal = UKNETLookup.GetAreaData(ref areadata);
                                    if (iRetVal != 0) { failed = true; }
                                    else
                                    {
                                        // The city is the trimmed area data cut at its first comma
                                        // or, when there is no comma, at its first semicolon. For
                                        // area data "Town, County" the city becomes "Town". With
                                        // neither separator, the whole trimmed string is used.
                                        city = areadata.Trim();
                                        if (city.IndexOf(",") > -1) city = city.Substring(0, city.IndexOf(","));
                                        else if (city.IndexOf(";") > -1) city = city.Substring(0, city.IndexOf(";"));
                                    }

                                    iRetVal = UKNETLookup.GetRoadData(ref roaddata);
                                    if (iRetVal != 0) { failed = true; }
                                    if (!failed)
                                    {
                                        // The road data is split on commas. Element 0 becomes the
                                        // postcode, elements 1 and 2 are skipped, and from element
                                        // 3 on each non-blank element fills line1, then line2,
                                        // then line3. For "P,a,b,C,,D,E,F" this gives post_code
                                        // "P", line1 "C", line2 "D" and line3 "E, F". If the road
                                        // data has no comma, only the postcode is set and all
                                        // lines stay empty.
                                        roadfields = roaddata.Split(',');
                                        post_code = roadfields[0];
                                        for (int i = 3; i < roadfields.Length; i++) // ignore Seq, wingname, buildingname
                                        {
                                            // A field that is blank or only whitespace is skipped.
                                            // Fields that are kept are stored untrimmed, so a
                                            // leading space after a comma stays in the line.
                                            if (roadfields[i].Trim() != "")
                                            {
                                                if (line1 == "") line1 = roadfields[i];
                                                else if (line2 == "") line2 = roadfields[i];
                                                else if (line3 == "") line3 = roadfields[i];
                                                else line3 += ", " + roadfields[i];
                                            }
                                        }
                                        // The postcode written back comes from the road data and
                                        // replaces the value the user entered. Lines that stayed
                                        // empty are written as empty strings, which clears any
                                        // value they held before.
                                        setFieldString(entity, "address1_postalcode", post_code);
                                        setFieldString(entity, "address1_line1", line1);
                                        setFieldString(entity, "address1_line2", line2);
                                        setFieldString(entity, "address1_line3", line3);
                                        setFieldString(entity, "address1_city", city);
                                    }
                                }
                                break;
                            // The contact branch repeats the account steps field for field. A
                            // change to the parsing must be made in all four copies in this
                            // method.
                            case "contact":
                                if (entity.Properties.Contains("address1_postalcode"))
                                {
                                    postcode = (string)entity.Properties["address1_postalcode"];

                                    int iRetVal;
                                    bool failed;

                                    iRetVal = UKNETLookup.SeekPostcode(postcode);
                                    failed = false;
                                    if (iRetVal != 0) { failed = true; }
                                    iRetVal = UKNETLookup.GetAreaData(ref areadata);
                                    if (iRetVal != 0) { failed = true; } else
                                    {
                                        city = areadata.Trim();
                                        if (city.IndexOf(",") > -1) city = city.Substring(0, city.IndexOf(","));
                                        else if (city.IndexOf(";") > -1) city = city.Substring(0, city.IndexOf(";"));
                                    }

                                    iRetVal = UKNETLookup.GetRoadData(ref roaddata);
                                    if(iRetVal != 0) { failed = true; }
                                    if (!failed)
                                    {
                                        // Same split as the account branch: element 0 is the
                                        // postcode and the lines start at element 3.
                                        roadfields = roaddata.Split(',');
                                        post_code = roadfields[0];
                                        for (int i = 3; i < roadfields.Length; i++) // ignore Seq, wingname, buildingname
                                        {
                                            if (roadfields[i].Trim() != "")
                                            {
                                                if (line1 == "") line1 = roadfields[i];
                                                else if (line2 == "") line2 = roadfields[i];
                                                else if (line3 == "") line3 = roadfields[i];
                                                else line3 += ", " + roadfields[i];
                                            }
                                        }
                                        // Writes the same five fields as the account branch, in
                                        // the same order.
                                        setFieldString(entity, "address1_postalcode", post_code);
                                        setFieldString(entity, "address1_line1", line1);
                                        setFieldString(entity, "address1_line2", line2);
                                        setFieldString(entity, "address1_line3", line3);
                                        setFieldString(entity, "address1_city", city);
                                    }
                                }
                                break;
                            case "lead":
                                break;

                            default:
                                throw new NullReferenceException("target");
                        }
                    }
                    else if (context.MessageName == "Create")
                    {
                        // Create does the same lookup and field writes as Update but reads no
                        // record id and makes no Retrieve call.
                        switch (entity.Name)
                        {
                            case "account":
                                if (entity.Properties.Contains("address1_postalcode"))
                                {
                                    postcode = (string)entity.Properties["address1_postalcode"];

                                    int iRetVal;
                                    bool failed;

                                    iRetVal = UKNETLookup.SeekPostcode(postcode);
                                    failed = false;
                                    if (iRetVal != 0) { failed = true; }
                                    iRetVal = UKNETLookup.GetAreaData(ref areadata);
                                    if (iRetVal != 0) { failed = true; }
                                    else
                                    {
                                        city = areadata.Trim();
                                        if (city.IndexOf(",") > -1) city = city.Substring(0, city.IndexOf(","));
                                        else if (city.IndexOf(";") > -1) city = city.Substring(0, city.IndexOf(";"));
                                    }

                                    iRetVal = UKNETLookup.GetRoadData(ref roaddata);
                                    if (iRetVal != 0) { failed = true; }
                                    if (!failed)
                                    {
                                        // Road data is parsed exactly as in the Update branches.
                                        roadfields = roaddata.Split(',');
                                        post_code = roadfields[0];
                                        for (int i = 3; i < roadfields.Length; i++) // ignore Seq, wingname, buildingname
                                        {
                                            if (roadfields[i].Trim() != "")
                                            {
                                                if (line1 == "") line1 = roadfields[i];
                                                else if (line2 == "") line2 = roadfields[i];
                                                else if (line3 == "") line3 = roadfields[i];
                                                else line3 += ", " + roadfields[i];
                                            }
                                        }
                                        // As in Update, the postcode from the road data overwrites
                                        // the entered postcode and empty lines clear their fields.
                                        setFieldString(entity, "address1_postalcode", post_code);
                                        setFieldString(entity, "address1_line1", line1);
                                        setFieldString(entity, "address1_line2", line2);
                                        setFieldString(entity, "address1_line3", line3);
                                        setFieldString(entity, "address1_city", city);
                                    }
                                }
                                break;
                            case "contact":
                                if (entity.Properties.Contains("address1_postalcode"))
                                {
                                    postcode = (string)entity.Properties["address1_postalcode"];

                                    int iRetVal;
                                    bool failed;

                                    iRetVal = UKNETLookup.SeekPostcode(postcode);
                                    failed = false;
                                    if (iRetVal != 0) { failed = true; }
                                    iRetVal = UKNETLookup.GetAreaData(ref areadata);
                                    if (iRetVal != 0) { failed = true; }
                                    else
                                    {
                                        city = areadata.Trim();
                                        if (city.IndexOf(",") > -1) city = city.Substring(0, city.IndexOf(","));
                                        else if (city.IndexOf(";") > -1) city = city.Substring(0, city.IndexOf(";"));
                                    }

                                    iRetVal = UKNETLookup.GetRoadData(ref roaddata);
                                    if (iRetVal != 0) { failed = true; }
                                    if (!failed)
                                    {
                                        // Contact on Create, again the same parsing from element 3
                                        // onward.
                                        roadfields = roaddata.Split(',');
                                        post_code = roadfields[0];
                                        for (int i = 3; i < roadfields.Length; i++) // ignore Seq, wingname, buildingname
                                        {
                                            if (roadfields[i].Trim() != "")
                                            {
                                                if (line1 == "") line1 = roadfields[i];
                                                else if (line2 == "") line2 = roadfields[i];
                                                else if (line3 == "") line3 = roadfields[i];
                                                else line3 += ", " + roadfields[i];
                                            }
                                        }
                                        // The five address fields are set on the Create target for
                                        // a contact.
                                        setFieldString(entity, "address1_postalcode", post_code);
                                        setFieldString(entity, "address1_line1", line1);
                                        setFieldString(entity, "address1_line2", line2);
                                        setFieldString(entity, "address1_line3", line3);
                                        setFieldString(entity, "address1_city", city);
                                    }
                                }
                                break;
                            case "lead":
                                break;

                            default:
                                throw new NullReferenceException("target");
                        }
                    }
                }
            }
            else
            {
                return;
            }

            try
            {
                // A service is created on every path that reaches this point, including stages
                // other than 10.
                crmService = context.CreateCrmService(true);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // A SoapException is wrapped so that the platform receives an
                // InvalidPluginExecutionException whose message names the plug-in's runtime type,
                // with the original exception kept as the inner exception.
                throw new InvalidPluginExecutionException(string.Format("An error occurred in the {0} plug-in.", GetType().ToString()), ex);
            }
        }

        private void setFieldString(DynamicEntity entity, string fieldName, string value)
        {
            // When the field is absent, a new StringProperty is added. Otherwise the raw string is
            // assigned through the indexer. Either way the entity ends up with the field set to
            // value.
            if (!entity.Properties.Contains(fieldName))
            {
                entity.Properties.Add(new StringProperty(fieldName, value));
            }
            else
            {
                entity.Properties[fieldName] = value;
            }

        }

        /// <summary>
        /// Create the Crm service.
        /// </summary>
        /// <param name="context">The execution content.</param>
        /// <param name="flag">Flag specifying for the system calling context.</param>
        /// <returns>Instance of the CRM Web service.</returns>
        private CrmService CreateCrmService(IPluginExecutionContext context, bool flag)
        {
            // Create the context.
            CrmAuthenticationToken token = new CrmAuthenticationToken();
            // The token carries an authentication type of 0 and the organisation name from the
            // context, so the proxy addresses the same organisation as the running message.
            token.AuthenticationType = 0;
            token.OrganizationName = context.OrganizationName;

            // When flag is true the caller is context.UserId; when false it is InitiatingUserId.
            // The same helper can therefore act as either user.
            if (flag)
            {
                token.CallerId = context.UserId;
            }
            else
            {
                token.CallerId = context.InitiatingUserId;
            }

            CrmService service = new CrmService();
            service.CrmAuthenticationTokenValue = token;
            // Requests authenticate with the default credentials of the running process, alongside
            // the CRM token.
            service.UseDefaultCredentials = true;

            // Create the correlation token.
            CorrelationToken correlationToken = new CorrelationToken();
            // The correlation id, its update time and the depth are copied from the context, so
            // every request made through this proxy carries the current execution's correlation
            // data.
            correlationToken.CorrelationId = context.CorrelationId;
            correlationToken.CorrelationUpdatedTime = context.CorrelationUpdatedTime;
            correlationToken.Depth = context.Depth;

            // Read the server URL from the registry.
            Microsoft.Win32.RegistryKey localKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\MSCRM");
            // The URL is the ServerUrl value under HKLM SOFTWARE\Microsoft\MSCRM with
            // /2007/crmservice.asmx appended. If the key is missing, OpenSubKey returns null; if
            // the value is missing, GetValue returns null. Either way this line throws a
            // NullReferenceException.
            service.Url = localKey.GetValue("ServerUrl").ToString() + "/2007/crmservice.asmx";
            
            // The correlation token is attached only after the URL has been set, and the fully
            // configured proxy is returned to the caller.
            service.CorrelationTokenValue = correlationToken;

            return service;
        }

        /// <summary>
        /// Create the Crm Metadata service.
        /// </summary>
        /// <param name="context">The execution content.</param>
        /// <param name="flag">Flag specifying for the system calling context.</param>
        /// <returns>Instance of the CRM Web service.</returns>
        private MetadataService CreateMetadataService(IPluginExecutionContext context, bool flag)
        {
            // Create the context.
            CrmAuthenticationToken token = new CrmAuthenticationToken();
            // Builds the same token as CreateCrmService, with the same authentication type and
            // organisation name.
            token.AuthenticationType = 0;
            token.OrganizationName = context.OrganizationName;

            // Same flag rule: true uses UserId, false uses InitiatingUserId.
            if (flag)
            {
                token.CallerId = context.UserId;
            }
            else
            {
                token.CallerId = context.InitiatingUserId;
            }

            // The metadata proxy uses the token and default credentials like the CRM proxy, but no
            // correlation token is attached to it.
            MetadataService service = new MetadataService();
            service.CrmAuthenticationTokenValue = token;
            service.UseDefaultCredentials = true;

            Microsoft.Win32.RegistryKey localKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\MSCRM");
            service.Url = localKey.GetValue("ServerUrl").ToString() + "/2007/metadataservice.asmx";

            return service;
        }
    }
}
