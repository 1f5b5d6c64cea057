using System.Collections.Generic;

/// <summary>
/// The elements the editor layout refreshes by itself while not playing: each GUIEd_Object refreshed in edit
/// mode joins, and the layout clears the list before it builds its facades again.
/// </summary>
public class GUIEd_ExternalUpdater
{
	#region Members
	private static GUIEd_ExternalUpdater _instance;
	private List<GUIEd_Object> _updaters = new List<GUIEd_Object>();
	#endregion

	public static GUIEd_ExternalUpdater Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GUIEd_ExternalUpdater();
			}
			return _instance;
		}
	}

	#region Implementation
	public void Add(GUIEd_Object updater)
	{
		if (!_updaters.Contains(updater))
		{
			_updaters.Add(updater);
		}
	}

	public void Clear()
	{
		_updaters.Clear();
	}
	#endregion
}
