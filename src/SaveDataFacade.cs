/*
 * Persists named sections of a Neuron tree to PlayerPrefs and rebuilds the game from them. The
 * facade reads its "targets" child when constructed. Each target child names a section, and its
 * NeuronRef points at the live node. Save and SaveAll write that node as compact XML under a key
 * built from TITLE_SAVE_KEY, and record the key in a per-title index. LoadAll parses each stored
 * section, copies it onto the live tree, then messages the load-all callback. Server sync uses the
 * same store: SerializeForServer joins the stored sections, and LoadFromServerData writes server
 * sections into the store before running LoadAll.
 */
#define NEURON_DEBUG		
using UnityEngine;
using System;

using DeepThought;

/// <summary>
/// Stat neuron whose value lives in an EncryptedNeuronHandler: every typed setter writes into the
/// handler's safe properties, and the GetSafe getters read them back.
/// </summary>
public class EncryptedStatNeuron : StatNeuron
{
    EncryptedNeuronHandler _value;

    public EncryptedStatNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
    {
        _value = new EncryptedNeuronHandler(Text);

        // The declared stat type picks which typed setter seeds the handler from Value: "bool",
        // "number" or "text". Any other type only logs an error and leaves the handler as its
        // constructor made it.
        switch (_type.Text)
        {
            case "bool": SetValue(Value.Bool); break;
            case "number": SetValue(Value.Float); break;
            case "text": SetValue(Value.String); break;
            default:
                {
                    UnityEngine.Debug.LogError("Unsupported type for Encrypted Stat Neuron: " + _type.Text); break;
                }
        }
    }

    protected override void SetValue(float value)
    {
        _value.safeFloat = value;
    }
    protected override void SetValue(int value)
    {
        _value.safeInt = value;
    }
    protected override void SetValue(bool value)
    {
        _value.safeBool = value;
    }
    protected override void SetValue(string value)
    {
        _value.safeString = value;
    }

    public override float GetSafeFloat()
    {
        return _value.safeFloat;
    }
    public override int GetSafeInt()
    {
        return _value.safeInt;
    }
    public override bool GetSafeBool()
    {
        return _value.safeBool;
    }
    public override string GetSafeString()
    {
        return _value.safeString;
    }
    protected override void SetCSVValue(Neuron node)
    {
        UnityEngine.Debug.LogError("CSV Value Encryption Not Implemented");
    }
    protected override void SetDateTimeValue(DateTime value)
    {
        UnityEngine.Debug.LogError("DataTime Value Encryption Not Implemented");
    }
}

public class SaveDataFacade : Neuron
{
    /// <summary>
    /// Class to allow restful save operations for arbitrary chunks of neuron data.
    /// 
    /// Normal Usage via Neuron Element:
    /// 
    /// Save game objects can be defined in the XML:
    /// 
    /// <saveDataFacade>
	/// <targets>
	///   <section name="someSection" />  // bare minimum is just a name
	///   <section name="someOtherSection">
    ///		<type source="./pathOne/pathTwo" />  // section type to create, source is path to chunk of XML to use for new object
    ///		<object source="/pathOne/pathTwo" />  // path to game object with target type component
    ///		<varName value="something" /> // optional custom variables
    ///      <varList source="child_of_local" filter="~or~stuff" />  // optional custom variable lists
	///   </section>
	/// </targets>
    /// <callbacks>
    ///    <loadAllCallback>
    ///        <messageTrigger address="./path"/>
    ///    </loadAllCallback>
    /// </callbacks>
    /// </saveDataFacade>
    /// 
    /// ...use self.SaveData.Save('name') or SaveData.LoadAll()
    /// 
    /// To serialise for server, use SerializeForServer and .LoadFromServerData.
    /// Use ServerDataMatchesLocalSave(...) if you want to perform some additional checks
    /// prior to overwriting earlier save data (i.e., check there are more achievements 
    /// unlocked etc. in the server version than the local one)
    /// </summary>
	#region CONSTANTS
	public const string SAVE_DATA_FACADE_LOADALL_COMPLETE = "LOADALL_COMPLETE";
    public const string SAVE_STATE_SUCCESS = "SAVE_STATE_SUCCESS";
    public const string SAVE_STATE_FAIL = "SAVE_STATE_FAIL";
    public const string LOAD_STATE_SUCCESS = "LOAD_STATE_SUCCESS";
    public const string LOAD_STATE_FAIL = "LOAD_STATE_FAIL";
    public const string LOCAL_KEY = "local";
    #endregion

