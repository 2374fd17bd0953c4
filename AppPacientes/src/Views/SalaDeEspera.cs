/*
 * Page that creates one view model in its constructor, passes its Initialize to OnAppearingDelayed
 * on each appearance and clears it on each disappearance, reusing that instance across visits.
 */
using AppPacientes.CustomRenderers;
using AppPacientes.Models.Enums;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SalaDeEspera: ExtendedContentPage
	{
		SalaDeEsperaViewModel _viewModel;

		public SalaDeEspera ()
		{
			_viewModel = new SalaDeEsperaViewModel();
			TipoPagina = Pagina.SalaDeEspera;
			// Set before InitializeComponent, so XAML bindings resolve against the view model as
			// they are created.
			BindingContext = _viewModel;
			InitializeComponent ();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			OnAppearingDelayed(_viewModel.Initialize, 100);
		}

		protected override void OnDisappearing()
		{
			_viewModel.Clear();
			base.OnDisappearing();
		}
	}
}
