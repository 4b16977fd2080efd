/*
 * One pooled effect: Play picks a random sound, moves and activates the object and starts the
 * system. Update deactivates the system's object once it is no longer alive.
 */
using UnityEngine;

public class SimpleParticle : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particleSystem;
    [SerializeField]
    private string[] _sounds;

    private void Update()
    {
        if (!_particleSystem.IsAlive())
        {
            _particleSystem.gameObject.SetActive(false);
        }
    }

    public void Play(Vector3 position)
    {
        AudioManager.Instance.Play(GetRandomSound(), false);
        gameObject.transform.position = position;
        gameObject.SetActive(true);
        _particleSystem.Play();
    }

    private string GetRandomSound()
    {
        // Needs at least one sound entry.
        return _sounds[UnityEngine.Random.Range(0, _sounds.Length)];
    }
}
