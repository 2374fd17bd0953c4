using AppPacientes.CustomRenderers;
using AppPacientes.ViewModels;
using System;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    public partial class SalaDeEspera : ExtendedContentPage
    {

        public SalaDeEspera()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts context to SalaDeEsperaViewModel; any other context type throws
        /// InvalidCastException here.
        /// </summary>
        protected override bool Sp(object context, Exception exception)
        {
            ((SalaDeEsperaViewModel)context).IsBusy = false;

            // Always returns true after clearing the busy indicator.
            return true;
        }
    }
}
