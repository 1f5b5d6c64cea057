/// <summary>
/// Save complete - reports whether the save succeeded
/// </summary>
public delegate void OnSaveComplete( bool success );
