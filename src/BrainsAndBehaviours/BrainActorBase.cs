/*
 * The thinking part of an actor. A brain keeps one stack of behaviours for each BTYPE slot (MOVE,
 * ATTACK, MISC), starts each slot with the class default behaviour, and every frame and physics
 * step drives the top behaviour of each slot; lower ones stay paused until uncovered, and all of
 * them pause while the build screen is open unless they say otherwise. It senses the enemy squad's
 * members within range (its knowledge), wishes for the best-scoring one as its target when it has
 * no valid target, and keeps the target info the behaviours, the character and the weapons read.
 * The squads have the last word on _pIdActorBestTarget. Move and stop orders go to the owner
 * actor's NavMeshAgent through the actor; attack requests go to the owner's character. It also
 * holds the actor's home position and its place on a path network (VcsInfo).
 */
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

namespace BrainsAndBehaviours
{
	public class BrainActorBase
	{
		#region CONSTANTS
		/// <summary>
		/// Enemies within this distance (or the owner's longest ranged weapon reach, if longer) are
		/// sensed, and a target is only valid within it.
		/// </summary>
		private const float _cRangeSenseMin = 30.0f;
		#endregion

		#region VARIABLES
		protected Actor _ownerActor = null;
		protected bool _shouldUpdate = false;
		/// <summary>
		/// What the brain has sensed this physics step; null means the brain does not choose its own
		/// targets (they are set on _pIdActorBestTarget from outside) and any enemy target is valid.
		/// </summary>
		protected List<Knowledge> _knowledgeSystem = null;

		private List<BehaveBase>[] _behaviours = null;
		private TargetInfo _targetInfo = new TargetInfo();
		private VcsInfo _vcsInfo = new VcsInfo();
		private Actor _targetActor = null;
		private int _idActorBestTarget = -1;
		private bool _hasTarget = false;
		private bool _hasTargetValid = false;
		private int _requestedMelee = 0;
		private float _rangeSense = _cRangeSenseMin;
		private float _timeOfLastMoveOrder = -1.0f;
		private bool _isShutDown = false;
		#endregion

		#region PROPERTIES
		public Actor _pOwnerActor { get { return _ownerActor; } }
		public GlobalDefines.ALLEGIANCE _pAllegiance { get { return _ownerActor != null ? _ownerActor._pAllegiance : GlobalDefines.ALLEGIANCE.USE_DEFAULT; } }
		public GlobalDefines.GROUP _pGroup { get { return _ownerActor != null ? _ownerActor._pGroup : GlobalDefines.GROUP.INVALID_GROUP; } }
		public Neuron _pBehaveDataNeuron { get; set; }
		public Vector3 _pHomePosition { get; set; }
		public TargetInfo _pTargetInfo { get { return _targetInfo; } }
		public bool _pHasTarget { get { return _hasTarget; } }
		public bool _pHasTargetValid { get { return _hasTargetValid; } }
		public Vector3 _pOurPos { get { return _ownerActor != null ? _ownerActor.transform.position : Vector3.zero; } }
		public Vector3 _pOurLookDir { get { return _ownerActor != null ? _ownerActor.transform.forward : Vector3.forward; } }
		public bool _pIsMoving { get { return _ownerActor != null && _ownerActor._pIsMoving; } }
		public bool _pIsAtCurrentDestination { get { return _ownerActor != null && _ownerActor._pIsAtCurrentDestination; } }
		public BehaveBase _pMoveBehaviour { get { return GetTop((int)BTYPE.MOVE); } }
		public virtual bool _pAllowAmmoReflection { get { return true; } }
		internal VcsInfo _pVcsInfo { get { return _vcsInfo; } }

		/// <summary>
		/// Id of the actor targeted, -1 for none. Setting it refreshes the target info at once.
		/// </summary>
		public int _pIdActorBestTarget
		{
			get { return _idActorBestTarget; }
			set
			{
				_idActorBestTarget = value;
				RefreshTargetInfo();
			}
		}
		#endregion

		#region PUBLIC METHODS
		public BrainActorBase(Actor actorOwner)
		{
			_ownerActor = actorOwner;

			_behaviours = new List<BehaveBase>[(int)BTYPE.NUM_BTYPE];
			for (int i = 0; i < _behaviours.Length; i++)
			{
				_behaviours[i] = new List<BehaveBase>(4);
			}
		}

