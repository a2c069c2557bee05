/*
 * Opens a TCP connection to conHost:conPort in Awake and immediately sends one line. Update then
 * polls the stream each frame and passes any available bytes to OnReceivedData, which logs them as
 * UTF-8 by default. OnDestroy closes the writer, the reader and the socket. If connecting throws,
 * the error is logged and the streams stay null, so Write and Read log an error and return.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class TCPConnection : MonoBehaviour
{
    #region private members 	
    /// <summary> 	
    /// TCPClient 
    /// </summary> 	
    private TcpClient mySocket;

    private NetworkStream theStream;
    private StreamWriter theWriter;
    private StreamReader theReader;
    #endregion
    public Action<byte[]> OnReceivedData;
    #region public members 	
    /// <summary> 	
    /// TCP Server IP
    /// </summary> 	
    public String conHost = "127.0.0.1";

    /// <summary> 	
    /// TCP Server Port
    /// </summary> 	
    public Int32 conPort = 1337;
    #endregion

    private void Awake()
    {
        // The default handler decodes the received bytes as UTF-8 text for logging. Other
        // listeners can be added to the same delegate.
        OnReceivedData += bytes => Debug.Log("Received: " + Encoding.UTF8.GetString(bytes));
        Connect(conHost, conPort);
        Write("stuff");
    }

    private void Update()
    {
        Read();
    }

    private void OnDestroy()
    {
        CloseConnection();
    }

    /// <summary> 	
    /// Connect to TCP server
    /// </summary> 	
    public void Connect(string host, int port)
    {
        try
        {
            mySocket = new TcpClient(host, port);
            theStream = mySocket.GetStream();
            theWriter = new StreamWriter(theStream);
            theReader = new StreamReader(theStream);
        }
        catch (Exception e)
        {
            Debug.LogError("Socket error:" + e);
        }
    }

    /// <summary> 	
    /// Writing with Stream Writer to server
    /// </summary> 	
    public void Write(string line)
    {
        if (theWriter == null)
        {
            Debug.LogError("streamWriter is null");
            return;
        }
        // Each write ends with CRLF and is flushed right away, so the line is sent without waiting
        // for a buffer to fill.
        theWriter.Write(line + "\r\n");
        theWriter.Flush();
    }

    /// <summary> 	
    /// Read available data from server
    /// </summary> 	
    private void Read()
    {
        if (theReader == null)
        {
            Debug.LogError("streamReader is null");
            return;
        }

        // Reads only when bytes are already waiting, so the per-frame call does not wait on the
        // network.
        if (theStream.DataAvailable)
        {
            // The buffer is sized to the socket's send buffer size, then shrunk to the number of
            // bytes actually read before it is passed on.
            byte[] bytes = new byte[mySocket.SendBufferSize];
            int count = theStream.Read(bytes, 0, bytes.Length);
            if (count < bytes.Length) Array.Resize(ref bytes, count);
            if (OnReceivedData != null) OnReceivedData(bytes);
        }
    }

    public void CloseConnection()
    {
        if (theWriter != null) theWriter.Close();
        if (theReader != null) theReader.Close();

        if (mySocket != null) mySocket.Close();
    }

}
