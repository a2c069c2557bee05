/*
 * Gives subclasses an ActionHandler from the same GameObject, found or added on first access and
 * then cached.
 */
using UnityEngine;
using VallaNex;
using U2;

public class ActionBehaviour : MonoBehaviour 
{
	
	ActionHandler _a;
	public ActionHandler actionHandler 
	{ 
		get{
			if(_a == null) _a = gameObject.GetComponent<ActionHandler>();
			if(_a == null) _a = gameObject.AddComponent<ActionHandler>();
			return _a;
		}
		set
		{
			_a = value;
		}
	}
}