		public void Initialise()
		{
			_isShutDown = false;
			_idActorBestTarget = -1;
			_hasTarget = false;
			_hasTargetValid = false;
			_requestedMelee = 0;
			_vcsInfo.Reset();

			if (_ownerActor != null)
			{
				_pHomePosition = _ownerActor.transform.position;
			}

			CreateAndInitialiseKnowledge();
			InitialiseSenseRange();

			for (int i = 0; i < (int)BTYPE.NUM_BTYPE; i++)
			{
				PushBehaviour(BEHAVIOUR.USE_DEFAULT, (BTYPE)i);
			}
		}

		/// <summary>
		/// Shuts down and pools every behaviour, and forgets target and path network.
		/// </summary>
		public void ShutDown()
		{
			_isShutDown = true;
			_shouldUpdate = false;

			for (int i = 0; i < _behaviours.Length; i++)
			{
				while (_behaviours[i].Count > 0)
				{
					RemoveAt(_behaviours[i], _behaviours[i].Count - 1);
				}
			}

			_vcsInfo.Reset();
			_idActorBestTarget = -1;
			_targetActor = null;
			_hasTarget = false;
			_hasTargetValid = false;
			if (_knowledgeSystem != null)
			{
				_knowledgeSystem.Clear();
			}
		}

		/// <summary>
		/// The owner is being destroyed.
		/// </summary>
		public void Kill()
		{
			ShutDown();
		}

		public virtual void OnOwnerDeath()
		{
			ShutDown();
		}

		public virtual void Update()
		{
			_shouldUpdate = !_isShutDown && _ownerActor != null && _ownerActor._pIsAlive;
			if (!_shouldUpdate)
			{
				return;
			}

			RefreshTargetInfo();
			UpdatePauseStates();
			UpdateDefaultLookDirection();

			for (int i = 0; i < _behaviours.Length && !_isShutDown; i++)
			{
				BehaveBase behaviour = GetTop(i);
				if (behaviour != null)
				{
					behaviour.DoUpdate();
				}
			}
		}

		public virtual void FixedUpdate()
		{
			_shouldUpdate = !_isShutDown && _ownerActor != null && _ownerActor._pIsAlive;
			if (!_shouldUpdate)
			{
				return;
			}

			RefreshTargetInfo();
			UpdateKnowledge();

			for (int i = 0; i < _behaviours.Length && !_isShutDown; i++)
			{
				BehaveBase behaviour = GetTop(i);
				if (behaviour != null)
				{
					behaviour.DoFixedUpdate();
				}
			}
		}

		/// <summary>
		/// NO_CHANGE does nothing, USE_DEFAULT means this class's default for the slot and NONE an
		/// empty entry that leaves the slot idle until popped. Pushing the behaviour already on top
		/// of the slot (or NONE onto an empty one) changes nothing unless popOthers is set.
		/// </summary>
		public void PushBehaviour(BEHAVIOUR behaviour, BTYPE type, bool popOthers = false)
		{
			if (behaviour == BEHAVIOUR.NO_CHANGE)
			{
				return;
			}
			if (!IsSlot(type))
			{
				return;
			}

			if (behaviour == BEHAVIOUR.USE_DEFAULT)
			{
				behaviour = GetDefaultBehaviour(type);
			}

			List<BehaveBase> stack = _behaviours[(int)type];
			if (!popOthers && (stack.Count > 0 ? IsBehaviour(stack[stack.Count - 1], behaviour) : behaviour == BEHAVIOUR.NONE))
			{
				return;
			}

			BehaveBase newBehaviour = null;
			if (behaviour != BEHAVIOUR.NONE)
			{
				BehavePool._pInstance.GetBehaviour(behaviour, ref newBehaviour);
				if (newBehaviour == null)
				{
					Debug.LogWarning("BrainActorBase::PushBehaviour - no behaviour for " + behaviour + " (" + type + ")");
					return;
				}
			}

			PushInstance(newBehaviour, type, popOthers);
		}

		public void PushBehaviour(BehaveBase behaviour, BTYPE type, bool popOthers = false)
		{
			if (behaviour == null)
			{
				return;
			}
			if (behaviour._pOwnerBrain != null)
			{
				return; // already running on a brain
			}
			if (!IsSlot(type))
			{
				return;
			}

			PushInstance(behaviour, type, popOthers);
		}

		/// <summary>
		/// Pops every behaviour of this kind from the slot; NUM_BTYPE means from every slot.
		/// </summary>
		public void PopBehaviour(BEHAVIOUR behaviour, BTYPE type)
		{
			if (behaviour == BEHAVIOUR.NO_CHANGE)
			{
				return;
			}

			for (int i = 0; i < _behaviours.Length; i++)
			{
				if (type != BTYPE.NUM_BTYPE && (int)type != i)
				{
					continue;
				}

				BEHAVIOUR toPop = behaviour == BEHAVIOUR.USE_DEFAULT ? GetDefaultBehaviour((BTYPE)i) : behaviour;
				List<BehaveBase> stack = _behaviours[i];
				for (int j = stack.Count - 1; j >= 0; j--)
				{
					if (j < stack.Count && IsBehaviour(stack[j], toPop))
					{
						RemoveAt(stack, j);
					}
				}
			}

			UpdatePauseStates();
		}

