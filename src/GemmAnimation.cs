/*
 * Spins the object about its up axis at 200 degrees per second.
 */
using UnityEngine;

public class GemmAnimation : MonoBehaviour {

	void Update ()
    {
        this.transform.Rotate(Vector3.up, 200 * Time.deltaTime);
	
	}
}
