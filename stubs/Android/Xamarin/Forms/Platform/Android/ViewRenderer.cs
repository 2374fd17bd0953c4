// Stand-in for Xamarin.Forms.Platform.Android.ViewRenderer and ElementChangedEventArgs: a native view made for
// an element when the device shows it.
using System;
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        public void SetElement(TView element)
        {
            var anterior = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TView>(anterior, element));
        }

        protected abstract TNativeView CreateNativeControl();

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            // Xamarin.Forms leaves creating Control to subclasses via SetNativeControl; this base
            // calls CreateNativeControl itself on the first non-null element.
            if (Control == null && e.NewElement != null)
                Control = CreateNativeControl();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }
}