		/// <summary>
		/// Joins the path network at the node nearest the owner, which also counts as the node last left.
		/// A traverse behaviour already on top
		/// of the MOVE slot walks it; otherwise the default traverse is pushed.
		/// </summary>
		public void VogonConstructorScriptEnter(ref PathNodeGroup group)
		{
			if (group == null || _ownerActor == null)
			{
				return;
			}

			PathNode node = group.GetNearestNode(_pOurPos);
			if (node == null)
			{
				Debug.LogWarning("BrainActorBase::VogonConstructorScriptEnter - path node group has no nodes: " + group.name);
				return;
			}

			_vcsInfo.Reset();
			_vcsInfo._isOnVcs = true;
			_vcsInfo._pathNodeCurrent = node;
			_vcsInfo._pathNodePrevious = node; // nowhere to turn back to yet but the entry node

			if (_pMoveBehaviour is VCSBehaveBase)
			{
				return;
			}

			PushBehaviour(BEHAVIOUR.VCS_TRAVERS_LINK_DEFAULT, BTYPE.MOVE);
		}

		/// <summary>
		/// Pushes a behaviour a path node or link asks for onto the MOVE slot; with replaceCurrent
		/// the path behaviour on top makes way for it. False when there is no such behaviour.
		/// </summary>
		public bool VogonConstructorScriptPushBehaviour(BEHAVIOUR behaviour, bool replaceCurrent)
		{
			BehaveBase newBehaviour = null;
			BehavePool._pInstance.GetBehaviour(behaviour, ref newBehaviour);
			if (newBehaviour == null)
			{
				return false;
			}

			BehaveBase current = _pMoveBehaviour;
			PushInstance(newBehaviour, BTYPE.MOVE, false);

			// The new behaviour is on before the old one goes, so the path is not left in between.
			if (replaceCurrent && current is VCSBehaveBase)
			{
				PopBehaviourInstance(current);
			}

			return true;
		}

		public void IssueMoveOrder(Vector3 pos)
		{
			if (_ownerActor == null)
			{
				return;
			}

			_timeOfLastMoveOrder = Time.time;
			_ownerActor.IssueMoveOrder(ref pos);
		}

		/// <summary>
		/// Stops the owner and clears its path. Unless forced, an order issued this same frame stands:
		/// a behaviour that orders a move and then settles its state in one go keeps the move.
		/// </summary>
		public void StopAllMovement(bool force = false)
		{
			if (_ownerActor == null)
			{
				return;
			}
			if (!force && _timeOfLastMoveOrder == Time.time)
			{
				return;
			}

			_ownerActor.StopAllMovement(force);
		}

		public void RequestAttackRanged()
		{
			if (_ownerActor == null || _ownerActor._pCharacter == null)
			{
				return;
			}

			_ownerActor._pCharacter.FireAttackRanged();
		}

		/// <summary>
		/// The id is kept for getRequestedMelee (the weapon reads it while it swings).
		/// </summary>
		public void RequestAttackMelee(int attack)
		{
			_requestedMelee = attack;
			if (_ownerActor == null || _ownerActor._pCharacter == null)
			{
				return;
			}

			_ownerActor._pCharacter.FireAttackMelee(attack);
		}

		public int getRequestedMelee()
		{
			return _requestedMelee;
		}

		public virtual float ScoreKnowledgeBrainSpecific(ref Knowledge knowledge)
		{
			return 0.0f;
		}
		#endregion

		#region INTERNAL METHODS
		/// <summary>
		/// Pops this very behaviour from whichever slot holds it (a behaviour's Finish).
		/// </summary>
		internal void PopBehaviourInstance(BehaveBase behaviour)
		{
			for (int i = 0; i < _behaviours.Length; i++)
			{
				int index = _behaviours[i].IndexOf(behaviour);
				if (index >= 0)
				{
					RemoveAt(_behaviours[i], index);
					UpdatePauseStates();
					return;
				}
			}
		}

