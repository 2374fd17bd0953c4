/*
 * XAML markup extension that looks up its Text key in the AppPacientes.Locale.AppResources
 * resources. It uses a culture chosen when the extension is constructed, and returns the key
 * itself when no translation is found.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using AppPacientes.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Locale
{
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {        
        CultureInfo _ci;

        private const string ResourceId = "AppPacientes.Locale.AppResources";
        public TranslateExtension()
        {
            // A culture is only chosen on iOS and Android. On other platforms _ci stays null, and
            // ResourceManager then uses the current UI culture.
            if (Device.RuntimePlatform == "iOS" ||
                Device.RuntimePlatform == "Android")
            {
                try
                {
                    _ci = Helper.GetCurrentCulture(false);
                    if (_ci == null)
                    {
                        // CultureInfo.CurrentCulture is assigned later on the main thread, so a
                        // ProvideValue call made before that callback runs still passes a null
                        // culture.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _ci = CultureInfo.CurrentCulture;
                        });
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine($"Excepcion al obtener el CurrentCulture. Detalle del error:\n{e}");
                }
            }
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            // A new ResourceManager is created on every call, reading the resources embedded in
            // this assembly.
            ResourceManager resourceManager = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            string translation = resourceManager.GetString(Text, _ci);

            // A missing key shows the key text itself instead of a blank.
            if (translation == null)
            {
                translation = Text;
            }
            return translation;
        }
    }
}
