// Stand-in for Android.OS.Bundle (Mono.Android): string values by key.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        /// <summary>
        /// Only strings here; Android's Bundle holds many value types.
        /// </summary>
        readonly Dictionary<string, string> _valores = new Dictionary<string, string>();

        public void PutString(string key, string value) => _valores[key] = value;

        public string GetString(string key) => _valores.TryGetValue(key, out var valor) ? valor : null;

        internal Dictionary<string, string> Valores => new Dictionary<string, string>(_valores);
    }
}