    /// <summary>
    /// Children of the "targets" node; each child's name is the section name and its NeuronRef is
    /// the live node that is saved and overwritten.
    /// </summary>
    private Neuron _targets;
    private Neuron _loadAllCallback;
    private Neuron _loadMessage;
    private bool _hasSetCallback = false;

    public Neuron loadAllCallback { get { return this._loadAllCallback; } }

    /// <summary>
    /// Must be assigned before any store access. While it is null, the read, write, clear and index
    /// helpers log an error and return null, empty or nothing.
    /// </summary>
    public static string TITLE_SAVE_KEY = null;

    public SaveDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
    {
        _targets = getChild("targets");

		if(UnityEngine.Debug.isDebugBuild)
			UnityEngine.Debug.Log("Save Data Facade Initialised");

        Facades<SaveDataFacade>.Register(this);
    }

    public static void StaticInitialise()
    {
        // Maps these element names to the facade and the plain and encrypted stat types in the
        // factory store, so XML using them can be generated.
        NeuronFactoryStore.add<SaveDataFacade>("SaveDataFacade");
        NeuronFactoryStore.add<StatNeuron>("stat");
        NeuronFactoryStore.add<EncryptedStatNeuron>("AES_stat");
    }

    private void InitialiseCallbackMessage()
    {
        // Initialisation runs lazily on the first LoadAll and only once, guarded by
        // _hasSetCallback.
        _loadAllCallback = GetCallback("loadAllCallback");
        // The message is built once and reused by every LoadAll; its status child is rewritten
        // before each send.
        _loadMessage = SaveDataFacade.SAVE_DATA_FACADE_LOADALL_COMPLETE.CreateMessage(null);
        _loadMessage.addChild("status", LOAD_STATE_SUCCESS);
        _hasSetCallback = true;
    }

    private Neuron GetCallback(string name)
    {
        Neuron callback = tryGetChild(name);
        // Returns the neuron the named child refers to, or null when the child is absent, which
        // LoadAll treats as no callback.
        return callback != null ? callback.NeuronRef : null;
    }

    private Neuron GetTargetNode(string name)
    {
        Neuron node = _targets.tryGetChild(name);

        if (node == null)
        {
			if(UnityEngine.Debug.isDebugBuild)
				UnityEngine.Debug.LogWarning("No such save node '" + name + "'");
            return null;
        }

        // Callers get the live game node the section refers to, not the section description inside
        // targets.
        return node.NeuronRef;
    }

    static Neuron XMLToNeuron(string xml)
    {
        // cheapMode is set through the type, so it is switched on only for this parse and switched
        // off again for all other generation.
        Neuron.cheapMode = true;
        Neuron data = Neuron.generate(xml, null);
        Neuron.cheapMode = false;
        return data;
    }

    static string NeuronToXML(Neuron node)
    {
        return node.serialize(DeepThought.Neuron.SerializationFormatting.Compact);
    }

    void OverwriteTargetWithData(Neuron target, Neuron data)
    {
        // A section or child missing from the save data arrives here as null and is skipped, so
        // live nodes without saved counterparts keep their current values.
        if (target == null || data == null)
            return;

        // Copying a node onto itself is skipped, which happens when a section's data and target
        // are the same neuron.
        if (data == target)
            return;

        if (target is IOverridable)
        {
            (target as IOverridable).Override(data);
        }
        else
        {
            target.getValue(true).copy(data.getValue(true));
        }

        // Recurses over the target's children and pairs each one with the data child of the same
        // name. For example, target child "volume" reads data/volume. Extra children present only
        // in the data are ignored.
        foreach (Neuron child in target)
            OverwriteTargetWithData(child, data.tryGetChild(child.getName()));
    }

    Neuron CheckForOldDataFormat(string section, Neuron data)
    {
        // Accepts data whose root is the section itself, or data wrapped in another root such as
        // <root><options>..., which yields the "options" child.
        if (data.getName() != section)
        {
			if (data.getName() != "root")
				UnityEngine.Debug.LogWarning("This save data is not in the old 'root' wrapped format. Looking for data in children anyway");

            data = data.tryGetChild(section);

            // Returns null when no child with the section's name exists; callers then pass null
            // on, and no overwrite happens.
            if (data == null || data.getName() != section)
            {
                UnityEngine.Debug.LogError("The save data format is unexpected, cannot load it.");
                return null;
            }
        }

        return data;
    }

    /// <summary>
    /// Save current local state of all named sections.
    /// Results stored in Unity PlayerPrefs as encoded XML data
    /// </summary>
    public void SaveAll()
    {
        foreach (Neuron setting in _targets)
            Save(setting);
    }

