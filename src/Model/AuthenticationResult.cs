/*
 * Holds the tokens and user details of a signed-in session. The tokens come from an IdentityModel
 * OidcClient login result, and a later token refresh can update them in place.
 */
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using IdentityModel.Client;
using System;

namespace BralaRa.Model
{
    public class AuthenticationResult
    {
        /// <summary>
        /// Leaves IsError false and Error null, since those two can only be set by the other
        /// constructor.
        /// </summary>
        public AuthenticationResult(){}
        public AuthenticationResult(LoginResult loginResult)
        {
            AccessToken = loginResult.AccessToken;
            IdentityToken = loginResult.IdentityToken;
            RefreshToken = loginResult.RefreshToken;
            AccessTokenExpiration = loginResult.AccessTokenExpiration;
            // Reads the raw scope field from the token response JSON and keeps its string form.
            Scope = loginResult.TokenResponse.Json.TryGetValue("scope").ToString();
            IsError = loginResult.IsError;
            Error = loginResult.Error;
        }

        public string AccessToken { get; set; }
        public string IdentityToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime AccessTokenExpiration { get; set; }
        public string Scope { get; set; }
        /// <summary>
        /// Get-only, so only the LoginResult constructor sets this and the error text below.
        /// </summary>
        public bool IsError { get; }
        public string Error { get; }

        /// <summary>
        /// Neither constructor fills the user name, email or this customer id; they are set
        /// separately after creation.
        /// </summary>
        public string UserName { get; set; }
        public string UserEmail { get; set; }

        public string XCloudCustomerId { get; set; }

        /// <summary>
        /// Replaces the access token, its expiry and the identity token with the refreshed values.
        /// RefreshToken and Scope are left as they were.
        /// </summary>
        public void SetRefreshResults(RefreshTokenResult refreshTokenResult)
        {
            AccessToken = refreshTokenResult.AccessToken;
            AccessTokenExpiration = refreshTokenResult.AccessTokenExpiration;
            IdentityToken = refreshTokenResult.IdentityToken;
        }

    }
}
