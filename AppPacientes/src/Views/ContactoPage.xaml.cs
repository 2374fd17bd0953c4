/*
 * Contact page that sets its page type, then binds a lazily created view model each time it is
 * shown.
 */
using AppPacientes.CustomRenderers;
using AppPacientes.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactoPage : ExtendedContentPage
	{
		private ContactoViewModel _viewModel;
		public ContactoPage()
		{
			InitializeComponent();
			TipoPagina = Models.Enums.Pagina.Contacto;
		}
		
		protected override void OnAppearing()
        {
			base.OnAppearing();
			// The view model is created only on first appearance, so later appearances keep the
			// same instance, yet Initialize runs every time.
			BindingContext = _viewModel = _viewModel ?? new ContactoViewModel();
			_viewModel.Initialize();
		}
	}
}
