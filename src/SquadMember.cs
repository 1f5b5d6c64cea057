/// <summary>
/// Holds one squad member's actor id, its target id, score and targeting start time. A value of -1
/// in an id or the time means unset, and _pHasTarget tests the target id.
/// </summary>
internal class SquadMember
{
	internal bool _waitingToKick;
	internal int _idActorMember;
	internal int _idActorTarget;
	internal float _targetScore;
	internal float _targetingStartTime;
	
	internal Actor _memberActor;

	internal SquadMember()
	{
		Reset();
	}

	internal void Reset()
	{
		_idActorMember = -1;
		_idActorTarget = -1;
		_targetScore = 0.0f;
		_targetingStartTime = -1.0f;
		_memberActor = null;
	}

	internal bool _pHasTarget
	{
		get
		{
			return (_idActorTarget != -1);
		}
	}
}
