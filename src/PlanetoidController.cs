using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A garden that grows or shrinks its spread by how many elements are tended, and lays one sand
/// ring per whole unit of spread.
/// </summary>
public class PlanetoidController : ClickToTarget
{

    // Whether or not to generate a starting model
    public bool startPlanet = false;

    public Transform treePrefab;
    public Transform pondPrefab;
    public Transform lanternPrefab;

    public Transform trailPrefab;

    // The size of the planet
    public float size = 1;

    // The increase in world size as the planet gets maintained
    public float spread = 0;

    // Max rakes untill it is the maximum size
    public int maxRakes = 40;

    // The last added rake
    private int lastRake = 0;

    // spread increase speed
    public float spreadSpeed = 0.007f;

    // The paths that make up the planet
    private List<Transform> sandLines;

    // The constituent bits
    private List<PlanetoidComponent> components;

    // Use this for initialization
    void Start()
    {
        components = new List<PlanetoidComponent>();

        sandLines = new List<Transform>();

        // The three elements start up to 1.5 units off centre. Snapping pulls them onto the
        // surface.
        Transform tree = Object.Instantiate(treePrefab, new Vector3(transform.position.x + Random.Range(-1.5f, 1.5f), transform.position.y + Random.Range(0.5f, 3), transform.position.z + Random.Range(-1.5f, 1.5f)), Quaternion.identity);
        Transform pond = Object.Instantiate(pondPrefab, new Vector3(transform.position.x + Random.Range(-1.5f, 1.5f), transform.position.y + Random.Range(0.5f, 3), transform.position.z + Random.Range(-1.5f, 1.5f)), Quaternion.identity);
        Transform lantern = Object.Instantiate(lanternPrefab, new Vector3(transform.position.x + Random.Range(-1.5f, 1.5f), transform.position.y + Random.Range(0.5f, 3), transform.position.z + Random.Range(-1.5f, 1.5f)), Quaternion.identity);

        //Setup components
        tree.gameObject.GetComponent<PlanetoidComponent>().ConnectToPlanetoid(this);
        pond.gameObject.GetComponent<PlanetoidComponent>().ConnectToPlanetoid(this);
        lantern.gameObject.GetComponent<PlanetoidComponent>().ConnectToPlanetoid(this);

        // Half scale matches the size/2 radius used for reach and for the rings.
        transform.localScale = new Vector3(size/2, size/2, size/2);

        transform.RotateAround(transform.position, transform.up, Random.Range(0.0f, 360.0f));
    }

    // Decides if it is rakeable and calls changes accordingly
    public override void Update()
    {
        //Activate/connect
        base.Update();

        //Size the planetoid up by checking components
        int unmaintained = UnmaintainedComponents();

        //Grow if maintained
        if (unmaintained == 0)
        {
            // Grows only when every element is tended. With exactly one untended element, spread
            // holds steady.
            IncreaseSpread();
        }
        //If very few maintained shrink
        else if (unmaintained >= 2)
        {
            DecreaseSpread();
        }

        if (IsRakeable())
        {
            // A ring is added once spread passes lastRake+1 and removed once spread falls below
            // lastRake, leaving a one-unit band with no flicker. Ring n sits at size/2 + n/10,
            // e.g. 0.8 for the third ring of size 1.
            while (spread > lastRake+1 && lastRake < maxRakes)
                AddRake((float)(lastRake+1) / 10);

            while (lastRake >= 1 && spread < lastRake)
                RemoveRake();
        }
        else
        {
            // A disconnected garden loses all its rings, though it keeps its spread.
            while (lastRake >= 1)
                RemoveRake();
        }
    }

    // Add a component to be controlled (state checked on update)
    public void AddComponent(PlanetoidComponent comp)
    {
        components.Add(comp);
    }

    // Count the components that are unmaintained
    public int UnmaintainedComponents()
    {
        int total = 0;

        foreach (PlanetoidComponent comp in components)
        {
            if (!comp.IsMaintained())
                total++;
        }

        return total;
    }

    // Checks how maintained the planetoid is and grows it gradually
    
    private void IncreaseSpread()
    {
        // Spread can end at most one spreadSpeed step past maxRakes.
        if (spread <= maxRakes)
            spread += spreadSpeed;
    }

    // Shrinks the planetoid (to the point the spread current rake is the min)
    private void DecreaseSpread()
    {
        if (spread > 0)
            spread -= spreadSpeed;
        else
            spread = 0;
    }
    
    // Adds a rake out of the centre
    public void AddRake(float notch)
    {
        // sandLines.Count and lastRake move together, so this caps the ring count at maxRakes.
        if (sandLines.Count >= maxRakes)
        {
            //Max rakes reached
            Debug.Log("Adding rake beyond max rakes.");

            return;
        }

        float initialRadius = size/2 + notch;

        // The trail starts on the +z side of the ring, matching arc 0 in SandTrail.
        Transform sandTrail = Object.Instantiate(trailPrefab, new Vector3(transform.position.x, transform.position.y, transform.position.z + initialRadius), Quaternion.identity);

        SandTrail trailing = sandTrail.gameObject.GetComponent<SandTrail>();

        trailing.centre = transform.position;
        trailing.radius = initialRadius;

        sandLines.Add(sandTrail);

        lastRake++;
    }

    // Removes sand from outer until completely reset
    public void RemoveRake()
    {
        //Remove the outer path
        Transform outer = sandLines.Last();

        SandTrail trailing = outer.gameObject.GetComponent<SandTrail>();

        trailing.Remove();

        sandLines.Remove(outer);

        lastRake--;
    }

    // Returns if this can be raked
    public bool IsRakeable()
    {
        return IsConnected();
    }
}