    /// <summary>
    /// Save state of a specific named section
    /// </summary>
    public void Save(string section)
    {
        Neuron target = GetTargetNode(section);

        if (target != null)
            SaveNodeToLocalStore(section, target);
    }

    void Save(Neuron node)
    {
        SaveNodeToLocalStore(node.getName(), node.NeuronRef);
    }

    void SaveNodeToLocalStore(string section, Neuron target)
    {
        if (target == null)
        {
			UnityEngine.Debug.LogWarning("Cannot save " + section + " as target is NULL");
            return;
        }

        // Every section is stored under the fixed LOCAL_KEY slot, so each save replaces the
        // previous one for that section.
        SetLocalSaveData(LOCAL_KEY, section, NeuronToXML(target));
    }

    /// <summary>
    /// Return string paylod suitable for upload to server
    /// </summary>
    public string SerializeForServer()
    {
        System.Text.StringBuilder html = new System.Text.StringBuilder();
        // The payload reads the stored XML, not live state, so sections must be saved first for
        // current values to be included.
        html.AppendFormat("<node name=\"{0}\">", TITLE_SAVE_KEY);

        foreach (Neuron setting in _targets)
        {
            string sectionName = setting.getName();
            string local = SaveDataFacade.GetLocalSaveData(SaveDataFacade.LOCAL_KEY, sectionName);

			// Sections with nothing stored are left out of the payload instead of appearing as
			// empty elements.
			if(local == null || local == string.Empty)
			{
				UnityEngine.Debug.LogWarning("No data found for " + sectionName);
			}
            else html.Append(local);
        }

        html.Append("</node>");
        string returnValue = html.ToString();
        return returnValue;
    }

    /// <summary>
    /// Load all settings sections that can be found in Player Prefs and copy
    /// data into game. If game objects corresponding to a found section cannot
    /// be found, new ones are created where possible.
    /// </summary>
    public void LoadAll()
    {
        // The callback and message are set up on first use rather than in the constructor.
        if (!_hasSetCallback)
            InitialiseCallbackMessage();

        foreach (Neuron setting in _targets)
            LoadLocalStoreIntoGame(setting.getName(), setting.NeuronRef);
        
        if (_loadAllCallback != null)
        {
            // Status is always reported as success, even when some sections had no stored data or
            // could not be parsed.
            _loadMessage.getChild("status").Text = LOAD_STATE_SUCCESS;
            _loadAllCallback.message(_loadMessage);
        }
        else
        {
			UnityEngine.Debug.LogWarning("Post-Load All Callback Not Set");
        }
    }

    void LoadLocalStoreIntoGame(string section, Neuron target)
    {
        string local = SaveDataFacade.GetLocalSaveData(SaveDataFacade.LOCAL_KEY, section);

        if(local == null || local == string.Empty)
        {
			UnityEngine.Debug.LogWarning("No save data found for section [" + section + "]"); return;
        }

        // The stored string is parsed and unwrapped to the section's own node before copying.
        Neuron targetData = CheckForOldDataFormat(section, XMLToNeuron(local));

        // A null result only logs here; the overwrite that follows returns at once on null data.
        if (targetData == null)
			UnityEngine.Debug.LogError("Cannot load pre-existing save data for " + section);

        OverwriteTargetWithData(target, targetData);
    }

    public static Neuron ValidateServerData(Neuron server_data)
    {
        // Only a null check: any non-null neuron is passed through unchanged.
        if (server_data == null)
        {
			UnityEngine.Debug.LogWarning("Could not create server data from XML");
            return null;
        }

        return server_data;
    }

    public void LoadFromServerData(Neuron server_data)
    {
        server_data = ValidateServerData(server_data);

        if (server_data == null)
        {
			UnityEngine.Debug.Log ("LoadFromServerXML: no data");
            return;
        }

        // Server sections replace the local saves first, and then LoadAll pushes the store into
        // the game. Sections absent from the server data keep their existing local save.
        LoadServerDataIntoLocal(server_data);
        LoadAll();
    }

    void LoadServerDataIntoLocal(Neuron server_data)
    {
		foreach (Neuron target in _targets)
        {
            Neuron host = target.NeuronRef;
            string name = target.getName();
            // Server children are matched to targets by name; server children with no matching
            // target are ignored.
            Neuron data = server_data.tryGetChild(name);

            if (data == null)
            {
				UnityEngine.Debug.LogWarning("Could not find (" + name + ") in server data");
            }
            else
            {
				UnityEngine.Debug.Log("Saving server version of '" + name + "' to local save");
                // The server node itself is serialized into the local slot, so the next LoadAll
                // reads server values.
                SaveNodeToLocalStore(name, data);
            }
        }
    }

