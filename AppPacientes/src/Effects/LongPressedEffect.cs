using System.Windows.Input;
using Xamarin.Forms;

namespace AppPacientes.Effects
{
    /// <summary>
    /// Efecto de pulsación: la plataforma ejecuta el Command adjunto al elemento, con su
    /// CommandParameter, cuando se toca.
    /// </summary>
    public class LongPressedEffect : RoutingEffect
    {
        public const string Name = "LongPressedEffect";

        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressedEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressedEffect), null);

        /// <summary>
        /// Se resuelve con el id "AppPacientes.LongPressedEffect", que la plataforma debe registrar.
        /// </summary>
        public LongPressedEffect() : base(TintImageEffect.GroupName + "." + Name)
        {
        }

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);
    }
}
