/*
 * Static hub holding the in-memory login info, user data and lookups, and persisting them through
 * Akavache's BlobCache. Assigning UserData or Lookups raises the matching event with the new
 * value, so subscribers see every assignment, including null. Initialize sets the cache
 * application name before the caches are used, and Shutdown blocks until BlobCache shuts down.
 * CheckIsAlreadyLogged reads stored login info, renews an expired token through RefreshToken, then
 * fetches user info and returns the access token, or null on any failure.
 */
using Akavache; 
using IlRifiutologo.Net; 
using Newtonsoft.Json; 
using System; 
using System.Collections.Generic; 
using System.Reactive.Linq; 
using System.Threading.Tasks;

namespace IlRifiutologo.Data
{
    public static class DataManager
    {
        public static UserInfo LoginUserInfo { get; set; }
        private static UserData _userData;
        public static UserData UserData
        {
            get => _userData;
            set
            {
                _userData = value;
                // Raised on every set, even when the same instance is assigned again.
                OnDataUpdated?.Invoke(_userData);
            }
        }
        
        private static Lookups _lookups;
        public static Lookups Lookups
        {
            get => _lookups;
            set
            {
                _lookups = value;
                OnLookupsUpdated?.Invoke(_lookups);
            }
        }
        public static ConfigurazionePrenotazioneRitiro ConfigurazionePrenotazioneRitiro { get; internal set; }
        public static event DataUpdatedHandler<UserData> OnDataUpdated;
        public static event LookupsUpdatedHandler<Lookups> OnLookupsUpdated;
        public static void Initialize(String name)
        {
            try
            {
                BlobCache.ApplicationName = name;
            }
            catch { } // già inizializzato
        }

        public static void Shutdown()
        {
            BlobCache.Shutdown().Wait();
        }
        /// <summary>
        /// Uses the encrypted Secure cache when encrypt is true, else UserAccount; a missing key is
        /// stored as default(T) and returned, for example null for a class or 0 for int.
        /// </summary>
        internal static async Task<T> GetValueFromCacheAsync<T>(String key, Boolean encrypt = false)
        {
            if (encrypt)
            {
                return await BlobCache.Secure.GetOrCreateObject(key, () => default(T));
            }
            else
            {
                return await BlobCache.UserAccount.GetOrCreateObject(key, () => default(T));
            }
        }

        internal static async Task StoreValueInCacheAsync<T>(String key, T value, Boolean encrypt = false)
        {
            if (encrypt)
            {
                await BlobCache.Secure.InsertObject(key, value);
            }
            else
            {
                await BlobCache.UserAccount.InsertObject(key, value);
            }
        }

        /// <summary>
        /// Removes the key only from the cache chosen by encrypt, so callers must pass the same
        /// flag they used to store it.
        /// </summary>
        internal static async Task Invalidate(String key, Boolean encrypt = false)
        {
            if (encrypt)
            {
                await BlobCache.Secure.Invalidate(key);
            }
            else
            {
                await BlobCache.UserAccount.Invalidate(key);
            }
        }


        /// <summary>
        /// Writes to the cache only; it neither sets the UserData property nor raises
        /// OnDataUpdated.
        /// </summary>
        internal static async Task SaveUserData(UserData userData)
        {
            await BlobCache.UserAccount.InsertObject("UserData", userData);
        }

        /// <summary>
        /// GetObject throws KeyNotFoundException for a key never saved, which is turned into null
        /// here.
        /// </summary>
        internal static async Task<UserData> LoadUserData()
        {
            try
            {
                return await BlobCache.UserAccount.GetObject<UserData>("UserData");
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Same fixed-key pattern as SaveUserData, with the "Lookups" key that LoadLookups reads
        /// back.
        /// </summary>
        internal static async Task SaveLookups(Lookups lookups)
        {
            await BlobCache.UserAccount.InsertObject("Lookups", lookups);
        }

        internal static async Task<Lookups> LoadLookups()
        {
            try
            {
                return await BlobCache.UserAccount.GetObject<Lookups>("Lookups");
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        public static async Task<String> CheckIsAlreadyLogged()
        {
            try
            {
                var loggeduserInfo = await LoggedUserSettings.GetLoginInfoAsync();
                if (loggeduserInfo == null)
                    return null;
                // A token counts as expired at or past ExpireDate; after a successful refresh the
                // stored info is read again to get the new access token.
                if (loggeduserInfo.ExpireDate <= DateTime.Now)
                {
                    if (!await RefreshToken(loggeduserInfo.RefreshToken))
                        return null;
                    loggeduserInfo = await LoggedUserSettings.GetLoginInfoAsync();
                }

                // Sets LoginUserInfo as a side effect; any exception in this method is logged and
                // the method returns null.
                LoginUserInfo = await TorbetroServices.GetUserInfoAsync(loggeduserInfo.AccessToken);
                return loggeduserInfo.AccessToken;
            }
            catch (Exception ex) { 
                App.Logger?.Report(ex, Settings.Current.GetConfigData()); 
            }
            return null;
        }

        private static async Task<Boolean> RefreshToken(string refreshToken)
        {
            try
            {
                var response = await TorbetroServices.RefreshTokenAsync(refreshToken);
                if (response == null)
                    return false; ;
                // Keeps the old refresh token when the response carries none, so a later refresh
                // can still run.
                if (String.IsNullOrEmpty(response.RefreshToken))
                    response.RefreshToken = refreshToken;
                
                // ExpiresIn is taken as seconds: 3600 sets ExpireDate one hour from now.
                response.ExpireDate = DateTime.Now + TimeSpan.FromSeconds(response.ExpiresIn);
                await LoggedUserSettings.SetLoginInfoAsync(response);
                return true;
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
                // After the alert, false is returned, which makes CheckIsAlreadyLogged return
                // null.
                await App.DisplayAlert("Errore nel login", "Errore", "OK");
            }
            return false;
        }
    }
}
