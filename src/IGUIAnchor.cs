using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using DeepThought;
public enum AnchorMode
{
	Center,
	Stretch,
	Dock
}

/// <summary>
/// IGUIAnchor interface
/// Used when non-anchored GUIObjects wish to perform anchoring calculations
/// </summary>
public interface IGUIAnchor
{
	bool left			{get;set;}
	bool top			{get;set;}
	bool bottom			{get;set;}
	bool right			{get;set;}
	bool horizontal		{get;set;}
	bool vertical		{get;set;}
	
	float lockratio			{get;set;}
	GUIAnchor.LockAspect	lockaspect	{get;set;}
	
	AnchorMode				anchorModeH	{get;set;}
	AnchorMode				anchorModeV	{get;set;}
}
