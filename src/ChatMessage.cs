/*
 * Frames chat messages for the socket stream and parses them back. Each frame is a six-byte
 * marker, two lengths for the room and the message text, then both UTF-8 strings. Serialize writes
 * a frame and the byte constructor reads one, then parses the text as JSON. ParseMessages walks a
 * received buffer frame by frame. It prepends bytes left over from the previous call and hands
 * back any incomplete tail through its ref argument, so a stream split over several reads still
 * yields whole messages. Create and CreateCommand build the JSON bodies for plain and command
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJson;

public class ChatMessage {
    /// <summary>
    /// Frame markers: a Type of 2 selects HEADER2 when writing, and any other Type selects HEADER.
    /// </summary>
    public static readonly byte[] HEADER = new byte[] { 1, 2, 3, 4, 5, 6 };
    public static readonly byte[] HEADER2 = new byte[] { 3, 4, 5, 6, 7, 8 };
    public object Message;
    public string Room;
    /// <summary>
    /// Defaults to 1, so messages built by the two short constructors are framed with HEADER.
    /// </summary>
    public int Type = 1;

    public ChatMessage(string room, object message) {
        Message = message;
        Room = room;
    }

    public ChatMessage(string room, object message, int type) {
        Message = message;
        Room = room;
        Type = type;
    }

    public ChatMessage(byte[] bytes, int offset = 0, int type = 0) {
        // Here a type of 1 reads HEADER, and 0, 2 or any other value reads HEADER2; ParseMessages
        // passes only 1 or 2.
        var header = type == 1 ? HEADER : HEADER2;

        // The buffer must hold the marker, two four-byte lengths and at least one more byte. A
        // throw here makes ParseMessages stop and keep the bytes from this frame onward as
        // overflow.
        if (bytes.Length <= offset + header.Length + 8) {
            throw new Exception(string.Format("(1) bytes length: {0}, offset: {1} <-- too small for {2} bytes. adding to overflow.", bytes.Length, offset, (header.Length + 8)));
        }
        int start = offset;
        offset += header.Length;
        // Both lengths use the machine byte order that BitConverter also uses in Serialize, and
        // they count UTF-8 bytes, not characters.
        int roomSize = BitConverter.ToInt32(bytes, offset); offset += 4;
        int messageSize = BitConverter.ToInt32(bytes, offset); offset += 4;
        if (bytes.Length < offset + roomSize + messageSize) {
            throw new Exception(string.Format("(2) bytes length: {0}, offset: {1} <-- too small for {2} bytes. adding to overflow.", bytes.Length, offset, (header.Length + roomSize + messageSize + 8)));
        }
        Room = Encoding.UTF8.GetString(bytes, offset, roomSize); offset += roomSize;
        Message = Encoding.UTF8.GetString(bytes, offset, messageSize); offset += messageSize;

        // This is the total frame size, which ParseMessages uses to jump to the next frame; a
        // 5-byte room and 20-byte text give 6 + 8 + 5 + 20 = 39.
        byteCount = offset - start;

        // If parsing fails, Message keeps the raw string.
        try {
            Message = SimpleJson.SimpleJson.DeserializeObject<JsonObject>((string)Message);
        } catch (Exception) {
            Debug.LogError("Could not parse chat message json");
            Debug.LogError((string)Message);
        }
    }

    public int byteCount { get; private set; }
    public JsonObject MessageJson {
        get {
            return (JsonObject)Message;
        }
    }

    public static ChatMessage Create(string room, string message, string user) {
        JsonObject msg = new JsonObject();
        msg["message"] = message;
        msg["timestamp"] = Utils.Timestamp();
        msg["sender"] = user;
        return new ChatMessage(room, msg);
    }

    public static ChatMessage CreateCommand(string room, string command, object value = null) {
        JsonObject msg = new JsonObject();
        msg["isCommand"] = true;
        msg["command"] = command;
        msg["value"] = value;
        return new ChatMessage(room, msg);
    }

    public byte[] Serialize() {
        // Empty text is replaced with "PNG", so the data part always has bytes.
        var message = Message.ToString();
        if (string.IsNullOrEmpty(message)) {
            message = "PNG";
        }
        var room = Encoding.UTF8.GetBytes(Room);
        var data = Encoding.UTF8.GetBytes(message);
        var all = new List<byte>();
        all.AddRange(Type == 2 ? HEADER2 : HEADER);
        all.AddRange(BitConverter.GetBytes(room.Length));
        all.AddRange(BitConverter.GetBytes(data.Length));
        all.AddRange(room);
        all.AddRange(data);
        return all.ToArray();
    }

    /// <summary>
    /// The caller must leave header.Length bytes after index; the loop bound in ParseMessages keeps
    /// to this.
    /// </summary>
    public static bool ParseHeader(byte[] bytes, int index, byte[] header) {
        for (int i = 0; i < header.Length; i++) {
            if (header[i] != bytes[index + i]) {
                return false;
            }
        }
        return true;
    }

    public static List<ChatMessage> ParseMessages(byte[] bytes, ref byte[] overflow) {
        // The leftover from the previous call goes in front, so a frame cut between two reads is
        // parsed whole.
        if (overflow != null && overflow.Length > 0) {
            var tmp = new byte[overflow.Length + bytes.Length];
            System.Buffer.BlockCopy(overflow, 0, tmp, 0, overflow.Length);
            System.Buffer.BlockCopy(bytes, 0, tmp, overflow.Length, bytes.Length);
            bytes = tmp;
        }

        var messages = new List<ChatMessage>();
        int i = 0;
        // Each pass starts at a frame boundary. The loop stops early on an unknown marker or on a
        // frame too short to read.
        for (i = 0; i < bytes.Length - HEADER.Length; i++) {
            int type = 0;
            if (ParseHeader(bytes, i, HEADER)) {
                type = 1;
            } else if (ParseHeader(bytes, i, HEADER2)) {
                type = 2;
            } else {
                Debug.LogError("header not ok");
                break;
            }

            try {
                var msg = new ChatMessage(bytes, i, type);
                messages.Add(msg);
                // This moves i to the frame's last byte so the loop increment lands on the next
                // marker: byteCount 39 at i 0 gives 38, then 39.
                i += msg.byteCount - 1;
            } catch (Exception ex) {
                Debug.LogError(ex.Message);
                break;
            }
        }
        // Everything from i on is carried over, including a tail shorter than the loop bound; a
        // 42-byte buffer holding one 39-byte frame leaves 3 bytes.
        if (i < bytes.Length) {
            var ofLen = bytes.Length - i;
            overflow = new byte[ofLen];
            System.Buffer.BlockCopy(bytes, i, overflow, 0, ofLen);
        } else {
            overflow = null;
        }
        return messages;

    }
}
