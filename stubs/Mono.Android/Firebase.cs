// Stand-in for Firebase Cloud Messaging (Xamarin.Firebase.Messaging) and Play services Tasks
// (Xamarin.GooglePlayServices.Tasks): the device's push token, handed out through a completed
// Task, and the messaging service the host delivers push messages to.
using System;
using System.Collections.Generic;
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

        // The task is complete already, so the listener is called now.
        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            listener.OnComplete(this);
            return this;
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        // This installation's registration token.
        public string Token { get; } = Guid.NewGuid().ToString("N");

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
