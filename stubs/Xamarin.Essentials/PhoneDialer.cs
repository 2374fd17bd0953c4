// Stand-in for Xamarin.Essentials.PhoneDialer (Android): a DIAL intent with the number.
using Android.Content;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new System.ArgumentNullException(nameof(number));
            // Unlike Xamarin.Essentials, there is no FeatureNotSupportedException when no dialer
            // app exists.
            var intent = new Intent(Intent.ActionDial, global::Android.Net.Uri.Parse("tel:" + number));
            intent.AddFlags(ActivityFlags.NewTask);
            Platform.AppContext.StartActivity(intent);
        }
    }
}
