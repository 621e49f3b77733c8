using System.IO;
using System.Net.Sockets;
using System.Text;

//A plain socket peer: what a second client sends on a port
static class Raw
{
    internal static byte[] Exchange(int port, string request)
    {
        using (var s = new TcpClient("127.0.0.1", port))
        {
            var st = s.GetStream();
            byte[] b = Encoding.Default.GetBytes(request);
            st.Write(b, 0, b.Length);
            var ms = new MemoryStream();
            // CopyTo reads until the server closes the connection, so this returns only then; a
            // server that closes without answering gives an empty array.
            st.CopyTo(ms);
            return ms.ToArray();
        }
    }

    internal static Socket Open(int port, string hello)
    {
        var s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        s.Connect("127.0.0.1", port);
        if (hello != null) s.Send(Encoding.Default.GetBytes(hello));
        // set after the hello is sent; a Read that gets nothing throws after 5 seconds instead of
        // blocking the test.
        s.ReceiveTimeout = 5000;
        return s;
    }

    internal static string Read(Socket s)
    {
        byte[] buf = new byte[8192];
        // one Receive only: whatever arrived in that call, up to 8192 bytes; a closed connection
        // gives "".
        return Encoding.Default.GetString(buf, 0, s.Receive(buf));
    }
}
