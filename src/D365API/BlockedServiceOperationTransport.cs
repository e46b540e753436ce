/*
 * Stands in for the SOAP transport during the smoke test, so any operation that reaches it fails
 * with InvalidOperationException instead of contacting the ERP. Program registers it as
 * ID365ServiceOperationTransport only when --create-uat is absent.
 */
using D365.Soap.TKS2D365ServiceGroup;
using D365Library.Operations;

namespace D365API;

internal sealed class BlockedServiceOperationTransport : ID365ServiceOperationTransport, ICreateSalesOrderTransport
{
    public CreateSalesOrderResponse Create(CreateSalesOrder request) =>
        throw new InvalidOperationException("Smoke test cannot create a sales order.");

    public PostInvoiceResponse PostInvoice(PostInvoice request) =>
        throw new InvalidOperationException("Smoke test cannot post an invoice.");

    public PostPackingSlipResponse PostPackingSlip(PostPackingSlip request) =>
        throw new InvalidOperationException("Smoke test cannot post a packing slip.");

    public UpdateCustomerResponse UpdateCustomer(UpdateCustomer request) =>
        throw new InvalidOperationException("Smoke test cannot update a customer.");

    /// <summary>
    /// Returns a faulted task rather than throwing, so the exception surfaces when the caller
    /// awaits it, not at the call itself.
    /// </summary>
    public Task<CreateCustomerServiceResponse> CreateCustomerAsync(CreateCustomerService request) =>
        Task.FromException<CreateCustomerServiceResponse>(new InvalidOperationException("Smoke test cannot create a customer."));
}
