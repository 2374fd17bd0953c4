// Stand-in for Xamarin.Essentials.EmailMessage: the fields the app fills.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public class EmailMessage
    {
        public string Subject { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }
}
