/*
 * A modal page that shows a description passed in by the caller and offers two actions, going to
 * the login page or to the contact page. The page is its own binding context, so the XAML binds to
 * Descripcion and to both commands. Each command awaits navigation through the shared AppManager
 * navigator and then dismisses the modal. The modal's height follows the size of a stack layout.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AltaPacienteExistePage : CustomRenderers.ModalPage
    {
        #region Atributos

        private string _descripcion;

        #endregion





        #region Commands

        public ICommand OnAccederCommand { get; private set; }

        public ICommand OnContactoCommand { get; private set; }

        #endregion

     

        #region Data Binding

        public string Descripcion
        {
            get { return _descripcion; }
            set
            {
                _descripcion = value;
                // The string must match the property name, or bound views won't refresh.
                OnPropertyChanged("Descripcion");
            }
        }

        #endregion

        #region Constructor

        public AltaPacienteExistePage(string descripcion)
        {
            InitializeComponent();

            OnAccederCommand = new Command(async () => await IrAccesoUsuario());
            OnContactoCommand = new Command(async () => await IrContacto());

            Descripcion = descripcion;

            BindingContext = this;
        }

        #endregion

        private async Task IrAccesoUsuario()
        {
            await AppManager.Instance.Navigator.GoToPage(Pagina.Login, false, false);
            // Dismiss runs only after the navigation has completed.
            Dismiss(null);
        }

        private async Task IrContacto()
        {
            await AppManager.Instance.Navigator.GoToPage(Pagina.Contacto, false, false);
            Dismiss(null);
        }

        private void StackLayout_SizeChanged(object sender, EventArgs e)
        {
            var element = sender as StackLayout;
            if (element != null)
            {
                // Width is kept and height is the layout's height plus 5, so a 200-high layout
                // gives 205.
                Size = new Size(Size.Width, element.Height + 5);
            }
        }
    }
}
