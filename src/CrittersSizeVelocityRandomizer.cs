/*
 * Gives a critter a new random size and speed each time its CircleController completes a lap.
 */
using UnityEngine;

public class CrittersSizeVelocityRandomizer : MonoBehaviour 
{
    private CircleController _circleController;
    private float _originalScale;
    private float _originalSpeed;
    public float _persentageOfChange = 0.5f;

	void Start () 
    {
        _circleController = GetComponent<CircleController>();
        _circleController.LapCompleted += RandomizeValues;
        _originalScale = transform.localScale.x;
        _originalSpeed = _circleController.RegularSpeed;
	}

    public void RandomizeValues()
    {
        // With the default 0.5 the factor lies between 0.5 and 1.5. The scale is reset to the
        // original x value first, so factors never compound.
        float changeAmount = Random.Range(-_persentageOfChange, _persentageOfChange) + 1.0f;
        _circleController.RegularSpeed = _originalSpeed * changeAmount;

        transform.localScale = new Vector3(_originalScale, _originalScale, _originalScale);
        transform.localScale *= changeAmount; 
    }
}
