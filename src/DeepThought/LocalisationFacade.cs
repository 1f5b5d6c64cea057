using System.Globalization;
using UnityEngine;
using DeepThought;
using GlobalDefines;

/// <summary>
/// Localised strings for the current language, loaded from Resources/Localisation/&lt;language code&gt;.
/// The language is the child "currentLanguage" if given, else the device's; a language with no strings falls back
/// to English. Metadata lives under the child "metadata". Each load sets DeepThoughtRoot.LocalisationLoaded and
/// tells the GUI layout ("onLocalisationLoaded").
/// </summary>
public class LocalisationFacade : Neuron, ILocalisationProvider
{
	#region Constants
	const string _cTablePath = "Localisation/";
	const string _cDefaultLanguage = "EN_UK";
	#endregion

	#region Members
	private string _language;
	private LocalisationNode _table;
	#endregion

	public LocalisationFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<LocalisationFacade>.Register(this);
	}

	/// Registers the localisation neurons. The owner is the editor layout in edit mode; a player passes none.
	public static void StaticInitialise(MonoBehaviour owner)
	{
		NeuronFactoryStore.add<LocalisationFacade>("LocalisationFacade");
		NeuronFactoryStore.add<LocalisationNode>("LocalisationNode");
	}

	#region Public
	/// The code of the loaded language (EN_UK, FR, ...); setting it loads that language's strings.
	public string Language
	{
		get { return _language; }
		set { Load(value); }
	}

	/// The text at the path, null where it is missing.
	public string GetString(string path)
	{
		return _table != null ? _table.GetStringOrEmpty(path) : null;
	}

	/// The text at the path, empty where it is missing.
	public string GetStringOrEmpty(string path)
	{
		return GetString(path) ?? string.Empty;
	}

	/// "path=text", for showing ids beside their text.
	public string GetStringDescription(string path)
	{
		return path + "=" + GetStringOrEmpty(path);
	}

	public Neuron GetMetadata(string path, string data)
	{
		return tryGetNeuron("metadata/" + path + "/" + data);
	}

	/// The group of strings at the path (the whole table for an empty path), null where it is missing.
	public LocalisationNode GetNode(string path)
	{
		if (_table == null || string.IsNullOrEmpty(path))
		{
			return _table;
		}
		return _table.tryGetNeuron(path) as LocalisationNode;
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING)
		{
			Neuron current = tryGetChild("currentLanguage");
			Load(current != null ? current.Text : GameDefines.LookUp_OUR_LocalisationLanguageCode(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
		}
	}
	#endregion

	#region Implementation
	private void Load(string language)
	{
		TextAsset strings = Resources.Load(_cTablePath + language) as TextAsset;
		if (strings == null && language != _cDefaultLanguage)
		{
			Debug.LogWarning("LocalisationFacade::Load - no strings for " + language + ", using " + _cDefaultLanguage);
			language = _cDefaultLanguage;
			strings = Resources.Load(_cTablePath + language) as TextAsset;
		}
		if (strings == null)
		{
			Debug.LogError("LocalisationFacade::Load - no strings for " + language);
			return;
		}

		if (_table != null)
		{
			_table.Dispose();
		}
		_table = add(strings.text) as LocalisationNode;
		_language = language;
		Debug.Log("LocalisationFacade::Load - loaded " + language);

		if (Facades<DeepThoughtRoot>.Instance != null)
		{
			Facades<DeepThoughtRoot>.Instance.LocalisationLoaded = true;
		}
		if (Facades<GUILayoutFacade>.Instance != null)
		{
			Facades<GUILayoutFacade>.Instance.message("onLocalisationLoaded".CreateMessage());
		}
	}
	#endregion
}
