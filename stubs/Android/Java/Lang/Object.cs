// Stand-in for Java.Lang.Object (Mono.Android): the base of every Java-side object; here a plain disposable object.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
