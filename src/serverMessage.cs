/*
 * Holds one message with a type, amount, source and text, and writes it to JSON under the keys
 * that economy reads back.
 */
using SimpleJson;

public class serverMessage
{
    public int _amount;
    public string _type = string.Empty;
    public string _source = string.Empty;
    public string _msg = string.Empty;
    public string _id = string.Empty;

    public serverMessage()
    {
    }

    public void addMessage(string type, int mount, string sour, string msg)
    {
		// The id is the current timestamp divided by 1000, so messages made in the same second
		// share an id.
		_id = (U2.TimeUtils.GetTimeStamp () / 1000).ToString ();
        _type = type;
        _amount = mount;
        _source = sour;
        _msg = msg;
    }

    public void parseToJson(JsonObject obj)
    {
        obj.Add("id", _id);
        obj.Add("type", _type);
        obj.Add("amount", _amount);
        obj.Add("source", _source);
        obj.Add("message", _msg);
    }
}
