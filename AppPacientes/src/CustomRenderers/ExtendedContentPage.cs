using System;
using System.Linq;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using AppPacientes.Resources.Constantes;
using AppPacientes.Views;
using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    /// <summary>
    /// Página base de la app. Expone lo que leen el marco común de las páginas (BasePageTemplate)
    /// y la barra de navegación (NavigationToolbarView), que se coloca como vista del título.
    /// </summary>
    public class ExtendedContentPage : ContentPage
    {
        protected readonly AppManager _appManager = AppManager.Instance;

        Pagina _tipoPagina;
        bool _isLoading;
        bool _hasAppeared;
        Thickness _contentPadding = new Thickness(10);
        string _burbujaGlobalTexto;
        bool _burbujaGlobalVisible;
        bool _isMenuPrincipal;
        bool _showLogoBridania;

        public ExtendedContentPage()
        {
            NavigationPage.SetTitleView(this, new NavigationToolbarView(this));
        }

        /// <summary>
        /// Tipo de la página; de él dependen la cabecera con el nombre del usuario y los botones de
        /// la barra.
        /// </summary>
        public Pagina TipoPagina
        {
            get { return _tipoPagina; }
            set
            {
                _tipoPagina = value;
                OnPropertyChanged();
                ActualizarCabecera();
            }
        }

        /// <summary>
        /// La página tiene otra debajo en la pila; es false en las páginas raíz.
        /// </summary>
        public bool HasParent { get; set; } = true;

        /// <summary>
        /// Muestra el indicador de carga sobre toda la página.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// La página ha aparecido; el marco muestra el contenido solo mientras es true.
        /// </summary>
        public bool HasAppeared
        {
            get { return _hasAppeared; }
            set
            {
                _hasAppeared = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Margen interior del contenido dentro del marco.
        /// </summary>
        public Thickness ContentPadding
        {
            get { return _contentPadding; }
            set
            {
                _contentPadding = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Cabecera con el nombre del usuario logado y el botón de cerrar sesión, salvo en las
        /// páginas de ParametroPagina.PaginasSinNombreUsuario.
        /// </summary>
        public bool ShowNombreUsuario => GestorUsuarios.UsuarioLogado != null && !ParametroPagina.PaginasSinNombreUsuario.Contains(TipoPagina);

        public string NombreUsuario => GestorUsuarios.UsuarioLogado?.NombreApellidos;

        public string BurbujaGlobalTexto
        {
            get { return _burbujaGlobalTexto; }
            set
            {
                _burbujaGlobalTexto = value;
                OnPropertyChanged();
            }
        }

        public bool BurbujaGlobalVisible
        {
            get { return _burbujaGlobalVisible; }
            set
            {
                _burbujaGlobalVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// En el menú principal la barra muestra el botón del teléfono.
        /// </summary>
        public bool IsMenuPrincipal
        {
            get { return _isMenuPrincipal; }
            set
            {
                _isMenuPrincipal = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// La barra muestra el logo en lugar del título.
        /// </summary>
        public bool ShowLogoBridania
        {
            get { return _showLogoBridania; }
            set
            {
                _showLogoBridania = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Botón de usuarios de la barra, salvo en la propia gestión de usuarios.
        /// </summary>
        public bool ShowGestionUsuarios => TipoPagina != Pagina.GestionUsuarios;

        /// <summary>
        /// Botón de configuración de la barra, salvo en la propia configuración.
        /// </summary>
        public bool ShowConfiguracion => TipoPagina != Pagina.Configuracion;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            HasAppeared = true;
            ActualizarCabecera();

            // Al entrar o salir un usuario se envía Mensaje.Login: la cabecera lo refleja sin
            // esperar a la siguiente aparición.
            MessagingCenter.Subscribe<MessagingService>(this, Mensaje.Login.ToString(), sender => Device.BeginInvokeOnMainThread(ActualizarCabecera));
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<MessagingService>(this, Mensaje.Login.ToString());
            base.OnDisappearing();
        }

        /// <summary>
        /// Ejecuta la acción en el hilo principal pasados los milisegundos indicados, para que la
        /// carga de datos empiece cuando la transición de la página ha terminado.
        /// </summary>
        protected void OnAppearingDelayed(Action accion, int milisegundos)
        {
            Device.StartTimer(TimeSpan.FromMilliseconds(milisegundos), () =>
            {
                try
                {
                    accion?.Invoke();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.ToString(), null, nameof(OnAppearingDelayed));
                }

                return false;
            });
        }

        void ActualizarCabecera()
        {
            OnPropertyChanged(nameof(ShowNombreUsuario));
            OnPropertyChanged(nameof(NombreUsuario));
            OnPropertyChanged(nameof(ShowGestionUsuarios));
            OnPropertyChanged(nameof(ShowConfiguracion));
        }
    }
}
