/*
 * On app start, flags the app manager as started, initializes it, and shows a StartupPage inside a
 * navigation bar colored from app resources, logging any failure.
 */
using System;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Models;
using AppPacientes.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes
{
    public partial class App : Application
    {
        protected override async void OnStart()
        {
            try
            {
                Logger.LogDebug("XamarinForms -> OnStart()...");
                AppManager.Instance.AppStart = true;
                _appManager.Initialize();

                var navigationPage = new NavigationPage(new StartupPage());
                // If a resource is absent or is not a Color, the cast yields null and the default
                // (white text, blue background) applies.
                var toolbarTextColor = ResourceHelper.GetResource("ToolbarElementColor") as Color? ?? Color.White;
                var toolbarBackgroundColor = ResourceHelper.GetResource("ToolbarColor") as Color? ?? Color.Blue;
                navigationPage.BarTextColor = toolbarTextColor;
                navigationPage.BarBackgroundColor = toolbarBackgroundColor;

                Application.Current.MainPage = navigationPage;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so MainPage is not replaced when setup
                // fails.
                Logger.LogError("Excepcion en OnStart : " + ex);

            }

        }
    }
}
