/*
 * Declares the friends event callback and an event data contract: error text, response text and a
 * string-keyed map with string and int getters.
 */
using UnityEngine;
using DeepThought;
/// <summary>
/// Friends event
/// </summary>
public delegate void FriendsEvent( FriendsEventData eData );
public interface IEventData
{	
	string ErrorText { get; set; }
	string ResponseText { get; set; }
	
	void setVal( string key, string obj );
	string getVal( string key );
	int getValAsInt( string key );
	
	System.Collections.Generic.Dictionary<string,string> Data { get; set; }
}
