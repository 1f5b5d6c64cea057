/// <summary>
/// Callback invoked when a user notification is dismissed
/// </summary>
public delegate void UserNotificationCallback();
