using AppPacientes.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ExtendedContentPage
    {
    
        
    }
}
