using System;

namespace AppPacientes.CustomRenderers.CalendarControl
{
    /// <summary>
    /// Fecha que acompaña a los eventos del calendario: en las flechas, el primer día del mes que pasa a mostrarse.
    /// </summary>
    public class DateTimeEventArgs : EventArgs
    {
        public DateTime DateTime { get; set; }
    }
}
