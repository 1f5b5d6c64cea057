/*
 * A lazily created singleton that keeps one list of ActorData entries for each actor class and
 * hands out an unused actor before it makes a new one. GetActorOfType reuses or builds an actor,
 * marks it in use and sets its character type. FreeActorOfType marks it unused, deactivates and
 * shuts it down, and parks it under a holder object; an actor it doesn't know is added to the pool
 * first. All pooled objects and the holder persist across scene loads. _tempData and _tempList are
 * scratch fields shared by the public methods and their helpers, so each call must finish before
 * the next one starts, and child actors are never pooled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorPool {
    private static ActorPool _instance;
    /// <summary>
    /// Name of the holder object that unused actors are parented under.
    /// </summary>
    private static readonly string _cActorHolderObjectName = "xxxUnusedActors";

    private Actor _dummyActor = null;
    private GameObject _actorPoolObj = null;

    /// <summary>
    /// Scratch state: set by the finder or creator, read by the caller, then cleared.
    /// </summary>
    private ActorData _tempData;
    private List<ActorData> _tempList;
    private Dictionary<GlobalDefines.CLASS, List<ActorData>> _actors;

    private ActorPool() {
        // Keys are made for each class value from TROOP up to 5; indexing with any class outside
        // that set throws KeyNotFoundException.
        _actors = new Dictionary<GlobalDefines.CLASS, List<ActorData>>(6);
        for (GlobalDefines.CLASS type = GlobalDefines.CLASS.TROOP;
             (int) type < 6;
             type++) {
            var actorList = new List<ActorData>();
            _actors.Add(type, actorList);
        }


        _actorPoolObj = new GameObject(_cActorHolderObjectName);
        // The holder persists across scene loads, as the pooled actors do.
        Object.DontDestroyOnLoad(_actorPoolObj);
    }

    public static ActorPool _pInstance {
        get {
            if (_instance == null) {
                _instance = new ActorPool();
            }
            return (_instance);
        }
    }

    /// <summary>
    /// Destroys all pooled objects and the holder when the pool is finalized.
    /// </summary>
    ~ActorPool() {
        ClearActorPool();
        _actors = null;
        Object.Destroy(_actorPoolObj);
    }

    /// <summary>
    /// The actor is an output; for CHILD it is left unchanged, for INVALID_CLASS it comes back
    /// null, and otherwise it is null if no actor could be found or made.
    /// </summary>
    public void GetActorOfType(GlobalDefines.CLASS actorClassType, GlobalDefines.CHARACTER characterType,
                               ref Actor actor) {
        if (actorClassType == GlobalDefines.CLASS.CHILD) {
            Debug.LogWarning(
                "ActorPool::GetActorOfType - trying to create child character  actor type through the pool, this is not allowed, all child actors need to be set up in the actual parent character prefab.");
            return;
        }

        if (actor != null) {
            actor = null;
        }

        if (actorClassType == GlobalDefines.CLASS.INVALID_CLASS) {
            return;
        }

        // find a non-used actor from the pool
        if (!FindExistingActorOfType(actorClassType)) {
            // no unused actor can be found, so create a new one we can reuse later and store it in the pool
            CreateActorOfTypeFromData(actorClassType);
        }

        // if we found valid data for a usable actor
        if (_tempData != null) {
            actor = _tempData._actorScript;
            _tempData.StartUse(characterType);
        }

        // Cleared so that no later call reads a stale entry.
        _tempData = null;
    }

    /// <summary>
    /// Wraps an actor that was not made by the pool. There is no duplicate check, so adding the
    /// same actor twice creates two entries.
    /// </summary>
    public void AddManuallyPlacedActor(Actor actor, bool startUse = true) {
        if (actor == null) {
            return;
        }

        if (actor._pIsChildActor) {
            Debug.LogWarning(
                "ActorPool::AddManuallyPlacedActor - trying to manually add a child character  actor type through the pool, this should never be done.");
            return;
        }

        _tempData = new ActorData {_actorObj = actor.gameObject, _actorScript = actor};

        _actors[actor._pClass].Add(_tempData);
        Object.DontDestroyOnLoad(_tempData._actorObj);

        if (startUse) {
            _tempData.StartUse(actor._pCharacterType);
        } else {
            // With startUse false the actor is deactivated and shut down at once.
            _tempData.StopUse();
        }
        _tempData = null;
    }

    //Find an existing actor in the pool that isn't being used
    private bool FindExistingActorOfType(GlobalDefines.CLASS type) {
        // Returns the first unused entry that has both an object and a script; entries with a null
        // object are skipped but stay in the list.
        _tempList = _actors[type];

        foreach (ActorData data in _tempList) {
            // invalid data, skip
            if (data == null)
                continue;

            if (data.IsInUse())
                continue;

            if (data._actorObj != null && data._actorScript != null) {
                _tempData = data;
                return (true);
            }
        }

        _tempList = null;

        return (false);
    }

    public void FreeActorOfType(GlobalDefines.CLASS type, int idActor) {
        // we don't control the lifetime of child actors, they are tied into their parent character prefabs
        if (type == GlobalDefines.CLASS.CHILD)
            return;

        bool actorFoundInPool = false;

        _tempList = _actors[type];

        // The loop does not stop at a match, so every in-use entry with this id is freed.
        foreach (ActorData data in _tempList) {
            // invalid data, skip
            if (data == null)
                continue;

            if (!data.IsInUse())
                continue;

            // look to see if we are freeing out an actor in our pool
            if (data._actorScript != null && data._actorScript._pIdActor == idActor) {
                data.StopUse();

                // go back into the pool
                if (_actorPoolObj != null)
                {
                    // The freed actor is reparented under the holder at the local origin; StopUse
                    // has already deactivated it.
                    data._actorObj.transform.parent = _actorPoolObj.transform;
                }

                data._actorObj.transform.localPosition = Vector3.zero;
                actorFoundInPool = true;
            }
        }

        _tempList = null;

        // we weren't in the actor pool, we were probably manually placed by a level Designer
        // add into the pool and free
        if (!actorFoundInPool) {
            _dummyActor = null;
            Actor.FindActor(idActor, ref _dummyActor);
            if (_dummyActor != null) {
                AddManuallyPlacedActor(_dummyActor, false);

                if (_actorPoolObj != null)
                {
                    _dummyActor.transform.parent = _actorPoolObj.transform;
                }

                _dummyActor.transform.localPosition = Vector3.zero;
            }
            _dummyActor = null;
        }
    }

    // create a new actor of the desired type, store it in data, and add that to the pool
    private void CreateActorOfTypeFromData(GlobalDefines.CLASS type) {
        // Without the game data facade nothing is created and _tempData stays null.
        if (Facades<GameDataFacade>.Instance == null) {
            return;
        }

        _tempData = new ActorData();
        _tempData._actorObj = new GameObject();
        if (_tempData._actorObj != null) {
            switch (type) {
                case GlobalDefines.CLASS.TROOP:
                    _tempData._actorScript = _tempData._actorObj.AddComponent<ActorTroop>();
                    break;
                case GlobalDefines.CLASS.VEHICLE:
                    _tempData._actorScript = _tempData._actorObj.AddComponent<ActorVehicle>();
                    break;
                case GlobalDefines.CLASS.SHIP:
                    _tempData._actorScript = _tempData._actorObj.AddComponent<ActorShip>();
                    break;
                case GlobalDefines.CLASS.COLLATERAL:
                    _tempData._actorScript = _tempData._actorObj.AddComponent<ActorCollateral>();
                    break;
                // Any other class gets a plain Actor component.
                default:
                    _tempData._actorScript = _tempData._actorObj.AddComponent<Actor>();
                    break;
            }

            // On failure the empty object is destroyed and _tempData is nulled, so the caller gets
            // no actor.
            if (_tempData._actorScript == null) {
                Debug.LogWarning(
                    "ActorPool::CreateActorOfTypeFromData - SETUP ISSUE actor failed to be created");
                Object.Destroy(_tempData._actorObj);
                _tempData = null;
            } else {
                _actors[type].Add(_tempData);
                Object.DontDestroyOnLoad(_tempData._actorObj);
            }
        } else {
            Debug.LogWarning("ActorPool::CreateActorOfTypeFromData - could not create the actor");
        }
    }

    /// <summary>
    /// Destroys every pooled object, clears each entry's references and empties each list; the
    /// holder object is kept.
    /// </summary>
    public void ClearActorPool() {
        foreach (var pool in _actors) {
            if (pool.Value == null)
                continue;

            foreach (ActorData data in pool.Value) {
                if (data == null)
                    continue;

                if (data._actorObj != null) {
                    Object.Destroy(data._actorObj);
                }

                data.ResetAll();
            }

            pool.Value.Clear();
        }
    }

    public void ClearActorPoolOfClassType(GlobalDefines.CLASS classType) {
        if (_actors[classType] == null) {
            return;
        }

        // find a non in use actor with valid data in this pool
        foreach (ActorData data in _actors[classType]) {
            if (data == null)
                continue;

            // dispose of this actor
            if (data._actorObj != null) {
                Object.Destroy(data._actorObj);
            }

            data.ResetAll();
        }

        _actors[classType].Clear();
    }

    /// <summary>
    /// Links one actor object to its script together with an in-use flag.
    /// </summary>
    internal class ActorData {
        private bool _inUse;
        internal Actor _actorScript;
        internal GameObject _actorObj;

        ~ActorData() {
            ResetAll();
        }

        internal void ResetAll() {
            _inUse = false;

            _actorScript = null;

            _actorObj = null;
        }

        /// <summary>
        /// Unparents the object from the holder and sets the character type; it does not activate
        /// the object.
        /// </summary>
        internal void StartUse(GlobalDefines.CHARACTER characterType) {
            _inUse = true;

            if (_actorObj != null) {
                _actorObj.transform.parent = null;
            }

            if (_actorScript != null) {
                _actorScript._pCharacterType = characterType;
            }
        }

        /// <summary>
        /// Deactivates and unparents the object before Shutdown runs on the script.
        /// </summary>
        internal void StopUse() {
            _inUse = false;

            if (_actorObj != null) {
                _actorObj.SetActive(false);
                _actorObj.transform.parent = null;
            }

            if (_actorScript != null) {
                _actorScript.Shutdown();
            }
        }

        internal bool IsInUse() {
            return (_inUse);
        }
    }
}
