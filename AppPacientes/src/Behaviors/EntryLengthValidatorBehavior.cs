/*
 * Keeps an Entry's text within MaxLength characters: on every TextChanged, longer text is cut to
 * its first MaxLength characters, raising TextChanged once more with text that now fits.
 */
using Xamarin.Forms;

namespace AppPacientes.Behaviors
{
    /// <summary>
    /// Corta el texto de un Entry a MaxLength caracteres mientras se escribe.
    /// </summary>
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // MaxLength starts at 0, so left unset it empties any text typed.
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }
    }
}
