/*
 * Defines EF Core entities for tracking tables. Operation and attempt rows use an Id key by
 * convention, and retry policies are keyed by error code.
 */
using D365Library.Operations;
using System.ComponentModel.DataAnnotations;

namespace D365.Data.EfCore.Models;

public sealed class OperationRecord
{
    public Guid Id { get; set; }
    public string Operation { get; set; }
    public D365ErrorCode ErrorCode { get; set; }
    public string Message { get; set; }
}

public sealed class AttemptRecord
{
    public Guid Id { get; set; }
    public Guid OperationId { get; set; }
}

public sealed class RetryPolicy
{
    /// <summary>
    /// Keying by error code allows at most one retry policy per code.
    /// </summary>
    [Key]
    public D365ErrorCode ErrorCode { get; set; }
}

public sealed class ErrorRule
{
    public int Id { get; set; }
}
