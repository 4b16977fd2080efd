/*
 * Pools a fixed set of ants and spawns them at random intervals. Init computes eight spawn points
 * from the first ant's size and the camera box, wires each ant's OnEscape to Escaped and
 * deactivates the ants. StartSpawning fills the available list and starts the Spawn loop, which
 * moves one ant at a time from available to active. An escaped ant returns to the available list,
 * while FadeOutAllAnts ends the loop and empties both lists.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

public class AntPoolController : MonoBehaviour 
{

    public AntController[] _ants;
    
    public float _spawnTimeFrom = 3;
    public float _spawnTimeTo = 7;

    private List<AntController> _availableAnts = new List<AntController>();
    private List<AntController> _activeAnts = new List<AntController>();
    private Vector2[] _spawnPoints = new Vector2[8];

    public void Init()
    {
        var width = _ants[0].Width;
        var height = _ants[0].Height;

        var cameraLimitTop = Camera.main.transform.position.y + 1;
        var cameraLimitBottom = Camera.main.transform.position.y - 1;
        var cameraLimitRight = Camera.main.transform.position.x + Camera.main.aspect;
        var cameraLimitLeft = Camera.main.transform.position.x - Camera.main.aspect;

        // Points 0 to 3 sit 1.5 half-heights inside the top or bottom edge, at a quarter of the
        // right or left limit; points 4 to 7 sit 1.5 half-widths inside the right or left edge, at
        // a quarter of the top or bottom limit.
        _spawnPoints[0].y = cameraLimitTop - 1.5f * (height / 2);
        _spawnPoints[0].x = cameraLimitRight / 4;

        _spawnPoints[1].y = cameraLimitTop - 1.5f * (height / 2);
        _spawnPoints[1].x = cameraLimitLeft / 4;

        _spawnPoints[2].y = cameraLimitBottom + 1.5f * (height / 2);
        _spawnPoints[2].x = cameraLimitRight / 4;

        _spawnPoints[3].y = cameraLimitBottom + 1.5f * (height / 2);
        _spawnPoints[3].x = cameraLimitLeft / 4;
        
        _spawnPoints[4].y = cameraLimitTop / 4f;
        _spawnPoints[4].x = cameraLimitRight - 1.5f * (width / 2);
        
        _spawnPoints[5].y = cameraLimitBottom / 4f;
        _spawnPoints[5].x = cameraLimitRight - 1.5f * (width / 2);
        
        _spawnPoints[6].y = cameraLimitTop / 4f;
        _spawnPoints[6].x = cameraLimitLeft + 1.5f * (width / 2);
        
        _spawnPoints[7].y = cameraLimitBottom / 4f;
        _spawnPoints[7].x = cameraLimitLeft + 1.5f * (width / 2);
        
        foreach (var ant in _ants)
        {
            ant.OnEscape = Escaped;
            ant.gameObject.SetActive(false);
        }
    }

    private IEnumerator Spawn()
    {
        while (true)
        {
            // A fresh delay between _spawnTimeFrom and _spawnTimeTo is drawn before each attempt;
            // with no ant available, the loop simply waits again.
            var randTime = Random.Range(_spawnTimeFrom, _spawnTimeTo);
            yield return new WaitForSeconds(randTime);

            if (_availableAnts.Count > 0)
            {
                var ant = _availableAnts[0];
                _availableAnts.Remove(ant);
                _activeAnts.Add(ant);

                var index = Random.Range(0, _spawnPoints.Length);
                ant.gameObject.SetActive(true);
                StartCoroutine(ant.Spawn(_spawnPoints[index]));
            }
        }
    }

    private void Escaped(AntController ant)
    {
        _activeAnts.Remove(ant);
        _availableAnts.Add(ant);
        ant.gameObject.SetActive(false);
    }

    public void FadeOutAllAnts()
    {
        StopAllCoroutines();
        // Ants faded here are never passed to Escaped, so they stay active objects but leave both
        // lists.
        foreach(AntController ant in _activeAnts)
        {
            ant.Stop();
            StartCoroutine(ant.FadeOut());
        }

        _availableAnts.Clear();
        _activeAnts.Clear();
    }

    public void StartSpawning(int numberOfAnts)
    {
        StopAllCoroutines();
        _availableAnts.Clear();
        _activeAnts.Clear();

        // Takes the first numberOfAnts entries of _ants, so the count must not exceed its length.
        for (var i = 0; i < numberOfAnts; i++)
        {
            _availableAnts.Add(_ants[i]);
        }

        StartCoroutine(Spawn());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
