// Stand-in for Android's SharedPreferences files: shared_prefs/<name>.xml inside the app-data folder, written
// on Commit/Apply, so they survive an app restart.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;

namespace Dispositivo
{
    /// <summary>
    /// Every read loads the XML file again and keeps only its string entries, where Android also
    /// stores other types. Edit returns a separate object whose pending changes are written on
    /// Commit. Apply writes at once, like Commit, where Android writes in the background.
    /// </summary>
    public class PreferenciasCompartidas : ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly object _bloqueo = new object();
        readonly string _fichero;
        readonly Dictionary<string, string> _cambios = new Dictionary<string, string>();

        PreferenciasCompartidas(string nombre)
        {
            _fichero = Path.Combine(Proceso.Carpeta("shared_prefs"), nombre + ".xml");
        }

        public static ISharedPreferences Abrir(string nombre) => new PreferenciasCompartidas(nombre);

        Dictionary<string, string> Leer()
        {
            if (!File.Exists(_fichero))
                return new Dictionary<string, string>();
            return XDocument.Load(_fichero).Root.Elements("string")
                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
        }

        public IDictionary<string, object> All
        {
            get { lock (_bloqueo) return Leer().ToDictionary(p => p.Key, p => (object)p.Value); }
        }

        public string GetString(string key, string defValue)
        {
            lock (_bloqueo) return Leer().TryGetValue(key, out var valor) ? valor : defValue;
        }

        public ISharedPreferencesEditor Edit() => new PreferenciasCompartidas(Path.GetFileNameWithoutExtension(_fichero));

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            _cambios[key] = value;
            return this;
        }

        public ISharedPreferencesEditor Remove(string key)
        {
            _cambios[key] = null;
            return this;
        }

        public bool Commit()
        {
            lock (_bloqueo)
            {
                var valores = Leer();
                foreach (var cambio in _cambios)
                {
                    if (cambio.Value == null)
                        valores.Remove(cambio.Key);
                    else
                        valores[cambio.Key] = cambio.Value;
                }
                _cambios.Clear();
                new XDocument(new XElement("map", valores.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value))))
                    .Save(_fichero);
            }
            return true;
        }

        public void Apply() => Commit();
    }
}
