// Stand-in for Android.Runtime.ResourceIdManager (Mono.Android): the ids of the Resource class are final here.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
