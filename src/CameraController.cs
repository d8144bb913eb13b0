using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pans, zooms and glides the camera toward a chosen garden, and each frame passes pointer hits on
/// to any HoverTrigger under the pointer.
/// </summary>
public class CameraController : MonoBehaviour {

    // The starting target
    public Transform startTarget;
    // Max and min zoom out
    public int minZoom = 2, maxZoom = 35;

    public Graphic titleText;
    public Graphic mouseHoverGraphic;
    public Graphic mouseScrollGraphic;

    // When targeting, the position being moved to
    private Vector3 target;
    // Whether or not we are targetting
    private bool toTarget = true;
    // And the lerping time since being set
    private float targetTime = 0;

    private float targetSpeed = 0.01f;

    // Use this for initialization
    void Start () {
        ReTarget(startTarget);

        mouseHoverGraphic.CrossFadeAlpha(0, 30.0f, false);
        mouseScrollGraphic.CrossFadeAlpha(0, 30.0f, false);
        titleText.CrossFadeAlpha(0, 30.0f, false);
	}

    void LateUpdate()
    {
        //Press Esc to exit the game
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // Every collider under the pointer counts, not just the nearest, so a garden and its
        // elements can be hovered in the same frame.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] hits;

        // Raycast
        hits = Physics.RaycastAll(ray);

        if (hits.Length > 0)
        {
            foreach (RaycastHit hit in hits)
            {
                // Each hit collider is expected to carry a HoverTrigger.
                HoverTrigger currentlyHovering = hit.collider.gameObject.GetComponent<HoverTrigger>();

                currentlyHovering.TriggerHover();
            }
        }

        //Get camera input
        float movex = Input.GetAxis("Horizontal") * (transform.position.y/10);
        float movey = Input.GetAxis("Vertical") * (transform.position.y/10);
        float zoom = Input.GetAxis("Mouse ScrollWheel") * (transform.position.y / 5);

        // Manual panning cancels any centring in progress.
        if(movex != 0 || movey != 0)
            ClearTarget();

        //Move accordingly
        transform.Translate(movex, movey, zoom);

        //Clamp zoom level
        Vector3 currentPos = transform.position;

        // Height is the zoom level and stays between minZoom and maxZoom.
        currentPos.y = Mathf.Clamp(currentPos.y, minZoom, maxZoom);

        transform.position = currentPos;

        //Do centering
        if (toTarget)
        {
            // Adds 0.01 per frame, so the glide reaches its end after about 100 frames.
            if (targetTime < 1.0f)
                targetTime += targetSpeed;

            // Follows the current height so centring never undoes zooming.
            target.y = transform.position.y;
            transform.position = Vector3.Slerp(transform.position, target, targetTime);
        }
    }

    // To be called externally
    public void ReTarget(Transform target)
    {
        // Only x and z come from the target; the camera height is kept.
        this.target = new Vector3(target.position.x, transform.position.y, target.position.z);
        toTarget = true;
        targetTime = 0;
    }

    // To be called externally
    public bool AmITarget(Transform test)
    {
        // Exact float match; this works because ReTarget copies the target's x and z as they are.
        return (target.x == test.position.x && target.z == test.position.z);
    }

    // To be called externally
    public void ClearTarget()
    {
        toTarget = false;
        // Parks the target far off, so AmITarget fails unless a tested transform sits at x and z
        // of 1000.
        target = new Vector3(1000, 1000, 1000);
    }
}
