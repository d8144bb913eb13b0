using UnityEngine;

/// <summary>
/// A garden counts as connected when it lies within reach of another connected garden.
/// connectNumber is the hop count back to a self-connected one.
/// </summary>
public class ClickToTarget : HoverTrigger {

    // Should be set for trunk of planetoid
    public bool selfConnected = false;

    protected bool connected = false;
    // How many jumps from self to get to connected, 1 if selfConnected
    protected int connectNumber = 0;
	
	// Handle hover trigger
    public override void OnHover()
    {
        CameraController cam = Camera.main.gameObject.GetComponent<CameraController>();

        if(!cam.AmITarget(transform))
            cam.ReTarget(transform);
    }

    /// <summary>
    /// A self-connected garden is always connected, with hop count 1.
    /// </summary>
    public override void Update()
    {
        base.Update();

        //Connect via path to self
        if (selfConnected == false)
        {
            TestConnected();
        }
        else
        {
            connected = true;
            connectNumber = 1;
        }
    }

    /// <summary>
    /// Takes the first connected neighbour whose hop count is lower than this one's, or any if this
    /// one is unconnected, and within reach. If none is found, the garden drops to unconnected for
    /// this frame.
    /// </summary>
    public void TestConnected()
    {
        //This may be asking too much for too little reason
        GameObject[] planetoids = GameObject.FindGameObjectsWithTag("Planetoid");
        
        //Check if spherical intersection for path
        foreach (GameObject planetoid in planetoids)
        {
            ClickToTarget clickTarget = planetoid.GetComponent<ClickToTarget>();

            if (clickTarget.IsConnected() && clickTarget.GetConnectNumber() > 0)
            {
                // Links only through a neighbour with a lower hop count, so two gardens cannot
                // keep each other connected.
                if (connectNumber == 0 || connectNumber > clickTarget.GetConnectNumber())
                {
                    PlanetoidController planet = planetoid.GetComponent<PlanetoidController>();

                    // The neighbour's reach is half its size plus a tenth of its spread, e.g. size
                    // 1 and spread 5 give 1.0.
                    if ((transform.position - planetoid.transform.position).magnitude <= (planet.size / 2) + (planet.spread / 10))
                    {
                        connected = true;
                        connectNumber = clickTarget.GetConnectNumber() + 1;

                        return;
                    }
                }
            }
        }

        connected = false;
        connectNumber = 0;
    }

    // Return connected
    public bool IsConnected()
    {
        return selfConnected || connected;
    }

    // Return connectNumber
    public int GetConnectNumber()
    {
        return connectNumber;
    }
}
