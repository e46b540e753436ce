/*
 * Both manager interfaces are served by one class that turns each call into a validated, tracked
 * transport call. Each public method checks its required strings and hands a transport call to
 * Run. Run fills an operation data object, records the outcome to the tracker, reports failures to
 * the optional error store, and wraps the data in an ApiResponse. The synchronous methods block on
 * Run's task through .Result, while CreateCustomerAsync returns that task directly.
 */
using D365.Soap.TKS2D365ServiceGroup;
using D365Library.Models;
using D365Library.Operations;

namespace D365Library.Managers;

public interface IWarehourseMgrServiceManager
{
    ApiResponse<CreateSalesOrderData> CreateSalesOrder(string company, TKS2D365_AxdEntity_SalesTable[] header, TKS2D365_AxdEntity_SalesLine[] lines, string text);
}

public interface ITks2D365ServiceManager
{
    ApiResponse<ServiceOperationData> PostInvoice(string company, string packingSlipId);
    ApiResponse<ServiceOperationData> PostPackingSlip(string company, string salesId, string path);
    ApiResponse<ServiceOperationData> UpdateCustomer(string custAccount, string company, string value);
    Task<ApiResponse<ServiceOperationData>> CreateCustomerAsync(string company, string name, string address, string phone);
}

internal sealed class D365ServiceManager(ID365ServiceOperationTransport transport, ID365OperationTracker tracker, ID365OperationErrorStore errorStore = null)
    : IWarehourseMgrServiceManager, ITks2D365ServiceManager
{
    /// <summary>
    /// Validation also requires at least one header row and one line, so empty arrays fail without
    /// a service call.
    /// </summary>
    public ApiResponse<CreateSalesOrderData> CreateSalesOrder(string company, TKS2D365_AxdEntity_SalesTable[] header, TKS2D365_AxdEntity_SalesLine[] lines, string text) =>
        Run<CreateSalesOrderData>("CreateSalesOrder", Given(company) && header.Length > 0 && lines.Length > 0,
            async () => transport.Create(new() { company = company, header = header, lines = lines, text = text })).Result;

    public ApiResponse<ServiceOperationData> PostInvoice(string company, string packingSlipId) =>
        Run<ServiceOperationData>("PostInvoice", Given(company, packingSlipId),
            async () => transport.PostInvoice(new() { company = company, packingSlipId = packingSlipId })).Result;

    public ApiResponse<ServiceOperationData> PostPackingSlip(string company, string salesId, string path) =>
        Run<ServiceOperationData>("PostPackingSlip", Given(company, salesId, path),
            async () => transport.PostPackingSlip(new() { company = company, salesId = salesId, path = path })).Result;

    /// <summary>
    /// Only the account and company are required here; value may be blank.
    /// </summary>
    public ApiResponse<ServiceOperationData> UpdateCustomer(string custAccount, string company, string value) =>
        Run<ServiceOperationData>("UpdateCustomer", Given(custAccount, company),
            async () => transport.UpdateCustomer(new() { custAccount = custAccount, company = company, value = value })).Result;

    /// <summary>
    /// The operation name recorded here matches the contract's wire name rather than the method
    /// name.
    /// </summary>
    public Task<ApiResponse<ServiceOperationData>> CreateCustomerAsync(string company, string name, string address, string phone) =>
        Run<ServiceOperationData>("CreateCustomerService", Given(company),
            async () => await transport.CreateCustomerAsync(new() { company = company, name = name, address = address, phone = phone }));

    /// <summary>
    /// True only when every value is non-blank, for example ("TSPM", " ") gives false. With no
    /// arguments, All returns true.
    /// </summary>
    private static bool Given(params string[] values) => values.All(value => !string.IsNullOrWhiteSpace(value));

    private async Task<ApiResponse<T>> Run<T>(string operation, bool valid, Func<Task<D365Response>> call) where T : D365OperationData, new()
    {
        // The data starts out as a validation failure, so invalid input keeps this code and
        // message, and Attempts stays 0.
        var data = new T { CorrelationId = Guid.NewGuid(), ErrorCode = D365ErrorCode.ValidationFailed, Message = "A required value is missing." };
        if (valid)
            try
            {
                // Attempts is set before the call, so a call that throws still reports one
                // attempt.
                data.Attempts = 1;
                (data.Result, data.ErrorCode, data.Message) = ((await call()).result, D365ErrorCode.None, null);
            }
            catch (Exception exception)
            {
                (data.ErrorCode, data.Message) = (D365ErrorCode.ServiceFailed, exception.Message);
            }
        // The tracker is told about every outcome, valid or not. A tracker failure is collected on
        // the data instead of replacing the operation's result.
        Store(data, () => tracker.Record(new(data.CorrelationId, operation, data.ErrorCode, data.Attempts, data.Message)));
        // Only failed outcomes go to the error store. When no store was supplied, the
        // null-conditional call does nothing.
        if (data.ErrorCode != D365ErrorCode.None)
            Store(data, () => errorStore?.Save(new(data.CorrelationId, operation, data.ErrorCode, data.Message)));
        // Success is derived from ErrorCode alone, so it matches the data returned alongside it.
        return new(data.ErrorCode == D365ErrorCode.None, data);
    }

    /// <summary>
    /// Runs a storage action and keeps the innermost exception's message. For example, a tracker
    /// throwing "tracker down" adds exactly that string.
    /// </summary>
    private static void Store(D365OperationData data, Action save)
    {
        try { save(); }
        catch (Exception exception) { data.StorageErrors.Add(exception.GetBaseException().Message); }
    }
}
