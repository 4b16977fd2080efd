/*
 * Holds a level's dots in drawing order, its picture controller and a completion flag that the
 * game controller sets on finish and clears on activation.
 */
using UnityEngine;

public class ConnectDotsLevel : MonoBehaviour {
	
	public ConnectDotsDot[] _dots;
	
	public ConnectDotsDot[] Dots	{
  		get { return _dots; }
	}
	
	public ConnectDotsImageController _connectDotsImageController;
	
	public ConnectDotsImageController ConnectDotsImageController	{
  		get { return _connectDotsImageController; }
	}
	
	public bool _completed;
	
	public bool Completed	{
  		get { return _completed; }
		set { _completed = value; }
	}
	
}
