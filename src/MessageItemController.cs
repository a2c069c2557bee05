/*
 * Copies the three caller-supplied strings straight into the header, content and timestamp labels
 * of one message row.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageItemController : MonoBehaviour
{
	public Text header;
	public Text content;
	public Text timeStamp;

	// Use this for initialization
	void Start ()
	{		
		
	}
	
	public void SetMessage(string headerText, string contentText, string timeStampText)
	{
		header.text = headerText;
		content.text = contentText;
		timeStamp.text = timeStampText;
	}
}
