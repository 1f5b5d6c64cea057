using System;

/// <summary>
/// Interface that all url requester service objects must derive
/// </summary>
public interface IUrlRequest 
{
	string Url { get; set; }
	
	string ResponseText{ get; set; }
	string ErrorText	{ get; set; }
	
	float Progress		{ get; }
	
	void startRequest( string encryptionType );
}
