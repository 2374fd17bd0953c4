// Stand-in for Java.IO.File (Mono.Android): a path on the phone's disk (inside the app-data folder).
namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public bool SetReadable(bool readable) => System.IO.File.Exists(AbsolutePath);
    }
}
