using System;
using System.Collections;
using System.Threading;

/// <summary>
/// Thread executor -- it executes an action and provide some info on whether or not the action finished
/// </summary>
public class ThreadedTask
{
	private bool _isDone = false;
	
	/// <summary>
	/// Constructor that receives a delegate for the function to execute in the thread
	/// </summary>
	/// <param name='action'>
	/// Function.
	/// </param>
	public ThreadedTask(Action action)
	{
		// The thread starts immediately. The action runs off the main thread, so it must not call
		// the Unity API.
		Thread thread = new Thread(() =>
		{
			action.Fire();
			_isDone = true;
		});
		
		thread.Start();
	}
	
	/// <summary>
	/// Utility function to be used in a coroutine
	/// </summary>
	public IEnumerator WaitForComplete()
	{
		// Polled once per frame until the action has returned.
		while(!_isDone)
		{
			yield return null;
		}
	}
}
