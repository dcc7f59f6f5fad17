/*
 * Contract for Auth0 authentication: logging in and out, getting, refreshing or expiring the
 * access token, and saving, loading or clearing stored credentials. All members are async except
 * ClearCredentials.
 */
using BralaRa.Model;
using IdentityModel.OidcClient.Results;
using System;
using System.Threading.Tasks;

namespace BralaRa.Common.DependencyInjection
{
    public interface IAuth0Service
    {
        Task<AuthenticationResult> LoginAsync();

        Task<bool> LogoutAsync();

        Task<RefreshTokenResult> RefreshAccessTokenAsync();

        Task<string> GetAccessTokenAsync();

        Task<string> GetCredentialsDataAsync();

        Task<AuthenticationResult> GetCredentialsAsync();

        Task SaveCredentialsAsync(AuthenticationResult credentials);

        Boolean ClearCredentials();

        Task ExpireAccessTokenAsync();
    }
}
