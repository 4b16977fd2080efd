/*
 * Spawns pooled particle effects where the user clicks on the box collider, and at random spawn
 * points from a repeating coroutine. Start builds a pool of inactive SimpleParticle copies and an
 * index array over the spawn points. GetParticle hands out a random inactive copy, or null when
 * all are busy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleParticleController : InteractableItem
{
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private GameObject[] _particlePrefabs;
    [SerializeField]
    private int _poolSizePerParticle;
    [SerializeField]
    private float _particleDepth;

    [SerializeField]
    private Transform[] _spawnPoints;
    [SerializeField]
    private BoxCollider _boxCollider;

    private SimpleParticle[] _particlePool;
    private int[] _randomIndices;

    [SerializeField]
	private int _minRandomEmitTime = 5;

    [SerializeField]
	private int _maxRandomEmitTime = 10;

    private void Awake()
    {
        // Moves this object 20 units further along local z before Start builds the pool.
        Vector3 pos = gameObject.transform.localPosition;
        pos.z += 20;
        gameObject.transform.localPosition = pos;
    }

    private void Start()
    {
        List<SimpleParticle> pool = new List<SimpleParticle>();
        // Pool size is prefabs × _poolSizePerParticle, for example 3 prefabs × 4 copies = 12
        // entries, each parented here and left inactive.
        for (int p = 0; p < _particlePrefabs.Length; p++)
        {
            for (int i = 0; i < _poolSizePerParticle; i++)
            {
                GameObject go = Instantiate(_particlePrefabs[p]);
                go.transform.parent = gameObject.transform;
                go.SetActive(false);
                pool.Add(go.GetComponent<SimpleParticle>());
            }
        }
        _particlePool = pool.ToArray();

        _randomIndices = new int[_spawnPoints.Length];
        for (int i = 0; i < _randomIndices.Length; i++)
        {
            _randomIndices[i] = i;
        }

        StartCoroutine(RandomEmits());
    }

    private SimpleParticle GetParticle()
    {
        List<int> availableIndices = new List<int>();
        for (int i = 0; i < _particlePool.Length; i++)
        {
            // A particle counts as free when its object is inactive in the hierarchy.
            if(_particlePool[i].gameObject.activeInHierarchy == false)
            {
                availableIndices.Add(i);
            }
        }
        if(availableIndices.Count >= 1)
        {
            int availableIndex = availableIndices[Random.Range(0, availableIndices.Count)];
            return _particlePool[availableIndex];
        }
        else
        {
            Debug.Log("Sorry, there is no available particle  in the pool at this moment.");
            return null;
        }
    }

    void Update()
    {
        if(_boxCollider != null && Input.GetMouseButtonDown(0))
        {
            // The hit test uses Camera.main, while the click point below comes from _camera.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider == _boxCollider)
                {
                    LogInteraction();

                    Vector3 point = _camera.ScreenToWorldPoint(Input.mousePosition);
                    point.z = _boxCollider.transform.position.z;
                    PlayParticle(point);
                    
                }
            }
        }
    }

    private void PlayParticle(Vector3 position)
    {
        // The depth passed in is replaced by _particleDepth before playing.
        position.z = _particleDepth;
        SimpleParticle particle = GetParticle();

        if (particle != null)
        {
            particle.Play(position);
        }
    }
    
    private IEnumerator RandomEmits()
    {
        if(_spawnPoints.Length >= 1)
        {
            // Integer Random.Range excludes the maximum, so with 5 and 10 the wait is a whole
            // number from 5 to 9 seconds.
            float randomTime = Random.Range(_minRandomEmitTime, _maxRandomEmitTime);

            yield return new WaitForSeconds(randomTime);

            // With 4 spawn points, minEmits is 1 and emitCount falls in 1 to 3. The inclusive loop
            // below then emits 2 to 4 particles, at the first emitCount + 1 indices after Shuffle.
            int minEmits = Mathf.Min(_spawnPoints.Length / 2, 1);
            int emitCount = Random.Range(minEmits, _spawnPoints.Length);
            _randomIndices.Shuffle();

            for (int i = 0; i <= emitCount; i++)
            {
                PlayParticle(_spawnPoints[_randomIndices[i]].position);
                float emitDelay = Random.Range(0.05f, 0.5f);
                yield return new WaitForSeconds(emitDelay);
            }

            // Restarts itself as a new coroutine for the next round; with no spawn points it ends
            // at once and never emits.
            StartCoroutine(RandomEmits());
        }
    }
}
