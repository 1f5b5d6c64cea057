/*
 * Keeps reusable Ammo objects per ammo type so that shots rarely need new prefab instances during
 * play. A lazily created singleton holds one list of AmmoData entries per type. GetAmmoInstance
 * hands out the first free entry or loads a new one from Resources. FreeAmmo, called by Ammo when
 * its flight ends, deactivates the matching entry and parks it under a holder object kept across
 * scene loads. The private lookup and creation helpers return their result through the shared
 * _tempData field, which each public method reads and then clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmmoPool
{
    private const int _cInitialPoolNumber = 25;
    private static AmmoPool _instance = null;
    private static readonly string _cAmmoHolderObjectName = "xxxUnusedAmmos";

    /// <summary>
    /// Scratch result of FindExistingAmmoInstance and CreateAmmoInstanceFromData; every public
    /// method sets it back to null before returning.
    /// </summary>
    private AmmoData _tempData = null;
    private GameObject _ammoPoolObj;
    private List<AmmoData> _tempList;
    private Dictionary<GlobalDefines.AMMO, List<AmmoData>> _ammos;

    /// <summary>
    /// Bookkeeping for one pooled object: the instance, its Ammo component and the id of the weapon
    /// that currently owns it.
    /// </summary>
    internal class AmmoData
    {
        private bool _inUse = false;
        internal int _currentOwnerIdWeaponRanged = -1;
        internal Ammo _ammoScript = null;
        internal GameObject _ammoObj = null;

        ~AmmoData()
        {
            this.ResetAll();
        }

        internal void ResetAll()
        {
            this._inUse = false;
            this._currentOwnerIdWeaponRanged = -1;
            this._ammoScript = null;
            this._ammoObj = null;
        }
        /// <summary>
        /// Detaches the object from the holder so it sits at the scene root while in flight.
        /// </summary>
        internal void StartUse(int ownerIdWeaponRanged)
        {
            this._inUse = true;
            this._currentOwnerIdWeaponRanged = ownerIdWeaponRanged;
            if (this._ammoObj != null)
            {
                this._ammoObj.transform.parent = null;
            }
        }

        /// <summary>
        /// Deactivates the object and restores its scale but leaves it unparented; FreeAmmo then
        /// moves it under the holder.
        /// </summary>
        internal void StopUse()
        {
            this._inUse = false;
            this._currentOwnerIdWeaponRanged = -1;

            if (this._ammoObj != null)
            {
                this._ammoObj.SetActive(false);
                this._ammoObj.transform.parent = null;
                this._ammoScript.ResetScale();
            }
        }
        /// <summary>
        /// Both conditions must hold, so an entry started with owner id -1 still reads as free and
        /// can be handed out again.
        /// </summary>
        internal bool IsInUse()
        {
            return (this._inUse && this._currentOwnerIdWeaponRanged != -1);
        }
    }

    /// <summary>
    /// Counts of instances created during play, indexed by (int) ammo type and used only in the
    /// warning log.
    /// </summary>
    private static int[] _ammosMadeDuringPlay = new int[14]; //(int)AMMO.INVALID_AMMO

    public static AmmoPool _pInstance
    {
        get
        {
            if (AmmoPool._instance == null)
            {
                AmmoPool._instance = new AmmoPool();
            }

            return AmmoPool._instance;
        }
    }

    /// <summary>
    /// Creates an empty list for every type from LASER_BLUE up to, but not including, INVALID_AMMO,
    /// so lookups for those types always find a key.
    /// </summary>
    private AmmoPool()
    {
        _ammos = new Dictionary<GlobalDefines.AMMO, List<AmmoData>>((int)GlobalDefines.AMMO.INVALID_AMMO);
        for (GlobalDefines.AMMO iAmmo = GlobalDefines.AMMO.LASER_BLUE; (int)iAmmo < (int)GlobalDefines.AMMO.INVALID_AMMO; ++iAmmo)
        {
            List<AmmoData> temp = new List<AmmoData>();
            _ammos.Add(iAmmo, temp);
        }

        this._ammoPoolObj = new GameObject(_cAmmoHolderObjectName);
        Object.DontDestroyOnLoad(this._ammoPoolObj);
    }

    ~AmmoPool()
    {
        this.ClearAmmoPool();
        this._ammos = null;
        Object.Destroy(_ammoPoolObj);
    }

    /// <summary>
    /// Warm-up path: creations are not logged, and each new object starts inactive at the holder's
    /// origin.
    /// </summary>
    public void PreMakeAmmoOfType(GlobalDefines.AMMO type, int numToMake = 1)
    {
        if (type == GlobalDefines.AMMO.INVALID_AMMO)
        {
            return;
        }

        for (int i = 0; i < numToMake; ++i)
        {
            this.CreateAmmoInstanceFromData(type);

            if (this._tempData != null && this._tempData._ammoObj != null)
            {
                this._tempData._ammoObj.SetActive(false);
                this._tempData._ammoObj.transform.parent = _ammoPoolObj.transform;
                this._tempData._ammoObj.transform.localPosition = Vector3.zero;
            }

            this._tempData = null;
        }
    }

    /// <summary>
    /// Sets ammoScript to null for INVALID_AMMO or when no instance can be created. The instance is
    /// only marked in use here, not activated; Ammo.Shoot activates it.
    /// </summary>
    public void GetAmmoInstance(GlobalDefines.AMMO ammo, int ownerIdWeaponRanged, out Ammo ammoScript)
    {
        ammoScript = null;

        if (ammo == GlobalDefines.AMMO.INVALID_AMMO)
        {
            return;
        }

        // Reuses the first free entry; only when none exists is a prefab loaded, and that creation
        // is logged as an allocation during gameplay.
        if (!this.FindExistingAmmoInstance(ammo))
        {
            this.CreateAmmoInstanceFromData(ammo, true);
        }

        if (this._tempData != null)
        {
            ammoScript = this._tempData._ammoScript;
            ammoScript._pAmmo = ammo;
            this._tempData.StartUse(ownerIdWeaponRanged);
        }

        this._tempData = null;
    }

    public void FreeAmmo(GlobalDefines.AMMO ammo, int idAmmo, int ownerIdWeaponRanged)
    {
        // Rejects type values that are not below the number of type lists before the dictionary
        // lookup.
        if (this._ammos.Count <= (int)ammo)
        {
            return;
        }

        this._tempList = this._ammos[ammo];
        // Scans the whole list without stopping, releasing every in-use entry whose owner weapon
        // id and Ammo id both match.
        foreach (AmmoData data in this._tempList)
        {
            if (data == null)
            {
                continue;
            }

            if (!data.IsInUse())
            {
                continue;
            }

            if (data._ammoScript == null)
            {
                continue;
            }

            if (data._ammoObj == null)
            {
                continue;
            }

            if (data._currentOwnerIdWeaponRanged == ownerIdWeaponRanged && idAmmo == data._ammoScript._pIdAmmo)
            {
                data.StopUse();
                if (this._ammoPoolObj != null)
                {
                    data._ammoObj.transform.parent = _ammoPoolObj.transform;
                }

                data._ammoObj.transform.localPosition = Vector3.zero;
            }
        }
        this._tempList = null;
    }

    /// <summary>
    /// Returns true with _tempData set to the first entry that is not in use and still has both its
    /// object and its Ammo component.
    /// </summary>
    private bool FindExistingAmmoInstance(GlobalDefines.AMMO ammo)
    {
        this._tempList = this._ammos[ammo];
        foreach (AmmoData data in this._tempList)
        {
            if (data == null)
            {
                continue;
            }

            if (data.IsInUse())
            {
                continue;
            }

            if (data._ammoObj != null && data._ammoScript != null)
            {
                this._tempData = data;
                return true;
            }
        }
        this._tempList = null;

        return false;
    }

    private void CreateAmmoInstanceFromData(GlobalDefines.AMMO type, bool logCreation = false)
    {
        // With no GameDataFacade instance, nothing is created and _tempData is left as it was,
        // which the public callers keep at null.
        if (Facades<GameDataFacade>.Instance == null)
        {
            return;
        }

        if (logCreation)
        {
            _ammosMadeDuringPlay[(int)type]++;
            Debug.LogWarning("AMMO POOL - creating ammo during gameplay: " + type.ToString() + "  - " + _ammosMadeDuringPlay[(int)type]);
        }

        this._tempData = new AmmoData();
        // The prefab name comes from GetAmmoNameFromType. The new object joins its type's list,
        // and survives scene loads, only when it carries an Ammo component.
        this._tempData._ammoObj = Object.Instantiate(Resources.Load(GlobalDefines.GameDefines.GetAmmoNameFromType(type))) as GameObject;
        if (this._tempData._ammoObj != null)
        {
            this._tempData._ammoScript = this._tempData._ammoObj.GetComponent<Ammo>();
            if (this._tempData._ammoScript == null)
            {
                Debug.LogWarning("AmmoPool::CreateAmmoInstanceFromData - SETUP ISSUE this ammo prefab does not have a ammo script component, it needs one.... Type: " + type.ToString());
                Object.Destroy(this._tempData._ammoObj);
                this._tempData = null;
            }
            else
            {
                this._ammos[type].Add(this._tempData);
                Object.DontDestroyOnLoad(this._tempData._ammoObj);
            }
        }
        else
        {
            Debug.LogWarning("AmmoPool::CreateAmmoInstanceFromData - could not create the ammo from pRefab. Prefab Name: " + GlobalDefines.GameDefines._globalDummyNeuron.Text);
            this._tempData = null;
        }
    }

    /// <summary>
    /// Destroys every pooled object and empties each list but keeps all type keys, so the pool can
    /// be refilled afterwards.
    /// </summary>
    public void ClearAmmoPool()
    {
        foreach (KeyValuePair<GlobalDefines.AMMO, List<AmmoData>> list in this._ammos)
        {
            if (list.Value == null)
            {
                continue;
            }

            foreach (AmmoData data in list.Value)
            {
                if (data == null)
                {
                    continue;
                }

                if (data._ammoObj != null)
                {
                    Object.Destroy(data._ammoObj);
                }
                data.ResetAll();
            }
            list.Value.Clear();
        }
    }
}
