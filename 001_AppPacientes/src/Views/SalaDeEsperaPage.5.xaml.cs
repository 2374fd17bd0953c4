using System.Collections.Generic;
using System.Dynamic;
using System.Timers;

using AppPacientes.Helpers;
using AppPacientes.Resources;
using AppPacientes.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DataContracts;
using ModelContracts;

using WebAPIBusiness.BussinessEntities;
using static AppPacientes.CustomRenderers.ExtendedEntry;
using AppPacientes.Models;
using AppPacientes.ViewModels;
using AppPacientes.CustomWindow;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalaDeEspera : ExtendedContentPage
    {
        #region Local Variables
        List<string> list = new List<string>();
        /// <summary>
        /// Null until the page builds its layout.
        /// </summary>
        Grid pMainGrid = null;
        ScrollView pScrollView = null;
        string sFiltro = "";
        /// <summary>
        /// Holds the waiting appointments as loaded.
        /// </summary>
        IEnumerable<CitaEsperaDto> _dataSource;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so any page update from its
        /// handler must be marshalled to the main thread.
        /// </summary>
        System.Timers.Timer _timer;
        #endregion
    }
}
