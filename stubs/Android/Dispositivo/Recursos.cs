// Stand-in for the app's compiled resources: the ids of the app's Resource.String class (found through its
// ResourceDesigner attribute) and their texts in Resources/values/strings.xml beside the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Dispositivo
{
    public static class Recursos
    {
        static Dictionary<int, string> _textos;

        /// <summary>Carpeta de la app instalada (la del manifiesto y los recursos).</summary>
        public static string CarpetaApp { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        public static string Texto(int id)
        {
            if (_textos == null)
                _textos = Cargar();
            if (!_textos.TryGetValue(id, out var texto))
                throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return texto;
        }

        static Dictionary<int, string> Cargar()
        {
            // Only values/strings.xml is read, so locale folders such as values-en are ignored and
            // escapes like \' stay raw, whereas Android chooses the folder by locale and unescapes
            // them.
            var fichero = Path.Combine(CarpetaApp, "Resources", "values", "strings.xml");
            var textos = File.Exists(fichero)
                ? XDocument.Load(fichero).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
                : new Dictionary<string, string>();
            var resultado = new Dictionary<int, string>();
            foreach (var ensamblado in Proceso.Ensamblados())
            {
                var designer = ensamblado.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
                var clase = designer == null ? null : ensamblado.GetType(designer.FullName + "+String");
                if (clase == null)
                    continue;
                foreach (var campo in clase.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (textos.TryGetValue(campo.Name, out var texto))
                        resultado[(int)campo.GetValue(null)] = texto;
                }
            }
            return resultado;
        }
    }
}
