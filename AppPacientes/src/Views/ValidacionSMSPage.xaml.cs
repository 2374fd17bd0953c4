/*
 * Builds the XAML layout, binds the page to one view model it creates, and has that same view
 * model initialize whenever the page appears.
 */
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ValidacionSMSPage : global::AppPacientes.CustomRenderers.ExtendedContentPage
	{
		private ValidacionSMSViewModel _viewModel;

		public ValidacionSMSPage()
		{
			InitializeComponent();
			_viewModel = new ValidacionSMSViewModel();
			BindingContext = _viewModel;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, not only the first.
			_viewModel.Initialize();
		}
	}
}
