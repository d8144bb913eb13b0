/*
 * Moves its object around a circle of the given radius about centre so an attached TrailRenderer
 * draws a ring; after Remove, it shrinks the trail width and destroys the object.
 */
using UnityEngine;

public class SandTrail : MonoBehaviour {

    // The trail's centre
    public Vector3 centre;

    public float radius = 2.1f;

    private float arc = 0.0f;
    private float speed = 3.0f;

    private float startWidth = 0;
    private float fade = 1.0f;
    private bool fading = false;

    void Update()
    {
        if (arc < 360)
        {
            // At 3 degrees per frame the ring closes after 120 frames.
            arc += speed;

            //Avoid overrun
            if (arc > 360)
                arc = 360;

            transform.position = new Vector3(centre.x + radius * Mathf.Sin(Mathf.Deg2Rad * arc), centre.y, centre.z + radius * Mathf.Cos(Mathf.Deg2Rad * arc));
        }

        //Fade out and destroy to clean
        if (fading)
        {
            // Width falls by a tenth of its starting value each frame, so destruction comes after
            // about ten frames.
            fade -= 0.1f;

            if(fade > 0.0f)
                GetComponent<TrailRenderer>().widthMultiplier = startWidth * fade;
            else
                Object.Destroy(this.gameObject);
        }
    }

    // Set to fade out
    public void Remove()
    {
        startWidth = GetComponent<TrailRenderer>().widthMultiplier;

        fading = true;
    }

}
