using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IlRifiutologo
{
    /// <summary>
    /// Thin wrappers over Xamarin.Essentials SecureStorage; each value is stored under a fixed key,
    /// so changing a key constant makes values saved under the old key unreadable.
    /// </summary>
    public static class Storage
    {
        public const string AuthorizationCodeKey = "AuthorizationCodeKey";
        public const string AccessTokenKey = "AccessTokenKey";
        public const string RefreshTokenKey = "RefreshTokenKey";
        public const string PasswordKey = "PasswordKey";


        /// <summary>
        /// Store password.
        /// </summary>
        /// <param name="password">Password.</param>
        public static async Task StorePassword(string password)
        {
            // SecureStorage may throw on devices without a usable secure keystore; callers have to
            // handle that.
            await SecureStorage.SetAsync(PasswordKey, password);
        }

        /// <summary>
        /// Store authorization code.
        /// </summary>
        /// <param name="authorizationCode">Authorization code.</param>
        public static async Task StoreAuthorizationCode(string authorizationCode)
        {
            await SecureStorage.SetAsync(AuthorizationCodeKey, authorizationCode);
        }

        /// <summary>
        /// Store access token.
        /// </summary>
        /// <param name="accessToken">Access token.</param>
        public static async Task StoreAccessToken(string accessToken)
        {
            await SecureStorage.SetAsync(AccessTokenKey, accessToken);
        }

        /// <summary>
        /// Store refresh token.
        /// </summary>
        /// <param name="refreshToken">Refresh token.</param>
        public static async Task StoreRefreshToken(string refreshToken)
        {
            await SecureStorage.SetAsync(RefreshTokenKey, refreshToken);
        }


        /// <summary>
        /// Gets password.
        /// </summary>
        /// <returns>The password.</returns>
        public static async Task<string> GetPassword()
        {
            // SecureStorage returns null when nothing is stored under the key.
            return await SecureStorage.GetAsync(PasswordKey);
        }

        /// <summary>
        /// Gets authorization code.
        /// </summary>
        /// <returns>The authorization code.</returns>
        public static async Task<string> GetAuthorizationCode()
        {
            return await SecureStorage.GetAsync(AuthorizationCodeKey);
        }

        /// <summary>
        /// Gets access token.
        /// </summary>
        /// <returns>The access token.</returns>
        public static async Task<string> GetAccessToken()
        {
            return await SecureStorage.GetAsync(AccessTokenKey);
        }

        /// <summary>
        /// Gets refresh token.
        /// </summary>
        /// <returns>The refresh token.</returns>
        public static async Task<string> GetRefreshToken()
        {
            return await SecureStorage.GetAsync(RefreshTokenKey);
        }

    }
}
