/*
 * Shows one chat channel in a fixed pool of Text labels. Awake builds the pool from the chatText
 * template and subscribes to incoming messages. A message for channelID rebuilds the whole view
 * from the client's stored history: UpdateChatData fills the pool items, and Update applies them
 * to the labels on the next frame and scrolls to the bottom. Update also polls every 0.2 s whether
 * chatting is allowed and switches between the input and connecting panels.
 */
using System.Collections.Generic;
using VallaNex;
using UnityEngine;
using UnityEngine.UI;

public class MenuChatController : MonoBehaviour
{
    public Text chatText;
    public InputField chatInput;

    /// <summary>
    /// Only messages whose Room equals this value trigger a refresh.
    /// </summary>
    public string channelID;

    /// <summary>
    /// Pool size, read in Awake; changing it later does not resize the pool.
    /// </summary>
    public int maxChatItems = 40;

    public GameObject inputRoot;
    public GameObject connectingRoot;

    public ScrollRect scrollRect;
    public RectTransform contentRoot;

    /// <summary>
    /// Longer messages are cut to 200 characters plus "..." both when sent and when shown.
    /// </summary>
    int maxMessageChars = 200;

    private bool canChat;
    /// <summary>
    /// Set by UpdateChatData and consumed by Update, so the labels rebuild at most once per frame.
    /// </summary>
    private bool updateText;
    /// <summary>
    /// Last seen content height; when the layout changes it, Update snaps the scroll back to the
    /// bottom.
    /// </summary>
    private float contentHeight;
    private float connectionTimer = 0;

    List<ChatItem> chatItems = new List<ChatItem>();

    void OnDestroy()
    {
        VallaNex.ChatClient.OnMessageReceived -= OnChatMessageReceived;
    }

    void OnChatMessageReceived(ChatMessage obj)
    {
        if (obj.Room == channelID)
        {
            UpdateChannel(obj.Room);
        }
    }

    public void UpdateChannel(string room)
    {
        List<ChatMessage> messages = VallaNex.ChatClient.Instance.GetMessages(room);

        List<object> current = new List<object>();

        for (int i = 0; i < messages.Count; i++)
        {
            current.Add(messages[i].Message);
        }

        UpdateChatData(current);
    }

    public void ClearMessages()
    {
        // Marks every item unused without clearing its text; the labels are hidden on the next
        // UpdateChatLabels.
        for (int i = 0; i < chatItems.Count; i++)
        {
            chatItems[i].used = false;
        }
    }

    public void SetChannel(string channel)
    {
        channelID = channel;

        UpdateChannel(channel);
    }

    public void OnEnable()
    {
    }

    public void CheckConnection()
    {
        canChat = ChatController.Instance.CanChatInChannel(channelID);
        if (canChat)
        {
            connectingRoot.SetActive(false);
            inputRoot.SetActive(true);
        }
        else
        {
            connectingRoot.SetActive(true);
            inputRoot.SetActive(false);
        }
    }

    public void OnSendButton()
    {
        // Sends only when the channel allows chat and the input is not empty; the text is passed
        // through the profanity filter and sent via ChatController.
        if (ChatController.Instance.CanChatInChannel(channelID) && chatInput.text.Length > 0)
        {
            SimpleJson.JsonObject messageData = new SimpleJson.JsonObject();
            messageData.Add("sender", Profile.GetProfile().root.GetString("username", "Player"));

            string message = ProfanityFilter.Instance.Filter(chatInput.text);
            if (message.Length > maxMessageChars)
            {
                message = message.Substring(0, maxMessageChars) + "...";
            }

            messageData.Add("message", message);
            messageData.Add("senderColor", ChatItem.ColorToHex(Color.gray));
            messageData.Add("messageColor", ChatItem.ColorToHex(Color.white));

            ChatController.Instance.SendChatMessage(channelID, messageData.ToString());

            chatInput.text = string.Empty;
        }
    }

