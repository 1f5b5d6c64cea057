/// <summary>
/// OnInternetRequest() delegates:
/// 3 OnInternetRequest instances can be passed to the ICCS to perform the callback once Yes(true)/No(false)(/Pending(null))
/// </summary>
public delegate void OnInternetRequest( bool isOnline );
