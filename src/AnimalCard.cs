/*
 * Holds one animal's list of audio, image and name-key entries and cycles through them with a
 * wrapping index. A click hands the card to whatever handler was assigned to ShowRealCard.
 */
using System;
using UnityEngine;

public class AnimalCard : MonoBehaviour {
    [Serializable]
    public struct AnimalAssets {
        public string audioName;
        public string imageName;
        public string nameKey;
    }
    
    public string _animalName;
    public AnimalAssets[] _assetList;

    private int _currentIdx;

    public Action<AnimalCard> ShowRealCard;

    public string AnimalName {
        get {
            return _animalName;
        }
    }

    public AnimalAssets[] AssetList {
        get {
            return _assetList;
        }
    }

    public int CurrentIdx {
        get {
            return _currentIdx;
        }
    }

    void Awake() {
        _currentIdx = 0;
    }

    private void OnClick() {
        ShowRealCard(this);
    }

    public AnimalAssets GetAnimalAssets() {
        return _assetList[_currentIdx];
    }

    public void IncrementCurrentIdx() {
        // Wraps to 0 after the last entry, so with three entries the index runs 0, 1, 2, 0.
        _currentIdx = (_currentIdx + 1) % _assetList.Length;
    }
}
