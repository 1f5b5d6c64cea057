using System.Security.Cryptography.X509Certificates;
using UnityEngine;
/// <summary>
/// ICU users need their stat rules
/// </summary>
public enum EStatisticsRule
{
	OVERRIDE_ALWAYS = 0,
	INCREMENT		= 1,
	KEEP_HIGHEST	= 2,
	KEEP_LOWEST		= 3,
	MULTIPLY		= 4,
	KEEP_IF_DIRTY	= 5,
	NO_RULE			= 6
}
