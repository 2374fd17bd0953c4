using System;
using Xamarin.Forms;

namespace AppPacientes.CustomRenderers.CalendarControl
{
    /// <summary>
    /// Día destacado del calendario con sus propios colores. Un color sin indicar (Color.Default)
    /// deja el del calendario; con Selectable a false el día no se puede tocar.
    /// </summary>
    public class SpecialDate
    {
        public SpecialDate(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; set; }

        public Color BackgroundColor { get; set; } = Color.Default;

        public Color TextColor { get; set; } = Color.Default;

        public bool Selectable { get; set; } = true;
    }
}
