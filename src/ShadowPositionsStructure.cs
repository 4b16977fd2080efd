/*
 * A named, serializable list of transforms used as shadow positions.
 */
using System;
using UnityEngine;

[Serializable]
public class ShadowPositionsStructure
{
	public  string _name;
	public Transform[] _shadowPositions;

	public Transform[] ShadowPositions 
	{
		get
		{
			return this._shadowPositions;
		}
	}
}
