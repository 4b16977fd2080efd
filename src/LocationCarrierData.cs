/*
 * Serializable per-location carrier settings read from Unity-serialized fields: a location code, a
 * numeric phone code, DddLength and PhoneLength digit counts, a carrier id string and the array of
 * supported CarrierSubscriptionData. All of them are exposed through read-only properties.
 */
using UnityEngine;

[System.Serializable]
public class LocationCarrierData
{
	[SerializeField]
	private string _locationCode;

	[SerializeField]
	private int _phoneCode;

	[SerializeField]
	private int _dddLength;

	[SerializeField]
	private int _phoneLength;

	[SerializeField]
	private string _smtCarrierId;

	[SerializeField]
	private Syvelix.BravaVo.CarrierSubscriptionData[] _supportedCarrierData;

	public string LocationCode
	{
		get{ return _locationCode; }
	}
	
	public int PhoneCode
	{
		get{ return _phoneCode; }
	}
	
	public int DddLength
	{
		get{ return _dddLength; }
	}

	public int PhoneLength
	{
		get{ return _phoneLength; }
	}

	public string SmtCarrierId
	{
		get{ return _smtCarrierId; }
	}
	
	public Syvelix.BravaVo.CarrierSubscriptionData[] SupportedCarrierData
	{
		get{ return _supportedCarrierData; }
	}
}
