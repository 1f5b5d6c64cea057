/*
 * Keeps a list of build points registered as checkpoints and picks one for the player to return
 * to. Build points are added without duplicates and removed when present. FindCheckPointToReturnTo
 * picks the nearest usable point to the player's position that costs no more than the current
 * currency. One lazily created instance holds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckpointMonitor
{
    const int _cStartingListSize = 8;
    private static CheckpointMonitor _instance = null;
    private CheckpointMonitor()
    {
        _buildPoints = new List<BuildPoint>(_cStartingListSize);
    }
    public static CheckpointMonitor _pInstance
    {
        get
        {
            if (_instance == null)
                _instance = new CheckpointMonitor();
            return _instance;
        }
    }
    ~CheckpointMonitor()
    {

    }

    #region instancedata

    private Vector3 _dummyVec;
    private List<BuildPoint> _buildPoints;

    #endregion //instancedata

    public void Update()
    {

    }

    /// <summary>
    /// Clears the list, so build points must be registered again afterwards.
    /// </summary>
    public void ClearCheckpointList()
    {
        _buildPoints.Clear();
    }

    public void AddCheckpointBuildPoint(BuildPoint buildPoint)
    {
        if (null == _buildPoints) { return; }
        if (_buildPoints.Contains(buildPoint))
        {
            return;
        }

        _buildPoints.Add(buildPoint);
    }

    public void RemoveCheckpointBuildPoint(BuildPoint buildPoint)
    {
        if (null == _buildPoints) { return; }
        if (!_buildPoints.Contains(buildPoint))
        {
            return;
        }

        _buildPoints.Remove(buildPoint);
    }

    /// <summary>
    /// Sets the ref argument to the nearest build point that is enabled, not enemy owned and
    /// affordable. It stays null if no build point qualifies.
    /// </summary>
    public void FindCheckPointToReturnTo(ref BuildPoint buildPointChosen)
    {
        buildPointChosen = null;

        _dummyVec = SquadPlayer._pInstance._pPosition;
        int remainingStuds = GlobalInGameData._pCurrency;

        float minSqrMag = float.PositiveInfinity;
        float sqrMag = 0.0f;

        foreach (BuildPoint buildPoint in _buildPoints)
        {
            if (null == buildPoint) { continue; }
            if (!buildPoint.enabled) { continue; }
            if (!buildPoint._pEnabled) { continue; }
            if (buildPoint._pEnemyOwned) { continue; }
            // Skips build points whose lowest cost is more than the player's current currency.
            if (buildPoint.GetLowestCost() > remainingStuds) { continue; }

			// Squared distance gives the same ordering as true distance without a square root. The
			// strict comparison keeps the earlier point when two distances are equal.
			sqrMag = (buildPoint.transform.position - _dummyVec).sqrMagnitude;
			if (minSqrMag > sqrMag)
			{
				minSqrMag = sqrMag;
				buildPointChosen = buildPoint;
			}
		}
	}
}
