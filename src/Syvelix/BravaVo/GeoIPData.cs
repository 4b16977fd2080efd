/*
 * Holds one geo-IP lookup result: address, coordinates, status and place names. The constructor
 * starts strings as empty and numbers as zero, and Copy overwrites all ten fields from another
 * instance. FromJson parses text with MiniJSON and sets only the fields whose keys appear, so
 * absent keys keep the constructor defaults.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace Syvelix.BravaVo
{
	public class GeoIpData
	{
		public string 	ip;
		public double	latitude;
		public double	longitude;
		public int 		status_code;
		public string 	status_message;
		public string 	city_name;
		public string 	country_code;
		public string 	country_name;
		public string 	region_name;
		public string 	region_code;
		
		public GeoIpData()
		{
			this.ip				= string.Empty;
			this.latitude		= 0;
			this.longitude		= 0;
			this.status_code	= 0;
			this.status_message	= string.Empty;
			this.city_name		= string.Empty;
			this.country_code	= string.Empty;
			this.country_name	= string.Empty;
			this.region_name	= string.Empty;
			this.region_code	= string.Empty;
		}
		
		/// <summary>
		/// Strings are shared rather than cloned; a null argument throws NullReferenceException.
		/// </summary>
		public void Copy(GeoIpData data)
		{
			this.ip				= data.ip;
			this.latitude		= data.latitude;
			this.longitude		= data.longitude;
			this.status_code	= data.status_code;
			this.status_message	= data.status_message;
			this.city_name		= data.city_name;
			this.country_code	= data.country_code;
			this.country_name	= data.country_name;
			this.region_name	= data.region_name;
			this.region_code	= data.region_code;
		}
		
		public static GeoIpData FromJson(string json)
		{
			// The input must be a JSON object; otherwise the cast yields null and the first
			// ContainsKey throws.
			Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
			GeoIpData geoIpData = new GeoIpData();

			// Using as string yields null for a JSON null or any non-string value, which then
			// replaces the empty default.
			if(dictionary.ContainsKey("ip"))
				geoIpData.ip = dictionary["ip"] as string;

			if(dictionary.ContainsKey("latitude"))
				geoIpData.latitude = Convert.ToDouble(dictionary["latitude"]);

			if(dictionary.ContainsKey("longitude"))
				geoIpData.longitude = Convert.ToDouble(dictionary["longitude"]);

			// The unboxing needs a whole JSON number such as 200; a value like 200.5 or a string
			// throws InvalidCastException.
			if(dictionary.ContainsKey("status_code"))
				geoIpData.status_code = (int)(Int64) dictionary["status_code"];

			if(dictionary.ContainsKey("status_message"))
				geoIpData.status_message = dictionary["status_message"] as string;

			if(dictionary.ContainsKey("city_name"))
				geoIpData.city_name = dictionary["city_name"] as string;

			if(dictionary.ContainsKey("country_code"))
				geoIpData.country_code = dictionary["country_code"] as string;

			if(dictionary.ContainsKey("country_name"))
				geoIpData.country_name = dictionary["country_name"] as string;

			if(dictionary.ContainsKey("region_name"))
				geoIpData.region_name = dictionary["region_name"] as string;

			if(dictionary.ContainsKey("region_code"))
				geoIpData.region_code = dictionary["region_code"] as string;

			return geoIpData;
		}
	}
}
