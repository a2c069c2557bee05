/*
 * Loads banned words from the assigned text assets once, in the first instance's Awake, then masks
 * them in text with Filter or rejects text with IsAcceptable; both compare lowercased text against
 * the lowercased list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfanityFilter : MonoBehaviour
{
	public List<TextAsset> source = new List<TextAsset> ();
	public static ProfanityFilter Instance = null;
	
	private List<string> bannedWords = new List<string>();
	private List<int> filteredPoints = new List<int>(64);

	public void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
			this.Init ();
		}
	}
	
	private void Init()
	{
		char[] linefeed = {'\n','\r','/','、','：'};
		
		for( int i = 0; i < this.source.Count; ++i ){
			
			string[] lines = source[i].text.Split( linefeed );
			for( int j = 0 ; j < lines.Length; ++j ){
				string w = lines[j];
				w = w.Trim();
				// Entries of two characters or fewer are dropped, except the two listed symbols,
				// which are single characters.
				if( w.Length > 2 || w=="卐" || w=="卍"){
					this.bannedWords.Add( w.ToLower());
				}
			}
		}
		
		Debug.Log("profanity filter words: " + this.bannedWords.Count );
	}
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public string Filter(string text){
		filteredPoints.Clear();

		for ( int i = 0 ; i < this.bannedWords.Count; ++i)
		{
			// Rebuilt for each word from the unmasked text, so a position can be listed twice by
			// overlapping words, which only writes the same star again.
			string c = text.ToLower();
			int escape=0;
			// Each match is overwritten with null characters so the next search finds a later one;
			// escape caps this at 11 matches per word.
			while ( c.Contains( bannedWords[i] ))
			{
				int match = c.IndexOf( bannedWords[i] );
				c = c.Remove(match,bannedWords[i].Length).Insert(match, new string('\0', bannedWords[i].Length));
				for( int j = 0; j < bannedWords[i].Length; ++j )
				{
					filteredPoints.Add( match + j);
				}
				++escape;
				if( escape>10) break;
			}
		}
		
		for( int i = 0; i < filteredPoints.Count; ++i )
		{
			// Swaps one character for a star, keeping the length unchanged so the stored positions
			// stay valid.
			text = text.Remove( filteredPoints[i],1);
			text = text.Insert( filteredPoints[i],"*");
		}
		
		return text;
	}
	
	public bool IsAcceptable(string text)
	{
		bool result = true;
		for(int i = 0 ; i < this.bannedWords.Count; ++i)
		{
			if(text.ToLower().Contains(bannedWords[i]))
			{
				result = false;
				break;
			}
		}
		
		return result;
	
	}

}
