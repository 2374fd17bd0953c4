/*
 * Android side of two Xamarin.Forms effects, exported under the shared group name.
 * LongPressedEffectAndroid subscribes its handler to the native control's Touch event, or to the
 * container's when there is no control, and reads the command and its parameter from the element's
 * LongPressedEffect properties. TintImageEffect looks up its shared-code effect on the element and
 * colors an ImageView with that effect's TintColor.
 */
using AppPacientes.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System;
using System.Linq;

[assembly: ResolutionGroupName(AppPacientes.Effects.TintImageEffect.GroupName)]
[assembly: ExportEffect(typeof(AppPacientes.Droid.Effects.TintImageEffect), AppPacientes.Effects.TintImageEffect.Name)]
[assembly: ExportEffect(typeof(AppPacientes.Droid.Effects.LongPressedEffectAndroid), AppPacientes.Effects.LongPressedEffect.Name)]

namespace AppPacientes.Droid.Effects
{
    /// <summary>
    /// Runs the bound command once a touch, on its first event.
    /// </summary>
    public class LongPressedEffectAndroid : PlatformEffect
    {
        /// <summary>
        /// Guards OnAttached and OnDetached so the handler is added once and removed only if it was
        /// added.
        /// </summary>
        private bool _attached;
        /// <summary>
        /// True from the first event of a touch until its Up or Cancel event.
        /// </summary>
        private bool _touchInitialized;

        protected override void OnAttached()
        {
            if (!_attached)
            {
                if (Control != null)
                {
                    Control.Touch += Control_Touch;
                }
                else
                {
                    Container.Touch += Control_Touch;
                }

                _attached = true;
            }
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                // Uses the same Control-or-Container choice as OnAttached, so the handler is
                // removed from the view it was added to.
                if (Control != null)
                {
                    Control.Touch -= Control_Touch;
                }
                else
                {
                    Container.Touch -= Control_Touch;
                }

                _attached = false;
            }
        }

        /// <summary>
        /// Example: Down runs the command and sets the flag, Move returns, Up clears it. Events
        /// that are not TouchEventArgs give a null action and count as the first event of a touch.
        /// </summary>
        private void Control_Touch(object sender, EventArgs e)
        {
            // The touch ends when the finger lifts or the touch is cancelled: the next one runs the
            // command again.
            var accion = (e as global::Android.Views.View.TouchEventArgs)?.Event?.Action;
            if (accion == global::Android.Views.MotionEventActions.Up || accion == global::Android.Views.MotionEventActions.Cancel)
            {
                _touchInitialized = false;
                return;
            }

            // The later events of the same touch (move) do not run it again.
            if (_touchInitialized)
            {
                return;
            }

            _touchInitialized = true;
            Console.WriteLine("Invoking long click command");
            LongPressedEffect.GetCommand(Element)?.Execute(LongPressedEffect.GetCommandParameter(Element));
        }
    }
    public class TintImageEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                var effect = (AppPacientes.Effects.TintImageEffect)Element.Effects.FirstOrDefault(e => e is AppPacientes.Effects.TintImageEffect);
                var control = Control as global::Android.Widget.ImageView;

                // Nothing is tinted when the effect is missing or the native control is not an
                // ImageView.
                if (effect == null || control == null)
                {
                    return;
                }

                // SrcIn keeps the image's shape (its alpha) and paints it in the tint color.
                var porterDuffColorFilter = new global::Android.Graphics.PorterDuffColorFilter(effect.TintColor.ToAndroid(), global::Android.Graphics.PorterDuff.Mode.SrcIn);
                control.SetColorFilter(porterDuffColorFilter);
            }
            catch (Java.Lang.Exception)
            {
            }
        }

        protected override void OnDetached()
        {
        }
    }
}
