using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using DeepThought;
/// <summary>
/// Defines the measurement units for a position x/y value
/// </summary>
public enum MeasurementUnit 
{
	Pixels	= 0,
	Percent	= 1
}
