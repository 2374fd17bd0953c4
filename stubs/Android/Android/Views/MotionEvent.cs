// Stand-in for Android.Views.MotionEvent (Mono.Android): the action of a touch event.
namespace Android.Views
{
    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; internal set; }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }
}
