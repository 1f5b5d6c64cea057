/*
 * The data handed to a FriendsEvent: named values kept as text, with the response or error text of the request.
 */
using System.Collections.Generic;

public class FriendsEventData : IEventData
{
	public string ErrorText { get; set; }
	public string ResponseText { get; set; }
	public Dictionary<string, string> Data { get; set; }

	public FriendsEventData()
	{
		Data = new Dictionary<string, string>();
	}

	public void setVal(string key, string obj)
	{
		Data[key] = obj;
	}

	public string getVal(string key)
	{
		string val;
		return Data.TryGetValue(key, out val) ? val : null;
	}

	public int getValAsInt(string key)
	{
		int val;
		return int.TryParse(getVal(key), out val) ? val : 0;
	}
}