		/// <summary>
		/// A path behaviour has shut down; when none is left in the MOVE slot the owner is off the
		/// path network.
		/// </summary>
		internal void OnVcsBehaviourShutdown(VCSBehaveBase behaviour)
		{
			foreach (BehaveBase other in _behaviours[(int)BTYPE.MOVE])
			{
				if (other != behaviour && other is VCSBehaveBase)
				{
					return;
				}
			}

			_vcsInfo.Reset();
		}
		#endregion

		#region PROTECTED METHODS
		protected virtual void CreateAndInitialiseKnowledge()
		{
			_knowledgeSystem = new List<Knowledge>(8);
		}

		/// <summary>
		/// What the slot runs when nothing else is pushed: armed ranged units keep within range of
		/// their target and shoot, melee-only units close in and strike; child actors do not move.
		/// </summary>
		protected virtual BEHAVIOUR GetDefaultBehaviour(BTYPE type)
		{
			Character character = _ownerActor != null ? _ownerActor._pCharacter : null;
			if (character == null)
			{
				return BEHAVIOUR.NONE;
			}

			switch (type)
			{
				case BTYPE.MOVE:
					if (_ownerActor._pIsChildActor)
					{
						return BEHAVIOUR.NONE;
					}
					if (character._pHasAttacksRanged)
					{
						return BEHAVIOUR.MOVE_WITHIN_RANGE;
					}
					if (character._pHasAttacksMelee)
					{
						return BEHAVIOUR.MOVE_TO_TARGET;
					}
					return BEHAVIOUR.NONE;

				case BTYPE.ATTACK:
					if (character._pHasAttacksRanged)
					{
						return BEHAVIOUR.ATTACK_RANGED;
					}
					if (character._pHasAttacksMelee)
					{
						return BEHAVIOUR.ATTACK_MELEE;
					}
					return BEHAVIOUR.NONE;
			}

			return BEHAVIOUR.NONE;
		}

		/// <summary>
		/// Valid target first, then the way the owner moves, then (player units while the build
		/// screen is open) the camera; otherwise the look stays where it is.
		/// </summary>
		protected virtual void UpdateDefaultLookDirection()
		{
			if (!_shouldUpdate)
			{
				return;
			}

			if (_hasTargetValid)
			{
				SetLookDirFlat(_targetInfo._dirToTarget);
			}
			else if (_ownerActor._pIsMoving)
			{
				SetLookDirFlat(_ownerActor._pVelocity);
			}
			else if (ActorAllegiance.IsUsingPlayerSquad(_pAllegiance) && GlobalInGameData._pBuildScreenActive && GlobalInGameData._pActiveCamera != null)
			{
				SetLookDirFlat(-GlobalInGameData._pActiveCamera._pFlatDirForward);
			}
			else
			{
				_ownerActor._pLookAtPos = _ownerActor._pLookAtPos;
			}
		}

		protected void SetLookDirFlat(Vector3 dir)
		{
			dir.y = 0.0f;
			if (dir.sqrMagnitude > 0.000001f)
			{
				_ownerActor._pLookAtDir = dir;
			}
		}
		#endregion

		#region PRIVATE METHODS
		private static bool IsSlot(BTYPE type)
		{
			if (type >= BTYPE.MOVE && type < BTYPE.NUM_BTYPE)
			{
				return true;
			}

			Debug.LogWarning("BrainActorBase::IsSlot - not a behaviour slot: " + type);
			return false;
		}

		/// <summary>
		/// A null entry stands for NONE.
		/// </summary>
		private static bool IsBehaviour(BehaveBase entry, BEHAVIOUR behaviour)
		{
			return entry == null ? behaviour == BEHAVIOUR.NONE : entry._pBehaviour == behaviour;
		}

		private BehaveBase GetTop(int slot)
		{
			List<BehaveBase> stack = _behaviours[slot];
			return stack.Count > 0 ? stack[stack.Count - 1] : null;
		}

		private void PushInstance(BehaveBase behaviour, BTYPE type, bool popOthers)
		{
			if (_isShutDown)
			{
				if (behaviour != null)
				{
					BehavePool._pInstance.FreeBehaviour(behaviour);
				}
				return;
			}

			List<BehaveBase> stack = _behaviours[(int)type];
			if (popOthers)
			{
				while (stack.Count > 0)
				{
					RemoveAt(stack, stack.Count - 1);
				}
			}

			stack.Add(behaviour);
			if (behaviour != null)
			{
				behaviour.Attach(this);
			}

			UpdatePauseStates();
		}

		private void RemoveAt(List<BehaveBase> stack, int index)
		{
			BehaveBase behaviour = stack[index];
			stack.RemoveAt(index);
			if (behaviour == null)
			{
				return;
			}

			behaviour.Detach();
			BehavePool._pInstance.FreeBehaviour(behaviour);
		}

