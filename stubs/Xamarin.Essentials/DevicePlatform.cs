// Stand-in for Xamarin.Essentials.DevicePlatform.
namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        readonly string _plataforma;

        DevicePlatform(string plataforma)
        {
            _plataforma = plataforma;
        }

        /// <summary>
        /// Only Android and iOS here; Xamarin.Essentials adds UWP, macOS, tvOS, watchOS, Tizen,
        /// Unknown.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left._plataforma == right._plataforma;

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !(left == right);

        public override bool Equals(object obj) => obj is DevicePlatform otra && otra == this;

        public override int GetHashCode() => _plataforma?.GetHashCode() ?? 0;

        public override string ToString() => _plataforma ?? string.Empty;
    }
}
