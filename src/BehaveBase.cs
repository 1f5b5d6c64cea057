using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BehaveBase
{
    protected BrainsAndBehaviours.BEHAVIOUR _behave;
    protected GlobalDefines.ALLEGIANCE _ownerAllegiance;
    protected Neuron _dummyNeuron;
    protected Vector3 _ourPos;
    public BrainsAndBehaviours.BEHAVIOUR _pBehaviour { get { return _behave; } }
    public BrainsAndBehaviours.BrainActorBase _pOwnerBrain { get { return null; } }
    protected void Finish() { }
    protected virtual bool _pShouldUpdate { get { return false; } }
    public virtual bool _pShouldPauseOnBuildPointActive { get { return false; } }
    public virtual void InitialiseDataFromXml(ref Neuron _initData) { }
    protected virtual void OnUpdate() { }
    protected virtual void OnFixedUpdate() { }
    protected virtual void OnShutdown() { }
    protected virtual void OnPause() { }
    protected virtual void OnUnPause() { }
}
