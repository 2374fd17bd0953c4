// Stand-in for Plugin.CurrentActivity: the activity on top, kept through the application's lifecycle callbacks.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new ActividadActual();
    }

    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        void Init(Application application);
    }

    class ActividadActual : Java.Lang.Object, ICurrentActivity, Application.IActivityLifecycleCallbacks
    {
        public Activity Activity { get; set; }

        public void Init(Application application) => application.RegisterActivityLifecycleCallbacks(this);

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;

        public void OnActivityResumed(Activity activity) => Activity = activity;

        public void OnActivityDestroyed(Activity activity)
        {
            if (Activity == activity)
                Activity = null;
        }

        /// <summary>
        /// Plugin.CurrentActivity raises ActivityStateChanged when an activity pauses, starts or
        /// stops; this stub has no such event and does nothing here.
        /// </summary>
        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
