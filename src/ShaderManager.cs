/*
 * Feeds every shader a global _WrappedTime that persists across scene loads and wraps into the
 * 0–10 second range.
 */
using UnityEngine;

public class ShaderManager : MonoBehaviour
{
    private float _time;

    public void Awake()
    {
        DontDestroyOnLoad(this);
    }
    
    void Update()
    {
        _time += Time.deltaTime;

        if (_time > 10)
        {
            _time -= 10;
        }

        Shader.SetGlobalFloat("_WrappedTime", _time);
    }
}
