// Stand-in for Java.Net.Socket (Mono.Android): a real TCP connect with a timeout.
using System;

namespace Java.Net
{
    public class Socket : Java.Lang.Object
    {
        readonly System.Net.Sockets.TcpClient _cliente = new System.Net.Sockets.TcpClient();

        public void Connect(SocketAddress endpoint, int timeout)
        {
            var direccion = (InetSocketAddress)endpoint;
            try
            {
                // Java takes timeout 0 as no limit and throws SocketTimeoutException; here 0
                // expires at once and throws IOException.
                if (!_cliente.ConnectAsync(direccion.HostName, direccion.Port).Wait(timeout))
                    throw new Java.IO.IOException("connect timed out");
            }
            catch (AggregateException ex)
            {
                throw new Java.IO.IOException(ex.InnerException?.Message);
            }
        }

        protected override void Dispose(bool disposing) => _cliente.Dispose();
    }

    public abstract class SocketAddress : Java.Lang.Object
    {
    }

    public class InetSocketAddress : SocketAddress
    {
        public InetSocketAddress(string hostname, int port)
        {
            HostName = hostname;
            Port = port;
        }

        public string HostName { get; }

        public int Port { get; }
    }
}
