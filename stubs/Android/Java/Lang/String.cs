// Stand-in for Java.Lang.String (Mono.Android): a Java string object.
namespace Java.Lang
{
    public sealed class String : Object
    {
        readonly string _valor;

        public String(string valor)
        {
            _valor = valor;
        }

        public override string ToString() => _valor;
    }
}
