/*
 * Reads, stores and removes the logged-in user's login info under one shared cache key through
 * DataManager, always passing true as the final argument.
 */
using System.Threading.Tasks;
using IlRifiutologo.Data;

namespace IlRifiutologo
{
    public static class LoggedUserSettings
    {
        public static async Task<UserLoginInfo> GetLoginInfoAsync()
        {
            return await DataManager.GetValueFromCacheAsync<UserLoginInfo>("userLogInfo", true);
        }

        public static async Task SetLoginInfoAsync(UserLoginInfo userLoginInfo)
        {
            await DataManager.StoreValueInCacheAsync("userLogInfo", userLoginInfo, true);
        }

        public static async Task RemoveLoginInfoAsync()
        {
            await DataManager.Invalidate("userLogInfo", true);
        }
    }
}
