/*
 * Defines the EF Core context for the tracking tables, and a tracker that writes each operation
 * event as one operation row plus one attempt row per counted attempt.
 */
using D365.Data.EfCore.Models;
using D365Library.Operations;
using Microsoft.EntityFrameworkCore;

namespace D365.Data.EfCore;

public sealed class D365TrackingDbContext(DbContextOptions<D365TrackingDbContext> options) : DbContext(options)
{
    public DbSet<OperationRecord> Operations => Set<OperationRecord>();
    public DbSet<AttemptRecord> Attempts => Set<AttemptRecord>();
    public DbSet<RetryPolicy> RetryPolicies => Set<RetryPolicy>();
    public DbSet<ErrorRule> ErrorRules => Set<ErrorRule>();
}

internal sealed class SqlOperationTracker(IDbContextFactory<D365TrackingDbContext> factory) : ID365OperationTracker
{
    public void Record(D365OperationEvent operationEvent)
    {
        // Each call gets its own short-lived context from the factory, so a singleton tracker
        // holds no context between calls.
        using var database = factory.CreateDbContext();
        var (id, operation, errorCode, attempts, message) = operationEvent;
        database.Operations.Add(new() { Id = id, Operation = operation, ErrorCode = errorCode, Message = message });
        // One attempt row is written per attempt: Attempts 1 gives one row and 0 gives none. A
        // negative count makes Enumerable.Range throw before anything is saved.
        database.Attempts.AddRange(Enumerable.Range(0, attempts).Select(_ => new AttemptRecord { OperationId = id }));
        // A single SaveChanges writes the operation row and its attempt rows together.
        database.SaveChanges();
    }
}
