/*
 * Drives one collectable currency pickup. Each frame it checks the nearest squad member, and once
 * that member is in range it flies to them over a fixed time. On arrival it adds currency, plays
 * one of three sounds and returns itself to the pool. Dud pickups never fly; they blink faster and
 * faster until DelayedPickupDestroy frees them. Live pickups also start blinking eight seconds
 * after being enabled.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    private const string _stud1Sound = "ob_stud_collect_01";
    private const string _stud2Sound = "ob_stud_collect_04";
    private const string _stud3Sound = "ob_stud_collect_05";

    /// <summary>
    /// The value is compared with a squared distance, so 50 means a radius of about 7.07 units.
    /// </summary>
    public float pickupRangeSqr = 50.0f;
    public float gravitationTime = 1.0f;

    private const float _despawnDuration = 8.0f;

    bool        _isDud = false;
    /// <summary>
    /// Each blink halves this interval, with a floor of 0.05 s, so a live pickup blinks after 0.25
    /// s, then 0.125 s, then 0.0625 s, then every 0.05 s.
    /// </summary>
    private float _dudTimerDelay = 0.5f;
    private float _dudTimer;

    private bool         _isGravitatingToTarget = false;
    private Transform    _targetTransform;
    private float        _gravitationStartTime;
    private Vector3      _gravitationStartPos;

    private Vector3      _dummyVector;
    private Actor        _dummyActor;

    private PrefabBounce _prefabBounce;

    private float _despawnTime;

    public bool _pIsDud
    {
        get { return _isDud; }
        set 
        {
            _isDud = value;
            // A dud starts blinking almost at once, and its timed release is cut to two seconds
            // from now.
            if (_isDud)
            {
                _dudTimerDelay = 0.0625f;
                _dudTimer = Time.time + 0.0625f;

                DelayedPickupDestroy despawn = GetComponent<DelayedPickupDestroy>();
                if (despawn != null)
                {
                    despawn.OverrideDelay(2.0f);
                }
            }
            else
            {
                renderer.enabled = true;
            }
        }
    } 

    void Awake()
    { 
        _prefabBounce = GetComponent<PrefabBounce>();
    }

    public void CheckIfPickupInRange()
    {
        // Returning early while flying keeps _dummyActor pointing at the target, and Update uses
        // it for its alive check.
        if (_isGravitatingToTarget)
            return;

        _dummyVector = transform.position;
        int nearestSquadMember = SquadPlayer._pInstance.GetNearestSquadMember(ref _dummyVector, -1);
        
        if (Actor.FindActor(nearestSquadMember, ref _dummyActor))
        {
            float distance = (_dummyActor.transform.position - transform.position).sqrMagnitude;
            
            if (distance < pickupRangeSqr)
            {
                OnEnterRange(_dummyActor.transform);
            }
        }
    }
        
    void OnEnable()
    {
        _despawnTime = Time.time + _despawnDuration;
    }

    void Update()
    {
        if (_pIsDud || Time.time > _despawnTime)
        {
            if (Time.time > _dudTimer)
            {
                if (renderer)
                {
                    renderer.enabled = !renderer.enabled;
                }

                _dudTimerDelay *= 0.5f;
                _dudTimerDelay = Mathf.Clamp(_dudTimerDelay, 0.05f, 1.0f);
                _dudTimer = Time.time + _dudTimerDelay;
            }
            // Duds stop here and are never collected; expired live pickups keep blinking but can
            // still be picked up.
            if (_pIsDud)
                return;
        }

        CheckIfPickupInRange();
        
        if (_isGravitatingToTarget)
        {
            // Fraction of gravitationTime elapsed; for example, 0.5 s into a 1 s flight gives 0.5.
            float lerp = (Time.time - _gravitationStartTime) / gravitationTime;

            if (_targetTransform != null && _dummyActor._pIsAlive)
            {
                Vector3 p = Vector3.Lerp(_gravitationStartPos, _targetTransform.position, lerp);
                // Blends from the bounce animation position toward the straight path, so the
                // pickup leaves its bounce smoothly.
                if (_prefabBounce && !GlobalInGameData._pUpScrollingShooter)
                    p = Vector3.Lerp(_prefabBounce.GetAnimPosition(), p, lerp);
                transform.position = p;
            }
            else
            {
                // character has dropped for some reason
                _isGravitatingToTarget = false;
                // Forcing lerp to 1 still awards the pickup when the target is lost.
                lerp = 1.0f;
            }

            if (lerp >= 1.0f)
            {
                _isGravitatingToTarget = false;

                OnPickedUp();
            }
        }
        else if (GlobalInGameData._pUpScrollingShooter)
        {
            // When not flying in up-scrolling mode, the pickup drifts backward at one unit per
            // second.
            transform.position = transform.position + Vector3.back * Time.deltaTime;
        }
    }

    private void OnPickedUp()
    {
        // despawn
        if (PrefabPool.Instance != null)
        {
            PrefabPool.Instance.FreeObject(gameObject);
        }

        GlobalInGameData._pCurrency++;

        // The double-currency cheat adds a second unit, except while rank is being monitored.
        if (CheatMonitor._pInstance.HasCheatBeenActivated(CheatMonitor.CHEAT.DOUBLE_STUDS) && !GlobalInGameData._pIsMonitoringRank)
        {
            GlobalInGameData._pCurrency++;
        }

        string sound = _stud1Sound;
        // Integer Random.Range excludes its upper bound, so this picks 1, 2 or 3.
        switch (Random.Range(1, 4))
        {
            case 1: sound = _stud1Sound; break;
            case 2: sound = _stud2Sound; break;
            case 3: sound = _stud3Sound; break;
        }

        SoundManager.Instance.PlayOneShot3DSound(sound, transform.position);
    }

    public void OnEnterRange(Transform characterTransform)
    {
        if (_prefabBounce != null)
        {
            _prefabBounce.SetPerformUpdates(false);
        }

        _isGravitatingToTarget = true;
        _targetTransform = characterTransform;
        _gravitationStartTime = Time.time;
        _gravitationStartPos = transform.position;
    }
}
