/*
 * Checks a platform permission and runs the grant or denied callback, asking the user without a
 * rationale at most once. The first request records the permission type's name in
 * Settings.Current.FirstTimeAskedPermissions. After that, a denial goes straight to the denied
 * callback unless the platform says a rationale should be shown. Any exception goes to App.Logger,
 * when it is set, together with GetConfigData().
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IlRifiutologo
{
    /// <summary>
    /// In caso di crash, le richieste di autorizzazione all'utente vanno protette, in questo modo:
    ///  try
    ///  {
    ///      await Permissions.RequestAsync<Permissions.Camera>();
    ///  }
    ///  catch (Exception ex)
    ///  {
    ///      // Handle exception
    ///  }
    /// </summary>
    public static class PermissionUtility
    {
        public static async Task InvokeWithPermissionsCheck<T>(Action grantAction, Action deniedAction = null) where T : Permissions.BasePermission, new()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<T>();
                if (status != PermissionStatus.Granted)
                {
                    
                    var alreadyAskedPermissions = Settings.Current.FirstTimeAskedPermissions;

                    if (alreadyAskedPermissions.Contains(typeof(T).Name))
                    {
                        // A recorded name means the user was already asked, so without a rationale
                        // to show no new request is made and the denial stands.
                        if (!Permissions.ShouldShowRationale<T>())
                        {
                            deniedAction?.Invoke();
                            return;
                        }
                    }
                    else
                    {
                        alreadyAskedPermissions.Add(typeof(T).Name);
                        // Assigning the list back is what stores the name, because the getter
                        // returns a fresh list.
                        Settings.Current.FirstTimeAskedPermissions = alreadyAskedPermissions;
                    }
                    status = await Permissions.RequestAsync<T>();            

                }

                if (status == PermissionStatus.Granted)
                {
                    grantAction?.Invoke();
                }
                else if (status != PermissionStatus.Unknown)
                {
                    deniedAction?.Invoke();
                }
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
            }
        }
    }
}
