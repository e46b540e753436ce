/*
 * Defines the error codes, the event and failure records passed to tracking and error storage, and
 * the WCF service contract that one transport channel implements for every operation.
 */
using D365.Soap.TKS2D365ServiceGroup;
using System.ServiceModel;

namespace D365Library.Operations;

/// <summary>
/// None must stay first so that it is the default, because managers treat only None as success.
/// </summary>
public enum D365ErrorCode { None, ValidationFailed, ServiceFailed }

public sealed record D365OperationEvent(Guid CorrelationId, string Operation, D365ErrorCode ErrorCode, int Attempts, string Message);

public sealed record D365OperationFailure(Guid CorrelationId, string Operation, D365ErrorCode ErrorCode, string Message);

public interface ID365OperationTracker
{
    void Record(D365OperationEvent operationEvent);
}

public interface ID365OperationErrorStore
{
    void Save(D365OperationFailure failure);
}

[ServiceContract]
public interface ICreateSalesOrderTransport
{
    /// <summary>
    /// Name fixes the SOAP operation name to CreateSalesOrder even though the method is called
    /// Create.
    /// </summary>
    [OperationContract(Name = "CreateSalesOrder")]
    CreateSalesOrderResponse Create(CreateSalesOrder request);
}

/// <summary>One registered transport serves every manager.</summary>
[ServiceContract]
public interface ID365ServiceOperationTransport : ICreateSalesOrderTransport
{
    [OperationContract] PostInvoiceResponse PostInvoice(PostInvoice request);
    [OperationContract] PostPackingSlipResponse PostPackingSlip(PostPackingSlip request);
    [OperationContract] UpdateCustomerResponse UpdateCustomer(UpdateCustomer request);
    /// <summary>
    /// The wire name CreateCustomerService differs from the method name, and the Task return makes
    /// this operation awaitable.
    /// </summary>
    [OperationContract(Name = "CreateCustomerService")]
    Task<CreateCustomerServiceResponse> CreateCustomerAsync(CreateCustomerService request);
}
