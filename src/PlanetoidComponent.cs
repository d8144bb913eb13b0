using UnityEngine;

public class PlanetoidComponent : HoverTrigger
{
    /// <summary>
    /// The clean state lasts this many frames after tending.
    /// </summary>
    public int maxHealth = 3600;

    public GameObject cleanModel;
    public GameObject decayedModel;

    private bool maintained = false;

    private int health = 0;

    private CameraController cam;

    // Use this for initialization
    void Start()
    {
        cam = Camera.main.gameObject.GetComponent<CameraController>();

        cleanModel.SetActive(false);
        decayedModel.SetActive(true);
    }

    public override void Update()
    {
        base.Update();

        if (health > 0)
        {
            // Counts down one per frame; at zero the element decays back to its unmaintained look.
            health--;

            if (health <= 0)
            {
                maintained = false;

                cleanModel.SetActive(false);
                decayedModel.SetActive(true);
            }
        }
    }

    // Connect a component to parent planetoid
    public void ConnectToPlanetoid(PlanetoidController planet)
    {
        transform.SetParent(planet.gameObject.transform);

        //Register this with parent planetoid
        planet.AddComponent(this);

        //Immediately snap to surface and orient accordingly
        SnapToPlanetoid(planet);

        OrientOnPlanetoid();
    }

    // Set directly on surface
    public void SnapToPlanetoid(PlanetoidController planet)
    {
        Vector3 offset = transform.position - planet.gameObject.transform.position;

        // Places the element 0.5 units from the garden centre along its current direction.
        transform.position = planet.gameObject.transform.position + offset.normalized * 0.5f;
    }

    // Set rotation to facing out of planet centre
    public void OrientOnPlanetoid()
    {
        // Turns the element's up axis to point away from the parent's centre. It needs the parent
        // set first.
        transform.rotation = Quaternion.FromToRotation(transform.up, transform.position - transform.parent.transform.position);
    }

    // Return maintained
    public bool IsMaintained()
    {
        return maintained;
    }

    // Overide of HoverTrigger
    public override void TriggerHover()
    {
        //Since this is a component we need to check that it can be edited
        //Hovering is only allowed by the parent planetoid
        if (cam.AmITarget(transform.parent.transform))
        {
            //And is contained in the parent
            PlanetoidController parent = gameObject.GetComponentInParent<PlanetoidController>();

            //Check in parent that it is rakeable
            if (parent.IsRakeable())
                Hover();
        }
    }

    // Overide of HoverTrigger
    public override void OnHover()
    {
        // Rechecked because the camera target can change during the hover delay.
        if (cam.AmITarget(transform.parent.transform))
        {
            //And is contained by the parent
            PlanetoidController parent = gameObject.GetComponentInParent<PlanetoidController>();

            //Check in parent that it is rakeable
            if (parent.IsRakeable())
                Maintain();
        }
    }

    // Decide what to do when hovering over this
    public void Maintain()
    {
        // Refills health, restarting the full decay countdown.
        maintained = true;
        health = maxHealth;

        cleanModel.SetActive(true);
        decayedModel.SetActive(false);
    }
}
