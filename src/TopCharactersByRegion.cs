/*
 * Asset data that lists, per region, the three top characters by id and image. The popup loader
 * matches a region by its location value's name against the current location code, so enum names
 * must equal those codes exactly.
 */
using UnityEngine;

public class TopCharactersByRegion : ScriptableObject
{
		
	[System.Serializable]
	public class CharactersTopCharts
	{
		public string firstPlaceCharacterId;
		public string secondPlaceCharacterId;
		public string thirdPlaceCharacterId;

		public Texture firstPlaceImage;
		public Texture secondPlaceImage;
		public Texture thirdPlaceImage;
	}

	[System.Serializable]
	public class CharacterRegion
	{
		public enum LocationGroup
		{
			US,
			BR,
			FR,
			GB,
			CA,
			DE,
			AU,
			ES,
			CN,
			MX,
			CL,
			GLOBAL
		}

		public LocationGroup location;
		public CharactersTopCharts topCharacters;
	}

	public CharacterRegion[] regions;
}
