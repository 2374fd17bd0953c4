// Stand-in for Xamarin.Essentials.FeatureNotSupportedException.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Only the parameterless constructor; Xamarin.Essentials also accepts a message.
    /// </summary>
    public class FeatureNotSupportedException : System.NotSupportedException
    {
    }
}
