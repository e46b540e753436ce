/*
 * Smoke-tests the installed D365Library package against its UAT configuration. With no arguments
 * it substitutes a blocking transport, a console error store and a no-op tracker. It then calls
 * the sales order and service operations with empty or null inputs and throws unless each one
 * fails validation with zero attempts. With --create-uat it skips those substitutions, reads one
 * value from each tracking table, creates one real order and sets the exit code from the result.
 */
using AutoMapper;
using D365API;
using D365.Data.EfCore;
using D365.Data.EfCore.Configuration;
using D365.Data.EfCore.Models;
using D365Library;
using D365Library.Managers;
using D365Library.Operations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Text.Json;

// Any argument other than --create-uat aborts the run. Repeating the flag is allowed, and an empty
// args array selects the smoke test.
if (args.Any(arg => arg != "--create-uat"))
    throw new ArgumentException("Use no arguments for the smoke test, or --create-uat to create a real UAT order.");

var createUatOrder = args.Contains("--create-uat");

var services = new ServiceCollection();
services.AddSingleton<IMapper>(new MapperConfiguration(_ => { }).CreateMapper());
// Only the smoke path replaces these services. With --create-uat the error store, tracker and
// transport come from whatever AddD365LibraryServices registers.
if (!createUatOrder)
{
    services.AddSingleton<ID365OperationErrorStore, ConsoleErrorStore>();
    services.AddSingleton<ID365OperationTracker, SmokeOperationTracker>();
    services.AddSingleton<ID365ServiceOperationTransport, BlockedServiceOperationTransport>();
}
services.AddD365LibraryServices("Uat");

// With ValidateScopes, resolving scoped services from the root provider throws, which is why the
// managers and the DbContext factory are resolved from scope.ServiceProvider.
using var provider = services.BuildServiceProvider(new ServiceProviderOptions { ValidateScopes = true });

using var scope = provider.CreateScope();
var tracking = provider.GetRequiredService<D365TrackingOptions>();
// Stops the run before any request is made unless tracking is enabled and the package picked up
// the Uat environment.
if (!tracking.Enabled || tracking.Environment != "Uat")
    throw new InvalidOperationException("The installed package did not configure central UAT tracking.");

if (createUatOrder)
{
    using (var database = scope.ServiceProvider.GetRequiredService<IDbContextFactory<D365TrackingDbContext>>().CreateDbContext())
    {
        // Each query reads at most one value from one tracking table, so a missing table or column
        // fails here before an order is created.
        _ = database.Operations.AsNoTracking().Select(x => x.Id).Take(1).ToArray();
        _ = database.Attempts.AsNoTracking().Select(x => x.OperationId).Take(1).ToArray();
        _ = database.RetryPolicies.AsNoTracking().Select(x => x.ErrorCode).Take(1).ToArray();
        _ = database.ErrorRules.AsNoTracking().Select(x => x.Id).Take(1).ToArray();
    }
    var managerForUatOrder = scope.ServiceProvider.GetRequiredService<IWarehourseMgrServiceManager>();
    var uatOrder = SalesOrderExample.Create(managerForUatOrder);
    Console.WriteLine(JsonSerializer.Serialize(uatOrder, new JsonSerializerOptions { WriteIndented = true }));
    // The exit code is 0 only when the call succeeded and Data is non-null with no storage errors.
    // If Data is null, the comparison becomes null == 0, which is false, so the exit code is 1.
    Environment.ExitCode = uatOrder.Success && uatOrder.Data?.StorageErrors.Count == 0 ? 0 : 1;
    return;
}

var manager = scope.ServiceProvider.GetRequiredService<IWarehourseMgrServiceManager>();
// Empty header and line arrays should be rejected; the check below requires Success false,
// ValidationFailed and zero Attempts.
var response = manager.CreateSalesOrder("TSPM", [], [], "");
var data = response.Data ?? throw new InvalidOperationException("The package returned no response data.");

Console.WriteLine($"Package assembly: {typeof(IWarehourseMgrServiceManager).Assembly.Location}");
// Compares assembly identity, so the tracking DbContext and the manager must load from the same
// DLL.
if (typeof(D365TrackingDbContext).Assembly != typeof(IWarehourseMgrServiceManager).Assembly)
    throw new InvalidOperationException("SQL tracking must be included in the same core package assembly.");
Console.WriteLine("SQL tracking and sales order manager are included in D365Library.dll.");
Console.WriteLine($"Success={response.Success}; ErrorCode={data.ErrorCode}; Attempts={data.Attempts}");
Console.WriteLine($"CorrelationId={data.CorrelationId}");
if (response.Success || data.ErrorCode != D365ErrorCode.ValidationFailed || data.Attempts != 0)
    throw new InvalidOperationException("Unexpected validation result from installed NuGet package.");

Console.WriteLine("NuGet smoke test passed. No ERP request was sent.");

var serviceManager = scope.ServiceProvider.GetRequiredService<ITks2D365ServiceManager>();
// Each of these four calls passes at least one empty string or null argument, and each is expected
// to be rejected by validation.
var invoiceResponse = serviceManager.PostInvoice("", "PS001");
var packingSlipResponse = serviceManager.PostPackingSlip("", "SO001", ".");
var customerResponse = serviceManager.UpdateCustomer("SC001", "", null);
var createCustomerResponse = await serviceManager.CreateCustomerAsync("", null, null, null);
foreach (var serviceResponse in new[] { invoiceResponse, packingSlipResponse, customerResponse, createCustomerResponse })
{
    // If Data is null, Data?.ErrorCode yields null, which is not ValidationFailed, so the check
    // throws before Data.Attempts is read.
    if (serviceResponse.Success || serviceResponse.Data?.ErrorCode != D365ErrorCode.ValidationFailed || serviceResponse.Data.Attempts != 0)
        throw new InvalidOperationException("Installed service operation did not validate inputs before SOAP.");
}

Console.WriteLine("PostInvoice, PostPackingSlip, CreateCustomerAsync and UpdateCustomer validation passed without ERP calls.");
