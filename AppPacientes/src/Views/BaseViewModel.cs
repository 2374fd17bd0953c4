using System.ComponentModel;
using System.Runtime.CompilerServices;
using AppPacientes.Helpers;

namespace AppPacientes.Views
{
    /// <summary>
    /// Base de los view models: notificación de cambios y estados de ocupado y de carga.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected readonly AppManager _appManager = AppManager.Instance;

        bool _isBusy;
        bool _isLoading;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// El view model está trabajando; las páginas desactivan sus controles mientras tanto.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Indicador de carga global, lo activan UIManager.StartCargando y StopCargando.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public BaseViewModel()
        {
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
