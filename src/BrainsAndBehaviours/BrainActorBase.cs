using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

namespace BrainsAndBehaviours
{
	public class BrainActorBase
	{
	    public BrainActorBase(Actor actorOwner) { }
	    protected Actor _ownerActor;
	    protected bool _shouldUpdate;
	    protected object _knowledgeSystem;
	    public Actor _pOwnerActor { get { return null; } }
	    public GlobalDefines.ALLEGIANCE _pAllegiance { get { return default(GlobalDefines.ALLEGIANCE); } }
	    public GlobalDefines.GROUP _pGroup { get { return default(GlobalDefines.GROUP); } }
	    public Neuron _pBehaveDataNeuron { get; set; }
	    public int _pIdActorBestTarget { get; set; }
	    public bool _pHasTarget { get { return false; } }
	    public bool _pHasTargetValid { get { return false; } }
	    public TargetInfo _pTargetInfo { get { return null; } }
	    public Vector3 _pHomePosition { get; set; }
	    public Vector3 _pOurPos { get { return default(Vector3); } }
	    public Vector3 _pOurLookDir { get { return default(Vector3); } }
	    public bool _pIsMoving { get { return false; } }
	    public bool _pIsAtCurrentDestination { get { return false; } }
	    public BehaveBase _pMoveBehaviour { get { return null; } }
	    public void Initialise() { }
	    public void ShutDown() { }
	    public void Kill() { }
	    public void PushBehaviour(BEHAVIOUR behaviour, BTYPE type, bool popOthers = false) { }
	    public void PushBehaviour(BehaveBase behaviour, BTYPE type, bool popOthers = false) { }
	    public void PopBehaviour(BEHAVIOUR behaviour, BTYPE type) { }
	    public void VogonConstructorScriptEnter(ref PathNodeGroup group) { }
	    public bool VogonConstructorScriptPushBehaviour(BEHAVIOUR behaviour, bool b) { return false; }
	    public void IssueMoveOrder(Vector3 pos) { }
	    public void StopAllMovement(bool b = false) { }
	    public void RequestAttackMelee(int attack) { }
	    public void RequestAttackRanged() { }
	    public int getRequestedMelee() { return 0; }
	    public virtual void Update() { }
	    public virtual void FixedUpdate() { }
	    public virtual void OnOwnerDeath() { }
	    public virtual float ScoreKnowledgeBrainSpecific(ref Knowledge knowledge) { return 0f; }
	    protected virtual void UpdateDefaultLookDirection() { }
	    public virtual bool _pAllowAmmoReflection { get { return false; } }
	    protected virtual void CreateAndInitialiseKnowledge() { }
	}
}
