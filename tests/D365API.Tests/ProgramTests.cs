/*
 * Runs the console app's entry point in-process and checks its output. It also builds the
 * library's services directly to check tracking and failure handling. Run captures console output
 * while invoking the D365API assembly's entry point through reflection. The success test parses
 * that output as JSON and looks up the tracked rows by correlation id. The failure test
 * pre-registers a transport aimed at an unreachable port and a tracker that always throws, so the
 * registration's TryAdd keeps both of them.
 */
using D365.Data.EfCore;
using D365Library;
using D365Library.Managers;
using D365Library.Operations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using System.ServiceModel;
using System.Text.Json;

namespace D365API.Tests;

public sealed class ProgramTests
{
    private static string Run(params string[] args)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        // Arguments are passed as a single string array, matching Main's signature.
        Assembly.Load("D365API").EntryPoint!.Invoke(null, [args]);
        return output.ToString();
    }

    [Fact]
    public void SmokeTestRefusesEveryInvalidRequestWithoutErpCalls()
    {
        var output = Run();
        Assert.Contains("validation passed without ERP calls.", output);
        // Splitting on the phrase yields six parts only when it appears five times.
        Assert.Equal(6, output.Split("received by consumer error store").Length);
    }

    [Fact]
    public void UnknownArgumentIsRefused() =>
        Assert.IsType<ArgumentException>(Assert.Throws<TargetInvocationException>(() => Run("--create")).InnerException);

    [Fact]
    public void CreateUatPlacesTheOrderAndTracksIt()
    {
        var output = Run("--create-uat");
        Assert.Contains("\"Result\": \"CreateSalesOrder-", output);
        Assert.Equal(0, Environment.ExitCode);
        var id = JsonDocument.Parse(output).RootElement.GetProperty("Data").GetProperty("CorrelationId").GetGuid();
        using var database = new ServiceCollection().AddD365LibraryServices("Uat").BuildServiceProvider()
            .GetRequiredService<IDbContextFactory<D365TrackingDbContext>>().CreateDbContext();
        // Exactly one operation row and one attempt row must exist for this order's correlation
        // id.
        Assert.Equal((1, 1), (database.Operations.Count(x => x.Id == id), database.Attempts.Count(x => x.OperationId == id)));
    }

    [Fact]
    public void UnreachableServiceFailsAfterOneAttemptAndATrackerFaultIsKept()
    {
        // Port 1 on localhost is expected to refuse connections, so the call fails at the
        // transport.
        var data = new ServiceCollection()
            .AddSingleton(new ChannelFactory<ID365ServiceOperationTransport>(new BasicHttpBinding(), new EndpointAddress("http://localhost:1/")).CreateChannel())
            .AddSingleton<ID365OperationTracker, ThrowingTracker>()
            .AddD365LibraryServices("Uat").BuildServiceProvider().GetRequiredService<ITks2D365ServiceManager>()
            .PostInvoice("TSPM", "PS001").Data;
        Assert.Equal((D365ErrorCode.ServiceFailed, 1), (data.ErrorCode, data.Attempts));
        Assert.Contains("localhost:1", data.Message);
        // The tracker's failure appears only as a storage error, while the service failure stays
        // in ErrorCode and Message.
        Assert.Equal(["tracker down"], data.StorageErrors);
    }

    private sealed class ThrowingTracker : ID365OperationTracker
    {
        public void Record(D365OperationEvent operationEvent) => throw new InvalidOperationException("tracker down");
    }
}
