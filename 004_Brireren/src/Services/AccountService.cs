/*
 * Signs a user in to an OpenID Connect provider and keeps the resulting tokens encrypted in the
 * configuration service. A later start can then sign in silently with the stored refresh token,
 * and falls back to a browser login, first hidden and then visible. LoginAsync builds the
 * OidcClient once, obtains a RefreshTokenDelegatingHandler, reads the user info claims into
 * Account and raises AccountUpdated. After that, GetHttpClientAsync hands out clients that send
 * through that handler. Whenever the handler refreshes tokens the new pair is written back, and
 * LogoutAsync clears both stored values and the Account.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Catel;
using Catel.Configuration;
using Catel.Logging;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Orc.FeatureToggles;
using RefreshTokenDelegatingHandler = IdentityModel.OidcClient.RefreshTokenDelegatingHandler;

namespace Brireren.Services
{
    public class AccountService : IAccountService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AccountService));

        /// <summary>
        /// Configuration keys for the encrypted token pair; UpdateTokens writes an empty string to
        /// both keys when clearing them.
        /// </summary>
        private const string AccountAccessToken = "Account_AccessToken";
        private const string AccountRefreshToken = "Account_RefreshToken";

        private readonly ApplicationInfo _applicationInfo;
        private readonly IConfigurationService _configurationService;
        private readonly IFeatureToggleService _featureToggleService;
        private readonly IBrowser _browser;

        private Account _account;

        /// <summary>
        /// Built by the first LoginAsync that finds OIDC settings and reused afterwards, so later
        /// changes to those settings in ApplicationInfo are not picked up.
        /// </summary>
        private OidcClient _oidcClient;
        /// <summary>
        /// Set only after a successful sign-in; GetHttpClientAsync throws while it is null.
        /// </summary>
        private IdentityModel.OidcClient.RefreshTokenDelegatingHandler _refreshTokenDelegatingHandler;

        public AccountService(ApplicationInfo applicationInfo, IBrowser browser, IConfigurationService configurationService, IFeatureToggleService featureToggleService)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => browser);
            Argument.IsNotNull(() => configurationService);

            _applicationInfo = applicationInfo;
            _configurationService = configurationService;
            _featureToggleService = featureToggleService;
            _browser = browser;
        }

        public Account Account
        {
            get => _account;
            // Raises AccountUpdated only when the reference changes, so assigning the same
            // instance, or null twice, raises nothing; LogoutAsync setting null after a login
            // raises it once.
            private set
            {
                if (_account != value)
                {
                    _account = value;

                    AccountUpdated?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler<EventArgs> AccountUpdated;

        public bool IsAvailable
        {
            get
            {
                // The account feature toggle is read with a default of false, so the account is
                // unavailable unless the toggle is set; a non-blank ClientId in the OIDC settings
                // is also required.
                if (!_featureToggleService.GetValue("EltaRa account", false))
                {
                    return false;
                }

                return !string.IsNullOrWhiteSpace(_applicationInfo.OidcClient?.ClientId);
            }
        }

        public async Task<HttpClient> GetHttpClientAsync()
        {
            if (_refreshTokenDelegatingHandler is null)
            {
                throw Log.ErrorAndCreateException<InvalidOperationException>("No refresh token handler available, please login first");
            }

            // Every client returned shares this one handler, so all of them carry the current
            // access token and trigger refreshes through it.
            var httpClient = new HttpClient(_refreshTokenDelegatingHandler, false);
            return httpClient;
        }

        public async Task LoginAsync()
        {
            Log.Info("Logging in to the account service");

            if (_applicationInfo.OidcClient is not null && _oidcClient is null)
            {
                var options = new OidcClientOptions
                {
                    Authority = _applicationInfo.OidcClient.Authority,
                    ClientId = _applicationInfo.OidcClient.ClientId,
                    Scope = _applicationInfo.OidcClient.Scope,
                    ClientSecret = _applicationInfo.OidcClient.ClientSecret,
                    RedirectUri = _applicationInfo.OidcClient.RedirectUri,

                    RefreshTokenInnerHttpHandler = new HttpClientHandler(),

                    Browser = _browser
                };

                options.Policy.Discovery.RequireHttps = options.Authority.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase);
                // The identity token is accepted without an access token hash claim.
                options.Policy.RequireAccessTokenHash = false;

                _oidcClient = new OidcClient(options);
            }

            // The previous handler is unhooked before a new login so that, once replaced, it can
            // no longer write tokens into configuration.
            if (_refreshTokenDelegatingHandler is not null)
            {
                _refreshTokenDelegatingHandler.TokenRefreshed -= OnRefreshTokenRefreshed;

                _refreshTokenDelegatingHandler = null;
            }

            // A stored refresh token is tried first so that a returning user signs in without any
            // window; the browser path runs only when that attempt yields null.
            var tokenHandler = await LoginUsingRefreshTokenAsync() ?? await LoginUsingBrowserAsync();
            if (tokenHandler is null)
            {
                // Stop - user probably canceled or some other error
                return;
            }

            _refreshTokenDelegatingHandler = tokenHandler;
            _refreshTokenDelegatingHandler.TokenRefreshed += OnRefreshTokenRefreshed;
            
            Log.Debug("Retrieving user info");

            // Fetching user info confirms the tokens actually work; on failure LogoutAsync clears
            // the tokens that were just stored and resets Account.
            var userInfo = await _oidcClient.GetUserInfoAsync(_refreshTokenDelegatingHandler.AccessToken);
            if (userInfo is null || userInfo.IsError)
            {
                Log.Warning($"Failed to login: '{userInfo?.Error}'");

                await LogoutAsync();
                return;
            }

            // Missing claims give null names or a null email rather than an error; assigning
            // Account raises AccountUpdated.
            Account = new Account
            {
                FirstName = userInfo.Claims.FirstOrDefault(claim => claim.Type == "given_name")?.Value,
                LastName = userInfo.Claims.FirstOrDefault(claim => claim.Type == "family_name")?.Value,
                Email = userInfo.Claims.FirstOrDefault(claim => claim.Type == "email")?.Value,
                AccessToken = _refreshTokenDelegatingHandler.AccessToken,
                LastUpdated = DateTime.Now
            };
        }

        private async Task<RefreshTokenDelegatingHandler?> LoginUsingRefreshTokenAsync()
        {
            // A blank or absent stored token, including the empty string written by logout,
            // returns null so LoginAsync goes straight to the browser path.
            var refreshToken = _configurationService.GetEncryptedValue(AccountRefreshToken, string.Empty);
            if (string.IsNullOrWhiteSpace(refreshToken))
            {
                return default;
            }

            Log.Debug("Logging in using refresh token");

            try
            {
                var tokenResponse = await _oidcClient.RefreshTokenAsync(refreshToken);
                if (tokenResponse is null || tokenResponse.IsError)
                {
                    Log.Warning($"Failed to login using refresh token: '{tokenResponse?.Error}'");
                    return default;
                }

                // The response may carry a rotated refresh token, so the pair is persisted before
                // the handler is built from it.
                UpdateTokens(tokenResponse.RefreshToken, tokenResponse.AccessToken);

                return CreateTokenHandler(tokenResponse.RefreshToken, tokenResponse.AccessToken);
            }
            catch (Exception exception)
            {
                // Any failure, including a network error, becomes null so that LoginAsync falls
                // back to the browser.
                Log.Warning(exception, "Failed to login using refresh token");
                return default;
            }
        }

        private async Task<RefreshTokenDelegatingHandler?> LoginUsingBrowserAsync()
        {
            Log.Debug("Logging in using browser");

            // Try to login in a hidden window first, and if that fails try in a visible one
            LoginResult? loginResult = null;

            // 1. Hidden window
            try
            {
                // Hidden mode lets an existing provider session complete the sign-in without
                // showing a window; an exception here is only logged.
                loginResult = await _oidcClient.LoginAsync(new LoginRequest
                {
                    BrowserDisplayMode = DisplayMode.Hidden
                });
            }
            catch (Exception exception1)
            {
                Log.Warning(exception1, "Failed to login in hidden mode");
            }

            // 2. Visible window
            if (loginResult is null || loginResult.IsError)
            {
                // Reached when the hidden attempt threw or returned an error; a throw in the
                // visible attempt ends the login with null.
                try
                {
                    loginResult = await _oidcClient.LoginAsync(new LoginRequest
                    {
                        BrowserDisplayMode = DisplayMode.Visible
                    });
                }
                catch (Exception exception2)
                {
                    Log.Warning(exception2, "Failed to login in visible mode");
                    return default;
                }
            }

            // Check the result
            if (loginResult.IsError)
            {
                // UserCancel is replaced by a readable message; any other error text is logged as
                // returned.
                var errorMessage = loginResult.Error == "UserCancel"
                    ? "The sign-in window was closed before authorization was completed."
                    : loginResult.Error;

                Log.Warning(errorMessage);

                // Ends any provider session started during the failed attempt.
                await _oidcClient.LogoutAsync();
                return default;
            }

            UpdateTokens(loginResult.RefreshToken, loginResult.AccessToken);

            return CreateTokenHandler(loginResult.RefreshToken, loginResult.AccessToken);
        }

        private RefreshTokenDelegatingHandler CreateTokenHandler(string refreshToken, string accessToken)
        {
            // The handler sends through the same inner HttpClientHandler that was configured in
            // the options.
            var tokenHandler = new RefreshTokenDelegatingHandler(_oidcClient, accessToken, refreshToken, _oidcClient.Options.RefreshTokenInnerHttpHandler);
            return tokenHandler;
        }

        public async Task UpdateAsync()
        {
            Log.Info("Updating account info");

            // Only signs in when there is no Account yet; an existing Account is left unchanged.
            var account = Account;

            // Note: we currently don't have an update mechanism yet, for now only a simple login is supported
            if (account is null)
            {
                Log.Info("No existing account, logging in instead");
                await LoginAsync();
            }
        }

        public async Task LogoutAsync()
        {
            Log.Info("Logging out of the account service");

            // Tokens are cleared before the provider logout, so they are gone even if that call
            // throws.
            UpdateTokens();

            if (_oidcClient is not null)
            {
                await _oidcClient.LogoutAsync();
            }

            Account = null;
        }

        private void OnRefreshTokenRefreshed(object sender, TokenRefreshedEventArgs e)
        {
            Log.Debug("Access tokens refreshed");

            // Persists each refreshed pair so that the next start signs in with the newest refresh
            // token.
            UpdateTokens(e.RefreshToken, e.AccessToken);
        }

        /// <summary>
        /// Calling without arguments clears both stored tokens.
        /// </summary>
        private void UpdateTokens(string refreshToken = default, string accessToken = default)
        {
            _configurationService.SetEncryptedValue(AccountAccessToken, accessToken ?? string.Empty);
            _configurationService.SetEncryptedValue(AccountRefreshToken, refreshToken ?? string.Empty);
        }
    }
}
