/*
 * Base of every behaviour a brain runs. A brain keeps one stack of behaviours per BTYPE slot and
 * drives the top of each: it attaches a behaviour when pushed (owner brain, allegiance), gives it
 * the character's behaviour data through InitialiseDataFromXml on its first tick, ticks it each
 * frame and physics step while _pShouldUpdate holds, pauses it while it is covered by another
 * behaviour or while the build screen is open (unless _pShouldPauseOnBuildPointActive is false),
 * and shuts it down when it is popped. Finish asks the owner brain to pop this behaviour.
 * Instances come from BehavePool and go back to it once popped.
 */
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BehaveBase
{
	#region VARIABLES
	protected BEHAVIOUR _behave = BEHAVIOUR.NONE;
	protected GlobalDefines.ALLEGIANCE _ownerAllegiance = GlobalDefines.ALLEGIANCE.USE_DEFAULT;
	protected Neuron _dummyNeuron = null;
	protected Vector3 _ourPos = Vector3.zero;

	private BrainActorBase _ownerBrain = null;
	private bool _paused = false;
	private bool _dataRead = false;

	/// <summary>
	/// The BEHAVIOUR value the pool made this instance for; it files the instance back under it.
	/// </summary>
	internal BEHAVIOUR _poolKey = BEHAVIOUR.NONE;
	#endregion

	#region PROPERTIES
	public BEHAVIOUR _pBehaviour { get { return _behave; } }
	public BrainActorBase _pOwnerBrain { get { return _ownerBrain; } }

	/// <summary>
	/// Runs only with an owner brain and actor, and while not paused. Subclasses add conditions.
	/// </summary>
	protected virtual bool _pShouldUpdate { get { return _ownerBrain != null && _ownerBrain._pOwnerActor != null && !_paused; } }

	public virtual bool _pShouldPauseOnBuildPointActive { get { return true; } }
	#endregion

	#region HOOKS
	public virtual void InitialiseDataFromXml(ref Neuron _initData)
	{
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnFixedUpdate()
	{
	}

	protected virtual void OnShutdown()
	{
	}

	protected virtual void OnPause()
	{
	}

	protected virtual void OnUnPause()
	{
	}
	#endregion

	#region PROTECTED METHODS
	/// <summary>
	/// The behaviour is done: the owner brain pops it, which shuts it down.
	/// </summary>
	protected void Finish()
	{
		if (_ownerBrain != null)
		{
			_ownerBrain.PopBehaviourInstance(this);
		}
	}
	#endregion

	#region BRAIN DRIVERS
	internal void Attach(BrainActorBase brain)
	{
		_ownerBrain = brain;
		_paused = false;
		_dataRead = false;
		RefreshOwnerData();
	}

	internal void Detach()
	{
		OnShutdown();
		_ownerBrain = null;
		_paused = false;
	}

	internal void DoUpdate()
	{
		RefreshOwnerData();
		ReadDataOnce();
		if (_pShouldUpdate)
		{
			OnUpdate();
		}
	}

	internal void DoFixedUpdate()
	{
		RefreshOwnerData();
		ReadDataOnce();
		if (_pShouldUpdate)
		{
			OnFixedUpdate();
		}
	}

	internal void SetPaused(bool paused)
	{
		if (_paused == paused)
		{
			return;
		}

		_paused = paused;
		if (paused)
		{
			OnPause();
		}
		else
		{
			OnUnPause();
		}
	}

	private void RefreshOwnerData()
	{
		if (_ownerBrain == null || _ownerBrain._pOwnerActor == null)
		{
			return;
		}

		_ownerAllegiance = _ownerBrain._pAllegiance;
		_ourPos = _ownerBrain._pOurPos;
	}

	/// <summary>
	/// The data is read on the behaviour's first tick, once a spawned actor stands where it was put.
	/// </summary>
	private void ReadDataOnce()
	{
		if (_dataRead || _ownerBrain == null)
		{
			return;
		}

		_dataRead = true;
		Neuron data = _ownerBrain._pBehaveDataNeuron;
		InitialiseDataFromXml(ref data);
	}
	#endregion
}