    public void OnSendQuickButton()
    {
        // Same as OnSendButton but with no profanity filtering, and sent straight through the chat
        // client.
        if (ChatController.Instance.CanChatInChannel(channelID) && chatInput.text.Length > 0)
        {
            SimpleJson.JsonObject messageData = new SimpleJson.JsonObject();
            messageData.Add("sender", Profile.GetProfile().root.GetString("username", "Player"));
            string message = chatInput.text;

            if (message.Length > maxMessageChars)
            {
                message = message.Substring(0, maxMessageChars) + "...";
            }

            messageData.Add("message", message);
            messageData.Add("senderColor", ChatItem.ColorToHex(Color.gray));
            messageData.Add("messageColor", ChatItem.ColorToHex(Color.white));

            VallaNex.ChatClient.Instance.SendChatMessage(new ChatMessage(channelID, messageData.ToString()));

            chatInput.text = string.Empty;
        }
    }

    void Awake()
    {
        chatItems.Clear();

        for (int i = 0; i < maxChatItems; i++)
        {
            chatItems.Add(new ChatItem());
        }

        // Item 0 uses the template itself; the others are clones parented with worldPositionStays
        // false, so they take the parent's layout.
        chatItems[0].text = chatText;
        for (int i = 1; i < maxChatItems; i++)
        {
            var go = Instantiate(chatText.gameObject);
            go.transform.SetParent(chatText.transform.parent, false);
            go.SetActive(false);
            chatItems[i].text = go.GetComponent<Text>();
        }

        // Hides the template, which is item 0's label, until UpdateChatLabels marks it used.
        chatText.gameObject.SetActive(false);

        // Subscribed in Awake and removed in OnDestroy, so messages are handled while the object
        // exists, even when it is inactive.
        VallaNex.ChatClient.OnMessageReceived += OnChatMessageReceived;
    }

    void Update()
    {
        connectionTimer += Time.deltaTime;

        if (connectionTimer >= 0.2f)
        {
            CheckConnection();
            connectionTimer = 0;
        }

        if (updateText)
        {
            UpdateChatLabels();
            updateText = false;
            // A normalized position of 0 is the bottom, so the newest message stays in view.
            scrollRect.verticalNormalizedPosition = 0;
        }
        if (Mathf.Abs(contentRoot.sizeDelta.y - contentHeight) > 0.001f)
        {
            contentHeight = contentRoot.sizeDelta.y;
            scrollRect.verticalNormalizedPosition = 0;
        }
    }

    public void UpdateChatData(List<object> messages)
    {
        int cind = 0;

        ClearMessages();

        // Takes the last maxChatItems − 1 messages. With 50 messages and a pool of 40, i runs from
        // 11 to 49 into items 0 to 38, and item 39 stays unused.
        for (int i = Mathf.Max(messages.Count - (maxChatItems - 1), 0); i < messages.Count; i++)
        {
            // Each entry is JSON text; missing sender or message become empty, and missing colours
            // fall back to gray and white.
            SimpleJson.JsonObject cd = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(messages[i].ToString());

            if (chatItems != null && chatItems.Count > cind)
            {
                chatItems[cind].used = true;
                chatItems[cind].Sender = cd.GetString("sender", string.Empty);
                
                string message = cd.GetString("message", string.Empty);
                if (message.Length > maxMessageChars)
                {
                    message = message.Substring(0, maxMessageChars) + "...";
                }

                chatItems[cind].Message = message;

                chatItems[cind].senderColor = ChatItem.HexToColor(cd.GetString("senderColor", string.Empty), Color.gray);
                chatItems[cind].messageColor = ChatItem.HexToColor(cd.GetString("messageColor", string.Empty), Color.white);
            }
            cind += 1;
        }
        updateText = true;
    }

    public void UpdateChatLabels()
    {
        for (int i = 0; i < chatItems.Count; i++)
        {
            chatItems[i].text.gameObject.SetActive(chatItems[i].used);
            // Builds a rich-text line "Sender: Message", with each part wrapped in its own colour
            // tag.
            chatItems[i].text.text = "<color=#" + ChatItem.ColorToHex(chatItems[i].senderColor) + ">" + chatItems[i].Sender + ": </color>" +
                "<color=#" + ChatItem.ColorToHex(chatItems[i].messageColor) + ">" + chatItems[i].Message + "</color>";
        }
    }
}
