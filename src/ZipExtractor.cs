/*
 * Runs a zip extraction on a background thread and exposes it as a coroutine that yields once per
 * frame until the thread sets ExtractState to Done or Error.
 */
using System.Collections;
using System.Threading;
using Syvelix.BravaVo;

public class ZipExtractor
{
	object _lock = new object();
	Thread _thread;
	/// <summary>
	/// Written by the extraction thread and polled by the coroutine; volatile lets the polling loop
	/// see the change without taking the lock.
	/// </summary>
	volatile State _extractState;
	string _zipFilePath;
	string _extractionZipDir;

	public enum State
	{
		None,
		Done,
		Error
	}

	public State ExtractState
	{
		get
		{
			lock (_lock)
			{
				return _extractState;
			}
		}
		set
		{
			lock (_lock)
			{
				_extractState = value;
			}
		}
	}

	public ZipExtractor(string zipFilePath, string extractionZipDir)
	{
		_zipFilePath = zipFilePath;
		_extractionZipDir = extractionZipDir;
	}

	public IEnumerator Extract()
	{
		StartExtract();

		while (_extractState == State.None)
		{
			yield return null;
		}
	}

	private void StartExtract()
	{
		_extractState = State.None;
		_thread = new Thread(DoExtract);
		_thread.Start();
	}

	private void DoExtract()
	{
		bool success = IOUtils.Extract(_zipFilePath, _extractionZipDir);

		if (success)
			ExtractState = State.Done;
		else
			ExtractState = State.Error;
	}
}
