// Stand-in for Java.Util.UUID (Mono.Android): a random UUID.
using System;

namespace Java.Util
{
    public class UUID : Java.Lang.Object
    {
        readonly Guid _valor;

        UUID(Guid valor)
        {
            _valor = valor;
        }

        public static UUID RandomUUID() => new UUID(Guid.NewGuid());

        public override string ToString() => _valor.ToString("D");
    }
}
