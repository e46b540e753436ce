/*
 * Defines the response wrapper and the per-operation data that managers fill in, including the
 * outcome, attempt count, service result and storage failures.
 */
using D365Library.Operations;

namespace D365Library.Models;

public sealed record ApiResponse<T>(bool Success, T Data);

public class D365OperationData
{
    public Guid CorrelationId { get; init; }
    public D365ErrorCode ErrorCode { get; set; }
    public int Attempts { get; set; }
    public string Result { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// The list is read-only but mutable, so storage errors are appended and never replaced.
    /// </summary>
    public List<string> StorageErrors { get; } = [];
}

public sealed class CreateSalesOrderData : D365OperationData;

public sealed class ServiceOperationData : D365OperationData;
