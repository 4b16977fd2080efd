/*
 * Awake creates three cloud objects, each placed by a CircleController at a random radius and
 * angle and given a randomly chosen sprite. The clouds stay hidden until a day callback arrives.
 * While enabled, it is registered as a day-cycle listener that shows clouds and hides stars by
 * day, and does the reverse at night.
 */
using UnityEngine;
using Syvelix.BravaVo;
using System.Collections.Generic;

public class SkyController : MonoBehaviour, IDayCycleListener
{
    /// <summary>
    /// A cloud's radius is 3.5 plus a random 0.5 to 1.1, so it falls between 4.0 and 4.6.
    /// </summary>
    private const float CloudRadius = 3.5f;
    private const int CloudAmount = 3;
    private const float CloudInitialAngle = 60;
    private const float CloudRadiusBegin = 0.5f;
    private const float CloudRadiusEnd = 1.1f;
    private const int CloudAngleOffsetBegin = -5;
    private const int CloudAngleOffsetEnd = 5;

    public Sprite Cloud01;
    public Sprite Cloud02;
    public GameObject _cloudPrefab;
    public GameObject[] _stars;
    
    private List<GameObject> _clouds = new List<GameObject>();

    private void Awake ()
    {
        InitClouds ();
    }

    private void OnEnable()
    {
        DayCycleManager.RegisterWorldTimeListener (this);
    }
    
    private void OnDisable()
    {
        DayCycleManager.UnregisterWorldTimeListener (this);
    }
    
    private void InitClouds ()
    {
        for (int i = 0; i < CloudAmount; i++) {
            float cloudRadius = Random.Range (CloudRadiusBegin, CloudRadiusEnd);
            // Both bounds are int, so the int overload runs and yields -5 to 4. Cloud i is placed
            // at that offset plus 60 * i, which spreads the three clouds near 0, 60 and 120.
            float cloudAngle = Random.Range (CloudAngleOffsetBegin, CloudAngleOffsetEnd);

            GameObject cloud = (GameObject)Instantiate (_cloudPrefab);
            cloud.transform.parent = this.transform;
            cloud.transform.localScale = Vector3.one;
            CircleController circleController = cloud.GetComponent<CircleController> ();
            circleController.Init (CloudRadius + cloudRadius, new Vector2 (0, 0), cloudAngle + (CloudInitialAngle * i), 180, true, 0);
            // Clouds stay invisible until HandleDay enables their renderers.
            cloud.transform.GetComponent<Renderer>().enabled = false;
            _clouds.Add (cloud);
            ConfigureCloudRendering (cloud);
        }
    }

    public void HandleNight ()
    {
        UpdateCloudState (true);
        UpdateStarsState (true);
    }

    public void HandleDay ()
    {
        UpdateCloudState (false);
        UpdateStarsState (false);
    }

    private void UpdateCloudState (bool isNight)
    {
        foreach (GameObject cloud in _clouds) {
            if (isNight) {
                cloud.transform.GetComponent<Renderer>().enabled = false;
            } else {
                cloud.transform.GetComponent<Renderer>().enabled = true;
            }
        }
    }

    private void UpdateStarsState (bool isNight)
    {
        foreach (GameObject star in _stars) {
            if (isNight) {
                star.transform.GetComponent<Renderer>().enabled = true;
            } else {
                star.transform.GetComponent<Renderer>().enabled = false;
            }
        }
    }

    private void ConfigureCloudRendering (GameObject cloud)
    {
        cloud.transform.parent = transform;
        // Sets local z to 500 under the sky transform and keeps the circle-placed x and y.
        cloud.transform.localPosition = new Vector3 (cloud.transform.localPosition.x, cloud.transform.localPosition.y, 500);
        SpriteRenderer renderer = cloud.GetComponent<SpriteRenderer> ();
        // Range(0, 100) yields 0 to 99, so Cloud01 is chosen for 71 to 99 (about 29 in 100) and
        // Cloud02 otherwise.
        int random = UnityEngine.Random.Range (0, 100);
        if (random > 70) {
            renderer.sprite = Cloud01;
        } else {
            renderer.sprite = Cloud02;
        }
    }
}
