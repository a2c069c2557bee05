/*
 * Treats a socket as closed when it polls readable but holds no data, or when polling throws.
 */
using System;
using System.Net.Sockets;

public static class SocketExtensions {
    public static bool CheckConnection(this Socket socket) {
        try {
            return !(socket.Poll(1, SelectMode.SelectRead) && socket.Available == 0);
        } catch (Exception) {
            return false;
        }
    }
}
