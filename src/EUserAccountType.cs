using UnityEngine;
/// <summary>
///	EUserAccountType.cs.
/// </summary>
public enum EUserAccountType
{
	LEGOID = 0
}
