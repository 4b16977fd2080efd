/*
 * Asset that holds a layer's GameObject and its integer depth, exposed through read-only
 * properties.
 */
using UnityEngine;

public class WorldLayer : ScriptableObject 
{
	public GameObject _layerObject;
	public int _depth;

	public GameObject LayerObject
	{
		get
		{
			return _layerObject;
		}
	}
	
	public int Depth
	{
		get
		{
			return _depth;
		}
	}

	void Start () 
	{

	}
	
	void Update () 
	{
	
	}
}
