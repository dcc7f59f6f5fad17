/*
 * Read-only Auth0 settings: domain, client ID, audience and scope, supplied by an implementing
 * configuration.
 */
namespace BralaRa.Services.Login.Abstracts
{
    public interface IAppConfiguration
    {
        string Auth0Domain { get; }

        string Auth0ClientId { get; }

        string Auth0Audience { get; }

        string Auth0Scope { get; }
    }
}
