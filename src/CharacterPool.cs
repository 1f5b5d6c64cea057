/*
 * Keeps a singleton pool, created on first access, of character GameObjects for each CHARACTER
 * type, so characters are reused instead of instantiated during play. Each type maps to a list of
 * CharacterData entries. GetCharacterOfType hands out a free entry, creating one from data with a
 * warning if none is free, and ties it to an owner actor id. FreeCharacterOfType returns every
 * entry that owner holds to an inactive holder object. Creation reads the type's data node: its
 * prefab child gives the Resources path, and its rate-of-fire child sets the Character's fire
 * rate. _tempData carries the found or created entry between the private helpers and the public
 * methods, which set it back to null before returning.
 */
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class CharacterPool
{
    /// <summary>
    /// Name of the holder GameObject that parks idle characters.
    /// </summary>
    private static readonly string  _cCharacterHolderObjectName = "xxxUnusedCharacters";
	/// <summary>
	/// Child node of a character's data node that holds its ranged fire rate.
	/// </summary>
	private static readonly string 	_cNodeName_Rate				= "rangedFireRate";
    private static          CharacterPool _instance             = null;
    public static CharacterPool _pInstance
    {
        get
        {
            if( _instance == null )
            {
                _instance               = new CharacterPool();
            }
            return _instance;
        }
    }


    #region Character Data Class
    /// <summary>
    /// One pooled instance; it counts as in use only while the flag is set and an owner id other
    /// than -1 is stored.
    /// </summary>
    internal class CharacterData
    {
        internal Character          _characterScript            = null;
        internal GameObject         _characterObj               = null;
        internal int                _currentOwnerIdActor        = -1;
        private  bool               _inUse                      = false;

        #region Constructors and Resets
        public                      CharacterData(){}
        /// <summary>
        /// Runs on garbage collection and only drops the references; it does not destroy the
        /// GameObject.
        /// </summary>
        ~CharacterData(){ResetAll();}
        internal void               ResetAll()
        {
            _inUse                  = false;
            _currentOwnerIdActor    = -1;
            _characterScript        = null;
            _characterObj           = null;
        }
        #endregion

        #region Public Interface
        #region Object In Use Stuff
        /// <summary>
        /// Detaches the object from the holder but does not activate it; activation is left to the
        /// caller.
        /// </summary>
        internal void                   StartUse( int _ownerIdActor )
        {
            _inUse                  = true;
            _currentOwnerIdActor    = _ownerIdActor;
            if( _characterObj != null )
            {
                _characterObj.transform.parent = null;
            }
        }
        /// <summary>
        /// Deactivates and unparents the object; the pool methods then parent it under the holder
        /// themselves.
        /// </summary>
        internal void                   StopUse()
        {
            _inUse                  = false;
            _currentOwnerIdActor    = -1;
            if( _characterObj != null )
            {
                _characterObj.SetActive( false );
                _characterObj.transform.parent = null;
            }
        }
        internal bool                   IsInUse()                   {return _inUse && _currentOwnerIdActor != -1;}
        #endregion
        #endregion
    }
    #endregion

    private                             CharacterPool()
    {
        // Adds an empty list for each enum value from _501ST_CLONE while its integer is below 60.
        // The indexer lookups in the find and free methods throw KeyNotFoundException for any type
        // without a list.
        _characters                     = new Dictionary< GlobalDefines.CHARACTER, List< CharacterData > >( 60 );
        for( GlobalDefines.CHARACTER i  = GlobalDefines.CHARACTER._501ST_CLONE; (int)i < 60; ++i )
        {
            List< CharacterData > _ptLocalList = new List< CharacterData >();
            _characters.Add( i, _ptLocalList );
        }
        _characterPoolObj               = new GameObject( _cCharacterHolderObjectName );
        // The holder survives scene loads, like the pooled characters parked under it.
        GameObject.DontDestroyOnLoad( _characterPoolObj );
    }
    ~CharacterPool()
    {
        ClearCharacterPool();
        _characters                     = null;
        GameObject.Destroy( _characterPoolObj );
    }

    #region Member Data
    private DeepThought.Neuron          _initDataNeuron             = null; //save fetching every time on find ex of type and the child object list - only changed on create from data now
    private GameObject                  _characterPoolObj           = null; //hierarchy inactive holder object for charcter pool
    private CharacterData               _tempData                   = null; //the found or created character data, this is what we return
    private List< CharacterData >       _tempList                   = null; //the list for the requested character type
    private Dictionary
        < GlobalDefines.CHARACTER,
            List< CharacterData > >      _characters                 = null; //complete list of all characters per type
    
    private List< Neuron >              _neuronList                 = new List< Neuron >();
    #endregion

    #region Character Pool
    #region Public Interface
	/// <summary>
	/// Creates one instance of the type and parks it free under the holder, then pre-makes every
	/// weapon listed under the type's weapon-list node. INVALID_CHARACTER is ignored.
	/// </summary>
	public void			PreMakeCharacterOfType( GlobalDefines.CHARACTER type )
    {
        if( type == GlobalDefines.CHARACTER.INVALID_CHARACTER )
        {
            return;
        }

        // Each AT_TE also pre-makes six CHILD_CHAR characters, through recursion, before its own
        // instance.
        if( type == GlobalDefines.CHARACTER.AT_TE )
        {
            for( int i = 0; i < 6; ++i )
            {
                PreMakeCharacterOfType( GlobalDefines.CHARACTER.CHILD_CHAR );
            }
        }

        CreateCharacterOfTypeFromData( type );

        // Creation can fail with _tempData null, or with an entry whose object failed to load, so
        // both are checked.
        if( _tempData != null && _tempData._characterObj != null )
        {
            _tempData.StopUse();
            _tempData._characterObj.transform.parent            = _characterPoolObj.transform;
            _tempData._characterObj.transform.localPosition     = Vector3.zero;

            GlobalInGameData._pGameDataFacade.LookUpCharacterTypeDataNeuron( type, out _initDataNeuron );
            if( _initDataNeuron != null )
            {
                // Reuses the field to point at the weapon-list child, whose children each name one
                // weapon.
                _initDataNeuron = _initDataNeuron.tryGetChild( GlobalDefines.GameDefines._cDataNodeName_WeaponList ); //snag this node and include them in pre makes right here
                if( _initDataNeuron != null )
                {
                    _neuronList.Clear();
                    _initDataNeuron.getChildren( _neuronList );
                    if( _neuronList != null && _neuronList.Count > 0 )
                    {
                        foreach( Neuron _subNode in _neuronList )
                        {
                            if( _subNode == null ){continue;}

                            // Each child's Text is a weapon name, which is mapped to a weapon type
                            // and pre-made in WeaponPool.
                            WeaponPool._pInstance.PreMakeWeaponOfType( GlobalDefines.GameDefines.GetWeaponTypeFromName( _subNode.Text ) );
                        }
                    }
                }
            }
        }
        // Cleared so the shared scratch list does not keep neuron references between calls.
        _neuronList.Clear();
        _tempData = null;
    }
    //pass in a Character reference - will fill with a pooled character if found or a created instantiated one of the specified type if not
    //ownerIdActor required in case of multiple instances of the same enemy (ie squad) on 1 Actor
    public void     GetCharacterOfType( GlobalDefines.CHARACTER type, int ownerIdActor, ref Character character )
    {
        // Cleared first, so any failure below leaves the caller with null.
        if( character != null ){character = null;}
    
        if( type == GlobalDefines.CHARACTER.INVALID_CHARACTER ) //this should never happen but just in case
        {
            return;
        }
    
        // Reuses the first free entry; otherwise it creates one now, with a warning, since it
        // should have been pre-made.
        if( !FindExistingCharacterOfType( type ) )
        {
            CreateCharacterOfTypeFromData( type, true ); //log this creation,
        }

        if( _tempData != null ) //look for already made
        {
            character               = _tempData._characterScript;
            // Marks the entry as held by ownerIdActor, so FindExistingCharacterOfType skips it
            // until it is freed for that owner.
            _tempData.StartUse( ownerIdActor );
        }

        _tempData               = null;
    }
    #endregion
    #region Character Find
    /// <summary>
    /// Returns true and leaves _tempData set to the first entry that is not in use and has both its
    /// object and its script.
    /// </summary>
    bool                FindExistingCharacterOfType( GlobalDefines.CHARACTER type )
    {
        _tempList = _characters[ type ];
        foreach( CharacterData _charData in _tempList )
        {
            if( _charData == null ){continue;}
            if( _charData.IsInUse() ){continue;}

            if( _charData._characterObj != null && _charData._characterScript != null )
            {
                _tempData = _charData;
                return true;
            }
        }
        _tempList               = null;
        return false;
    }
    #endregion
    /// <summary>
    /// Releases every in-use entry of this type held by ownerIdActor, not just one, so a squad on
    /// one actor is returned together. Each one has its weapon list cleared, is deactivated and is
    /// parked under the holder.
    /// </summary>
    public void         FreeCharacterOfType( GlobalDefines.CHARACTER type, int ownerIdActor )
    {
        _tempList = _characters[ type ];
        foreach( CharacterData _charData in _tempList )
        {
            if( _charData == null ){continue;}
            if( !_charData.IsInUse() ){continue;}

            if( _charData._currentOwnerIdActor == ownerIdActor )
            {
                _charData._characterScript.ClearWeaponsList();
                _charData.StopUse();
                if( _characterPoolObj != null )
                {
                    _charData._characterObj.transform.parent        = _characterPoolObj.transform;
                }
                // Set even without a holder, in which case it puts the object at the world origin.
                _charData._characterObj.transform.localPosition = Vector3.zero;
            }
        }
        _tempList               = null;
    }
    /// <summary>
    /// Destroys every pooled object and empties each list, but keeps the dictionary keys, so all
    /// types stay usable afterwards.
    /// </summary>
    public void                             ClearCharacterPool()
    {
        foreach( KeyValuePair< GlobalDefines.CHARACTER, List< CharacterData > > _charList in _characters )
        {
            if( _charList.Value == null ){continue;}

            foreach( CharacterData _character in _charList.Value )
            {
                if( _character == null ){continue;}

                if( _character._characterObj != null )
                {
                    GameObject.Destroy( _character._characterObj );
                }
                _character.ResetAll();
            }
            _charList.Value.Clear();
        }
    }
    #region Private Character Pool Meta Code
    /// <summary>
    /// On success, a new entry is added to the type's list, left free, and kept in _tempData. On
    /// failure it logs and returns, either with _tempData untouched, set to null, or set to an
    /// entry that was never added.
    /// </summary>
    private void                            CreateCharacterOfTypeFromData( GlobalDefines.CHARACTER type, bool logCreation = false )
    {
        // Without the game data facade, nothing is created and _tempData is left as it was.
        if( Facades<GameDataFacade>.Instance == null ){return;}
        if( logCreation ){Debug.LogWarning( "CHARACTER POOL - creating a character during gameplay: " + type.ToString() );} //we should have pre-made these, log creation of the character    
        Facades<GameDataFacade>.Instance.LookUpCharacterTypeDataNeuron( type, out _initDataNeuron );

        if( _initDataNeuron == null )
        {
            Debug.LogWarning( "CharacterPool::CreateCharacterOfTypeFromData - could not find data node for character type: " + type.ToString() );
            return;
        }

        // The shared static scratch neuron is overwritten here and again for the rate-of-fire
        // lookup below.
        GlobalDefines.GameDefines._globalDummyNeuron    = _initDataNeuron.tryGetChild( GlobalDefines.GameDefines._cDataNodeName_Prefab );
        if( GlobalDefines.GameDefines._globalDummyNeuron == null )
        {
            Debug.LogWarning( "CharacterPool::CreateCharacterOfTypeFromData - could not find the prefab Child in the character Data neuron. Character: " + type.ToString() );
            return;
        }
        // The entry is created before the resource loads; if loading fails, it stays in _tempData
        // but is never added to the pool.
        _tempData                                       = new CharacterData();

        UnityEngine.Object _prefabObj                   = Resources.Load( GlobalDefines.GameDefines._globalDummyNeuron.Text );
        if( _prefabObj == null )
        {
            Debug.LogWarning( "CharacterPool::CreateCharacterOfTypeFromData - " + GlobalDefines.GameDefines._globalDummyNeuron.Text + " resource was null" );
            return;
        }
        // The as cast gives null when the instantiated object is not a GameObject, which leads to
        // the final warning.
        _tempData._characterObj = ( GameObject.Instantiate( _prefabObj ) as GameObject );
        if( _tempData._characterObj != null )
        {
            _tempData._characterScript                  = _tempData._characterObj.GetComponent< Character >();
            if( _tempData._characterScript == null )
            {
                Debug.LogWarning( "CharacterPool::CreateCharacterOfTypeFromData - SETUP ISSUE this character prefab does not have a character script component, it needs one.... Type: " + type.ToString() );
                GameObject.Destroy( _tempData._characterObj );
                _tempData                               = null;
                return;
            }
			
			
	        // A missing rate-of-fire node only logs; the character is still pooled with its
	        // default rate.
	        GlobalDefines.GameDefines._globalDummyNeuron    = _initDataNeuron.tryGetChild( _cNodeName_Rate );
	        if( GlobalDefines.GameDefines._globalDummyNeuron != null )
	        {
				_tempData._characterScript._pRateOfFire = GlobalDefines.GameDefines._globalDummyNeuron.Number;
			}
			else
			{
            	Debug.LogWarning( "CharacterPool::CreateCharacterOfTypeFromData - could not find the rate of fire Child in character Data neuron. character: " + type.ToString() );
        	}
			
			
			
            // Added unmarked; callers either start its use or stop it to park it.
            _characters[ type ].Add( _tempData );
            // Kept across Unity scene changes, as the existing note says; parked objects also sit
            // under the holder, which persists too.
            GameObject.DontDestroyOnLoad( _tempData._characterObj ); //maintain these game objects through the unity scene changes
            return;
        }
        Debug.LogWarning( "CharacterPool::CreateCharacterOfTypeFromData - could not create the character from pRefab. Prefab Name: " + GlobalDefines.GameDefines._globalDummyNeuron.Text );
    }
    #endregion
    #endregion
}
