/*
 * Defines the data shapes exchanged with the ERP SOAP service. It covers the sales order header
 * and line entities with their inventory dimension, plus one message contract per request and
 * response. Each request's public fields become body members of its SOAP message. Every response
 * inherits a single result string from D365Response, which is what managers copy into the
 * operation data. Field names are kept exactly as written because they form the element names on
 * the wire.
 */
using System.ServiceModel;

namespace D365.Soap.TKS2D365ServiceGroup;

public enum NoYes { No, Yes }

public sealed class TKS2D365_AxdEntity_SalesTable
{
    public string CustAccount, SalesResponsible, SalesTaker, Transport, NumberSequenceGroup, NumberSequenceTable,
        PurchOrderFormNum, DimensionHeader, DimensionValue, TaxGroup;
    public DateTime DeliveryDate;
    public NoYes InclTax;
}

public sealed class TKS2D365_AxdEntity_SalesLine
{
    public string ItemId, SalesUnit;
    public decimal SalesQty, SalesPrice;
    /// <summary>
    /// Each line carries its site, warehouse and location in this nested object.
    /// </summary>
    public Go5_SVcls_InventDim InventDim_cls;
}

public sealed class Go5_SVcls_InventDim
{
    public string INVENTSITEID, INVENTLOCATIONID, WMSLOCATIONID;
}

[MessageContract]
public sealed class CreateSalesOrder
{
    [MessageBodyMember] public string company, text;
    [MessageBodyMember] public TKS2D365_AxdEntity_SalesTable[] header;
    [MessageBodyMember] public TKS2D365_AxdEntity_SalesLine[] lines;
}

[MessageContract] public sealed class PostInvoice { [MessageBodyMember] public string company, packingSlipId; }

[MessageContract] public sealed class PostPackingSlip { [MessageBodyMember] public string company, salesId, path; }

[MessageContract] public sealed class UpdateCustomer { [MessageBodyMember] public string custAccount, company, value; }

[MessageContract] public sealed class CreateCustomerService { [MessageBodyMember] public string company, name, address, phone; }

/// <summary>
/// Managers read only this result field, which lets one Run method serve every response type.
/// </summary>
[MessageContract]
public class D365Response
{
    [MessageBodyMember] public string result;
}

[MessageContract] public sealed class CreateSalesOrderResponse : D365Response;
[MessageContract] public sealed class PostInvoiceResponse : D365Response;
[MessageContract] public sealed class PostPackingSlipResponse : D365Response;
[MessageContract] public sealed class UpdateCustomerResponse : D365Response;
[MessageContract] public sealed class CreateCustomerServiceResponse : D365Response;
