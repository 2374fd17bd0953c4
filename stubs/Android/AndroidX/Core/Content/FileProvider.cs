// Stand-in for AndroidX.Core.Content.FileProvider: content:// URIs for the app's files, under the roots of
// Resources/xml/provider_paths.xml (external-files-path, cache-path) of the manifest's provider.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;

namespace AndroidX.Core.Content
{
    public class FileProvider : Java.Lang.Object
    {
        static (string Nombre, string Carpeta)[] Raices(string authority)
        {
            if (authority != Dispositivo.Proceso.Paquete + ".fileprovider")
                throw new ArgumentException("No hay un proveedor con la autoridad " + authority);
            var fichero = Path.Combine(Dispositivo.Recursos.CarpetaApp, "Resources", "xml", "provider_paths.xml");
            // Unlisted element types all fall to the files folder here; AndroidX roots each type
            // separately.
            return XDocument.Load(fichero).Root.Elements().Select(e => (
                (string)e.Attribute("name"),
                Path.Combine(e.Name.LocalName == "cache-path" ? Dispositivo.Proceso.Carpeta("cache")
                    : e.Name.LocalName == "external-files-path" ? Dispositivo.Proceso.Carpeta(Path.Combine("external", "files"))
                    : Dispositivo.Proceso.Carpeta("files"),
                    (string)e.Attribute("path") ?? "")))
                .ToArray();
        }

        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            foreach (var raiz in Raices(authority))
            {
                var carpeta = Path.GetFullPath(raiz.Carpeta).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // First matching root wins here, path unencoded; AndroidX takes the longest
                // matching root and percent-encodes.
                if (file.AbsolutePath.StartsWith(carpeta))
                    return Android.Net.Uri.Parse($"content://{authority}/{raiz.Nombre}/{file.AbsolutePath.Substring(carpeta.Length).Replace('\\', '/')}");
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
        }

        /// <summary>El fichero al que apunta una URI content:// de este proveedor.</summary>
        internal static string Fichero(string uri)
        {
            var partes = uri.Substring("content://".Length).Split(new[] { '/' }, 3);
            var raiz = Raices(partes[0]).First(r => r.Nombre == partes[1]);
            return Path.GetFullPath(Path.Combine(raiz.Carpeta, partes[2]));
        }
    }
}
