/*
 * Stops repeated taps from pushing pages twice: a push happens only if the caller's key has not
 * opened a page in the last two seconds. A per-key semaphore makes checks for the same key run one
 * at a time. The last open time sits in a CacheDictionary that drops it after two seconds.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public static class NavigationExtensions
    {
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> _keyLocks = new ConcurrentDictionary<string, SemaphoreSlim>();
        private static readonly CacheDictionary<string, DateTimeOffset?> _lastClickTimeDictionary = new CacheDictionary<string, DateTimeOffset?>();

        /// <summary>
        /// The default key is the calling member's name. Different handlers therefore throttle
        /// independently, while repeated taps in one handler share a timer.
        /// </summary>
        public static async Task OpenPageSingleClickAsync(this INavigation navigation, Page page, [CallerMemberName] string methodName = "no_member")
        {
            if (await CanOpen(methodName))
            {
                await navigation.PushAsync(page);
            }
        }

        public static async Task OpenModalPageSingleClickAsync(this INavigation navigation, Page page, [CallerMemberName] string methodName = "no_member")
        {
            if (await CanOpen(methodName))
            {
                await navigation.PushModalAsync(page);
            }
        }

        public static async ValueTask<bool> CanOpen(string key)
        {
            var keyLock = _keyLocks.GetOrAdd(key, x => new SemaphoreSlim(1));
            await keyLock.WaitAsync();
            try
            {
                var now = DateTimeOffset.Now;
                var lastClick = _lastClickTimeDictionary[key];
                if (!lastClick.HasValue)
                {
                    _lastClickTimeDictionary.Store(key, now, TimeSpan.FromSeconds(2));
                    return true;
                }

                // The stored time expires after two seconds, so a value found here is usually
                // recent and the open is refused.
                if ((now - lastClick.Value).TotalSeconds < 2) return false;
            }
            finally
            {
                keyLock.Release();
            }

            return true;
        }
    }
}
