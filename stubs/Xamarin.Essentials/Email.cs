// Stand-in for Xamarin.Essentials.Email (Android): a SENDTO intent to the recipients with the subject.
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            var intent = new Intent(Intent.ActionSendto, global::Android.Net.Uri.Parse("mailto:" + string.Join(",", message.To)));
            intent.PutExtra(Intent.ExtraSubject, message.Subject);
            intent.AddFlags(ActivityFlags.NewTask);
            Platform.AppContext.StartActivity(intent);
            return Task.CompletedTask;
        }
    }
}
