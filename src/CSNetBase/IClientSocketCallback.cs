/*
 * Callback interface for a client socket's connect failure and closing.
 */
using System.Net.Sockets;

namespace CSNetBase
{
    public interface IClientSocketCallback
    {
        void OnConnectError();
        void OnClose(SocketError errorCode);
    }
}
