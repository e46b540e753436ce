/*
 * Registers the library from a per-environment section of d365library.json. It adds the settings,
 * a Npgsql tracking context factory, a default SQL tracker, a WCF channel to the configured
 * service URL, and both manager interfaces.
 */
using D365.Data.EfCore;
using D365.Data.EfCore.Configuration;
using D365Library.Managers;
using D365Library.Operations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System.ServiceModel;
using System.Text.Json;

namespace D365Library;

public static class ServiceCollectionExtensions
{
    /// <summary>The consumer's own tracker and transport win; the error store is the consumer's alone.</summary>
    public static IServiceCollection AddD365LibraryServices(this IServiceCollection services, string environment)
    {
        // The file is read from the application's base directory, and a missing environment key
        // makes the indexer throw KeyNotFoundException.
        var settings = JsonSerializer.Deserialize<Dictionary<string, D365Settings>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "d365library.json")))[environment];
        // The registered tracking options carry the environment name passed in, whatever the file
        // says.
        var tracking = settings.Tracking with { Environment = environment };
        services.AddSingleton(tracking);
        services.AddDbContextFactory<D365TrackingDbContext>(options => options.UseNpgsql(tracking.ConnectionString));
        // TryAdd keeps any tracker or transport the consumer registered before this call.
        services.TryAddSingleton<ID365OperationTracker, SqlOperationTracker>();
        services.TryAddSingleton(_ => new ChannelFactory<ID365ServiceOperationTransport>(
            new BasicHttpBinding(), new EndpointAddress(settings.ServiceUrl)).CreateChannel());
        // Each interface resolves its own scoped D365ServiceManager instance. The error store
        // parameter falls back to null unless one is registered.
        services.AddScoped<IWarehourseMgrServiceManager, D365ServiceManager>();
        return services.AddScoped<ITks2D365ServiceManager, D365ServiceManager>();
    }

    private sealed record D365Settings(string ServiceUrl, D365TrackingOptions Tracking);
}
