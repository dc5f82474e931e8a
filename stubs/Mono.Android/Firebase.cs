// Stand-in for Firebase Cloud Messaging (Xamarin.Firebase.Messaging) and Play services Tasks
// (Xamarin.GooglePlayServices.Tasks): the device's push token, kept in the app's data folder and
// handed out through a completed Task, and the messaging service the host delivers push messages to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.App;

namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener
    {
        void OnComplete(Task task);
    }

    public class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object result) => Result = result;

        public bool IsSuccessful => true;

        public Java.Lang.Object Result { get; }

        // The task is complete already: the listener runs later, on the main thread's queue.
        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            (SynchronizationContext.Current ?? new SynchronizationContext()).Post(_ => listener.OnComplete(this), null);
            return this;
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        // This installation's registration token: made once, then kept in the app's data folder.
        public string Token
        {
            get
            {
                string file = Path.Combine(Application.FilesDir, "firebase-token");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file);
            }
        }

        public Android.Gms.Tasks.Task GetToken() => new Android.Gms.Tasks.Task(new Java.Lang.String(Token));
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) => Data = data;

        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }
}
