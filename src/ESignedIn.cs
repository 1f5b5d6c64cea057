/// <summary>
///	Public ESignedIn object contains the boolean and pending status.
/// </summary>
public enum ESignedIn
{
	SIGNED_IN 			= 0,
	NOT_SIGNED_IN		= 1,
	PENDING				= 2
}
