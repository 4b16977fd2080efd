using UnityEngine;

public class CarrierPopup : MonoBehaviour {

    private Animator _animator;

    public bool IsActive { get; set; }

	// Use this for initialization
	void Start () {
        IsActive = false;
        _animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        _animator.SetBool("isActive", IsActive);
	}
}
