/*
 * Toolbar for a page, with buttons for back, user management, settings, logout, contact and a
 * debug test page. Most handlers first play a bounce animation on the tapped element and then
 * navigate through Navigator. The host page's IsBusy flag is the shared state: it is cleared when
 * the view is built and whenever the page appears, and set just before a delayed navigation
 * starts. Logout asks for confirmation, clears the logged-in user, saves the users preference and
 * reloads the app.
 */
using AppPacientes.Helpers;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppPacientes.Debug;
using AppPacientes.Locale;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationToolbarView
    {
        /// <summary>
        /// Host page; it is also the binding context, so the XAML binds to the page's properties,
        /// such as IsBusy.
        /// </summary>
        Page pageContext;

        /// <summary>
        /// OnDebugTestOpen checks this again, so the debug page cannot open when
        /// AppManager.IsDesarrollo is false.
        /// </summary>
        public bool ShowDebugTestButton
        {
            get { return AppManager.IsDesarrollo; }
        }
        private AppManager appInstance => AppManager.Instance;
        public NavigationToolbarView(Page context)
        {
            InitializeComponent();
            pageContext = context;

            // Bindings resolve against the page rather than this view.
            BindingContext = pageContext;
            pageContext.IsBusy = false;
            // AbrirPagina hides them while it navigates; coming back to the page shows them again.
            pageContext.Appearing += (sender, e) => pageContext.IsBusy = false;
        }

        private void Atras()
        {
            Navigator.GoBack();
        }
        private void AbrirPagina(Pagina pagina)
        {
            // Hides the toolbar stacks and disables the phone button, so repeated taps cannot
            // start another navigation while the delayed one runs; they show again when the page
            // reappears.
            pageContext.IsBusy = true;

            // Only an ExtendedContentPage has HasAppeared to reset; other page types skip this
            // step.
            if ((Navigator.GetCurrentPage() as CustomRenderers.ExtendedContentPage) != null)
            {
                (Navigator.GetCurrentPage() as CustomRenderers.ExtendedContentPage).HasAppeared = false;
            }

            appInstance.Navigator.GoToPageWithDelay(pagina, false, false);
        }

        async void OnBackButtonPressed(object sender, EventArgs e)
        {
            try
            {
                // A null sender returns before any animation or navigation takes place.
                if (sender == null) return;
                await appInstance.Animator.Bounce(sender as VisualElement).ConfigureAwait(false);
                Atras();
            }
            catch (Exception ex)
            {
                // An exception leaving an async void handler cannot be caught by whoever raised
                // the event, so each handler logs it here instead.
                Logger.LogError(ex.ToString());
            }
        }

        async void OnGestionUsuariosPressed(object sender, EventArgs e)
        {
            try
            {
                await appInstance.Animator.Bounce(sender as VisualElement).ConfigureAwait(false);
                AbrirPagina(Pagina.GestionUsuarios);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }

        async void OnConfiguracionPressed(object sender, EventArgs e)
        {
            try
            {
                await appInstance.Animator.Bounce(sender as VisualElement).ConfigureAwait(false);
                AbrirPagina(Pagina.Configuracion);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }

        async void OnSalirPressed(object sender, EventArgs e)
        {
            try
            {
                // Nothing changes unless the user confirms.
                bool seguro = await UIManager.DisplayConfirmacion(AppResources.CerrarConfirmacion).ConfigureAwait(false);
                if (seguro)
                {
                    // The user is cleared before the users preference is saved and the app
                    // reloads, so both steps run with no logged-in user.
                    GestorUsuarios.UsuarioLogado = null;
                    await PreferencesManager.SavePreference(TipoPreferencia.Usuarios, "OnSalirPressed").ConfigureAwait(false);
                    Navigator.ReloadApp();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }

        async void OnTelefonoPressed(object sender, EventArgs e)
        {
            try
            {
                await appInstance.Animator.Bounce(sender as VisualElement).ConfigureAwait(false);
                
                AbrirPagina(Pagina.Contacto);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Skips the bounce and AbrirPagina, so IsBusy stays unchanged and navigation starts at
        /// once through GoToPage.
        /// </summary>
        void OnDebugTestOpen(object sender, EventArgs e)
        {
            if (ShowDebugTestButton)
                appInstance.Navigator.GoToPage(Pagina.DebugTest, false);
        }
    }
}