    public bool ServerDataMatchesLocalSave(Neuron server_data)
    {
        // A plain string comparison of the stored-sections payload against the server node's
        // serialized text; any textual difference reports a mismatch.
        string local = SerializeForServer();
        string serv = server_data.serialize();

        bool returnValue = local == serv;
        return returnValue;
    }

    #region UTILITY_METHODS
    public static string GetLocalSaveData(string section, string node)
    {
        if (TITLE_SAVE_KEY == null)
        {
			UnityEngine.Debug.LogError("Application TITLE_SAVE_KEY not set!");
            return null;
        }

        // Example: with TITLE_SAVE_KEY "game" and section "options" stored under LOCAL_KEY, the
        // key is "game_options_local".
        string key = GetLocalKey(section, node);

        // An absent key returns an empty string, unlike the null returned when no title key is
        // set; callers check for both.
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetString(key);
        return string.Empty;
    }

    public static void SetLocalSaveData(string section, string node, string data)
    {
        if (TITLE_SAVE_KEY == null)
        {
			UnityEngine.Debug.LogError("Application TITLE_SAVE_KEY not set!");
            return;
        }

        string key = GetLocalKey(section, node);

        // The key is added to the per-title index before the value is written; PlayerPrefs.Save
        // then flushes both to storage.
        UpdateTitleSaveKeys_Add(key);
        PlayerPrefs.SetString(key, data);
        PlayerPrefs.Save();
    }

    static string GetKey(string section, string node)
    {
        // The node comes first and the section second, so arguments (section "local", node
        // "options") give "options_local".
        return node + "_" + section;
    }

    static string GetLocalKey(string section, string node)
    {
        string key = GetKey(section, node);

        return TITLE_SAVE_KEY + "_" + key;
    }

    #region PLAYER_PREFS_CACHING

    #region PUBLIC_INTERFACE
    static void UpdateTitleSaveKeys_Add(string titlekey)
    {
        string[] keys = GetTitleSaveKeys();

        string combo = titlekey;

        // An existing key returns early, so each key appears in the index at most once. A first
        // key is stored alone, with no separator.
        if (keys != null)
            {
                foreach (string key in keys)
                    if (key == titlekey)
                        return;
                combo = string.Join(";", keys) + ";" + titlekey;
            }

        PlayerPrefs.SetString(GetTitleSaveKeysKey(), combo);
    }

    static void UpdateTitleSaveKeys_Remove(string titlekey)
    {
        string[] keys = GetTitleSaveKeys();

        if (keys != null)
        {
            // Rebuilds the list without the removed key, separating the kept entries with ";".
            string buf = string.Empty;

            foreach (string key in keys)
                if (key != titlekey)
                    buf += (buf == string.Empty ? string.Empty : ";") + key;

            PlayerPrefs.SetString(GetTitleSaveKeysKey(), buf);
        }
    }
    #endregion

    #region INTERNAL_HELPERS
    static string GetTitleSaveKeysKey()
    {
        if (TITLE_SAVE_KEY == null)
        {
			UnityEngine.Debug.LogError("Application TITLE_SAVE_KEY not set!");
            return string.Empty;
        }

        // The index lives under its own PlayerPrefs entry, "<title>_keys", alongside the section
        // keys.
        return TITLE_SAVE_KEY + "_keys";
    }

    public static string[] GetTitleSaveKeys()
    {
        string key = GetTitleSaveKeysKey();

        // An empty index key means no title key is set, and null is returned just as for an empty
        // index.
        if (key == string.Empty)
            return null;

        string combo = string.Empty;

        if (PlayerPrefs.HasKey(key))
            combo = PlayerPrefs.GetString(key);

        // Splits the semicolon-joined index back into the keys that were recorded when the
        // sections were written.
        if (combo != string.Empty)
            return combo.Split(';');

        return null;
    }
    #endregion
    #endregion

    public static void ClearLocalSaveData(string section, string node)
    {
        if (TITLE_SAVE_KEY == null)
        {
			UnityEngine.Debug.LogError("Application TITLE_SAVE_KEY not set!");
            return;
        }

        ClearLocalSaveData(GetLocalKey(section, node));
    }

    public static void ClearLocalSaveData(string playerPrefsKey)
    {
        // The index entry is removed only when the PlayerPrefs key existed; clearing an unknown
        // key does nothing.
        if (PlayerPrefs.HasKey(playerPrefsKey))
        {
            PlayerPrefs.DeleteKey(playerPrefsKey);
            UpdateTitleSaveKeys_Remove(playerPrefsKey);
        }
    }
    #endregion
}