		/// <summary>
		/// Only the top of a slot runs; everything under it is paused, and so is the top while the
		/// build screen is open, unless it asks not to be.
		/// </summary>
		private void UpdatePauseStates()
		{
			bool buildScreen = GlobalInGameData._pBuildScreenActive;

			for (int i = 0; i < _behaviours.Length; i++)
			{
				List<BehaveBase> stack = _behaviours[i];
				for (int j = 0; j < stack.Count; j++)
				{
					BehaveBase behaviour = stack[j];
					if (behaviour == null)
					{
						continue;
					}

					bool covered = j != stack.Count - 1;
					behaviour.SetPaused(covered || (buildScreen && behaviour._pShouldPauseOnBuildPointActive));
				}
			}
		}

		private void InitialiseSenseRange()
		{
			_rangeSense = _cRangeSenseMin;
			if (_ownerActor == null || _ownerActor._pCharacter == null)
			{
				return;
			}

			WeaponRanged[] weapons = _ownerActor._pCharacter.gameObject.GetComponentsInChildren<WeaponRanged>();
			if (weapons == null)
			{
				return;
			}

			foreach (WeaponRanged weapon in weapons)
			{
				if (weapon != null && weapon._pRange > _rangeSense)
				{
					_rangeSense = weapon._pRange;
				}
			}
		}

		private SquadBase GetEnemySquad()
		{
			if (ActorAllegiance.IsUsingPlayerSquad(_pAllegiance))
			{
				return SquadAi._pInstance;
			}
			if (ActorAllegiance.IsUsingAiSquad(_pAllegiance))
			{
				return SquadPlayer._pInstance;
			}
			return null;
		}

		/// <summary>
		/// Senses the enemy squad's members within range and, when the current target is not a valid
		/// one, wishes for the best-scoring of them (nearest, plus what this kind of brain favours).
		/// </summary>
		private void UpdateKnowledge()
		{
			if (_knowledgeSystem == null)
			{
				return;
			}

			_knowledgeSystem.Clear();

			SquadBase enemies = GetEnemySquad();
			if (enemies == null || enemies._members == null)
			{
				return;
			}

			int bestId = -1;
			float bestScore = float.MinValue;
			Vector3 origin = _ownerActor._pTargetPos;

			foreach (SquadMember member in enemies._members.Values)
			{
				Actor enemy = member._memberActor;
				if (enemy == null || !enemy._pIsAlive)
				{
					continue;
				}

				Vector3 toEnemy = enemy._pTargetPos - origin;
				float dist = toEnemy.magnitude;
				if (dist > _rangeSense)
				{
					continue;
				}

				Knowledge knowledge = new Knowledge();
				knowledge._idActor = enemy._pIdActor;
				knowledge._direction = dist > 0.0f ? toEnemy * (1.0f / dist) : Vector3.zero;
				_knowledgeSystem.Add(knowledge);

				float score = -dist + ScoreKnowledgeBrainSpecific(ref knowledge);
				if (score > bestScore)
				{
					bestScore = score;
					bestId = knowledge._idActor;
				}
			}

			if (bestId != -1 && !_hasTargetValid)
			{
				_pIdActorBestTarget = bestId;
			}
		}

		private void RefreshTargetInfo()
		{
			_targetActor = null;
			if (_idActorBestTarget != -1)
			{
				Actor.FindActor(_idActorBestTarget, ref _targetActor);
			}

			_hasTarget = _ownerActor != null && _targetActor != null && _targetActor._pIsAlive;
			if (!_hasTarget)
			{
				_hasTargetValid = false;
				return;
			}

			_targetInfo._positionTarget = _targetActor._pTargetPos;
			_targetInfo._positionFloor = _targetActor.transform.position;

			Vector3 toTarget = _targetInfo._positionTarget - _ownerActor._pTargetPos;
			_targetInfo._distToTarget = toTarget.magnitude;
			_targetInfo._dirToTarget = _targetInfo._distToTarget > 0.0f ? toTarget * (1.0f / _targetInfo._distToTarget) : Vector3.zero;
			_targetInfo._fullyOnScreen = _targetActor._pIsInCameraViewFull;
			_targetInfo._dummyTarget = _targetActor._pClass == GlobalDefines.CLASS.DUMMY_TARGET;

			// A valid target is an enemy, and, for a brain that senses, one within its range.
			_hasTargetValid = ActorAllegiance.IsEnemy(_pAllegiance, _targetActor._pAllegiance) &&
				(_knowledgeSystem == null || _targetInfo._distToTarget <= _rangeSense);
		}
		#endregion
	}
}
