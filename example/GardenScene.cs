/*
 * Builds a repeatable scene on the engine stub and reads it back for the host and the tests. The
 * constructor resets engine state and seeds Random. It then makes a top-down camera with its
 * controller and three fade graphics, a sand-ring template and three element templates kept out of
 * the scene, three gardens that all point at those templates, and a slot. The first garden is
 * selfConnected and is the camera's start target. Frames runs engine frames and counts them in
 * frame, while Elements, Rings and Pixel query the live objects and Show joins them into the text
 * report.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's scene, built in code: a camera looking straight down, three gardens in a row with
/// their prefabs, and a slot beside them.
/// </summary>
public class GardenScene
{
    public CameraController cam;
    public PlanetoidController[] gardens = new PlanetoidController[3];
    public SlotSelect slot;
    public int frame = 0;

    public GardenScene()
    {
        // Clear empties the static object list, the destroyed list and all input, so it has to run
        // before anything is built here, because each GameObject joins Engine.objects as it is
        // constructed.
        Engine.Clear();
        Random.InitState(1);

        GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(-2, 10, -1);
        // This quarter turn about x points the camera's +z view axis down -y, so screen x follows
        // world x and screen y follows world z. Before any frame, the first garden at (1, 0, 1)
        // shows at pixel (700, 500), 10 units ahead.
        camera.transform.rotation = Quaternion.FromToRotation(new Vector3(0, 0, 1), new Vector3(0, -1, 0));
        camera.AddComponent<Camera>();
        cam = camera.AddComponent<CameraController>();
        cam.titleText = camera.AddComponent<Graphic>();
        cam.mouseHoverGraphic = camera.AddComponent<Graphic>();
        cam.mouseScrollGraphic = camera.AddComponent<Graphic>();

        GameObject trail = new GameObject("Sand ring");
        trail.AddComponent<SandTrail>();
        trail.AddComponent<TrailRenderer>();
        // Leave takes the ring out of Engine.objects, so it never gets Start or Update and Rings
        // never counts it; it only serves as the template that each garden's trailPrefab points
        // at.
        Engine.Leave(trail);
        Transform tree = Element("Tree"), pond = Element("Pond"), lantern = Element("Lantern");

        for (int i = 0; i < gardens.Length; i++)
        {
            GameObject garden = new GameObject("Garden " + (i + 1)) { tag = "Planetoid" };
            // The gardens sit at x = 1, 2.5 and 4, which is 1.5 units apart, all at z = 1.
            garden.transform.position = new Vector3(1 + 1.5f * i, 0, 1);
            garden.AddComponent<SphereCollider>().radius = 1;
            gardens[i] = garden.AddComponent<PlanetoidController>();
            gardens[i].treePrefab = tree;
            gardens[i].pondPrefab = pond;
            gardens[i].lanternPrefab = lantern;
            gardens[i].trailPrefab = trail.transform;
        }
        gardens[0].selfConnected = true;
        cam.startTarget = gardens[0].transform;

        GameObject slot = new GameObject("Slot");
        slot.transform.position = new Vector3(1, 0, -1);
        slot.AddComponent<SphereCollider>();
        this.slot = slot.AddComponent<SlotSelect>();
    }

    // A prefab of a garden element with a blank clean and decayed model.
    static Transform Element(string name)
    {
        GameObject element = new GameObject(name);
        element.AddComponent<SphereCollider>().radius = 0.15f;
        PlanetoidComponent component = element.AddComponent<PlanetoidComponent>();
        component.cleanModel = new GameObject("Clean");
        component.decayedModel = new GameObject("Decayed");
        component.cleanModel.transform.SetParent(element.transform);
        // Parenting the two models under the element lets Leave drop them along with the prefab
        // and lets the stub's Instantiate copy them with each element.
        component.decayedModel.transform.SetParent(element.transform);
        Engine.Leave(element);
        return element.transform;
    }

    public void Frames(int count)
    {
        // frame grows once for each frame actually run, so a quit asked during a frame ends the
        // loop right after that frame: Frames(5) with a quit in the first frame adds 1.
        for (int i = 0; i < count && !Application.quitAsked; i++, frame++)
            Engine.Frame();
    }

    /// <summary>
    /// Only objects still in Engine.objects count, so the element templates never appear; results
    /// come in scene order, which the tests index by position.
    /// </summary>
    public IEnumerable<PlanetoidComponent> Elements(PlanetoidController garden) =>
        Engine.objects.Select(o => o.GetComponent<PlanetoidComponent>()).Where(c => c != null && c.transform.parent == garden.transform);

    // The sand rings around a garden that are still in the scene, fading ones too.
    public int Rings(PlanetoidController garden) =>
        Engine.objects.Select(o => o.GetComponent<SandTrail>()).Count(t => t != null && t.centre.Equals(garden.transform.position));

    public string Pixel(Transform transform)
    {
        Vector3 pixel = Camera.main.WorldToScreenPoint(transform.position);
        return $"pixel {pixel.x:F0} {pixel.y:F0}";
    }

    public string Show()
    {
        var screen = new System.Text.StringBuilder($"frame {frame}, camera at {cam.transform.position}\n");
        foreach (PlanetoidController garden in gardens)
        {
            screen.Append($"{garden.gameObject.name} at {garden.transform.position}: {(garden.IsConnected() ? "connected" : "unconnected")}, hop {garden.GetConnectNumber()}, ");
            screen.Append($"spread {garden.spread:F2}, {Rings(garden)} sand rings{(cam.AmITarget(garden.transform) ? ", targeted" : "")}\n");
            foreach (PlanetoidComponent element in Elements(garden))
                screen.Append($"  {element.gameObject.name}: {Pixel(element.transform)}, {(element.cleanModel.activeSelf ? "clean" : "decayed")}\n");
        }
        screen.Append($"Slot: {Pixel(slot.transform)}\n");
        string[] names = { "title", "hover hint", "scroll hint" };
        Graphic[] graphics = { cam.titleText, cam.mouseHoverGraphic, cam.mouseScrollGraphic };
        for (int i = 0; i < graphics.Length; i++)
            screen.Append($"{names[i]}: fades to {graphics[i].fadeAlpha} over {graphics[i].fadeDuration} s\n");
        return screen.ToString();
    }
}
