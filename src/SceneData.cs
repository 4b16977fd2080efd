/*
 * Describes one scene entry (its category, skin type and bundle name) in public serialized fields
 * with read-only properties, and groups scene categories into broader scene types.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneData {
	public enum SceneCategory {
		EntryPoint,
		Loader,
		World,
		Playground,
		VideoWagon, 
		LocalizedAudio,
		Content,
		AnimalsGame,
		ColoringBookGame,
		ConnectDotsGame,
		LearnToDrawGame,
		MagicPianoGame,
		MemoryGame,
		PuzzlesGame,
		ShadowsGame,
		SkinChange,
		VideoChest,
		VideoGroupWagon,
		Lullaby,
		VideoPlayer,
		NONE
	};
	
	public enum SkinType {Universal, Classic, All};
	
	public enum SceneType {
		FeatureList,
	 	Category,
		PlayList,
		Content,
		Loader,
		EntryPoint,
		Unknown
	}
	
	/// <summary>
	/// World, Playground, SkinChange and Lullaby are FeatureList; VideoWagon and VideoChest are
	/// PlayList; every game and VideoPlayer is Content. LocalizedAudio, Content and NONE have no
	/// case and fall through to Unknown.
	/// </summary>
	public static SceneType SceneCategoryType(SceneCategory sceneCategory) {
		switch (sceneCategory) {

			case SceneCategory.EntryPoint: 
				return SceneType.EntryPoint;
			case SceneCategory.Loader: 
				return SceneType.Loader;
			case SceneCategory.World: 
			case SceneCategory.Playground: 
			case SceneCategory.SkinChange:
			case SceneCategory.Lullaby:
				return SceneType.FeatureList;
			case SceneCategory.VideoWagon: 
			case SceneCategory.VideoChest: 
				return SceneType.PlayList;
			case SceneCategory.VideoGroupWagon: 
				return SceneType.Category;
 			case SceneCategory.AnimalsGame:
			case SceneCategory.ColoringBookGame:
			case SceneCategory.ConnectDotsGame:
			case SceneCategory.LearnToDrawGame:
			case SceneCategory.MagicPianoGame:
			case SceneCategory.MemoryGame:
			case SceneCategory.PuzzlesGame:
			case SceneCategory.ShadowsGame:
				return SceneType.Content;
			case SceneCategory.VideoPlayer:
				return SceneType.Content;
		}

		return SceneType.Unknown;
	}
		
	/// <summary>
	/// Public so Unity can serialize them into the scenes list; other code reads them through the
	/// properties below.
	/// </summary>
	public string _name;	
	public SceneCategory _category;
	public SkinType _type;
	public String _bundleName;
	
	public String Name {
		get { return _name; }
	}
	
	public SceneCategory Category {
		get { return _category; }
	}
	
	public SkinType Type {
		get { return _type; }
	}
	
	public String BundleName {
		get { return _bundleName; }
	}
}
