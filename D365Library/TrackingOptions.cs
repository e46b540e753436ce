/*
 * Tracking settings read per environment; Environment is filled at registration.
 */
namespace D365.Data.EfCore.Configuration;

public sealed record D365TrackingOptions(bool Enabled, string ConnectionString, string Environment = null);
