// Entry point of data received from the game sockets (connection name, bytes, receive time), raised by NetHandler.
using System;

public static class ReceiveSocketData
{
    public static event Action<string, byte[], long> OnReceivedData;

    public static void Receive(string name, byte[] data, long time)
    {
        if (OnReceivedData != null) OnReceivedData(name, data, time);
    }
}
