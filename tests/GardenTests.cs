/*
 * Checks the game's scripts through GardenScene and the engine stub. Each test sets Input and
 * public fields such as maxHealth, spread or spreadSpeed between runs of Frames, then asserts on
 * camera position, fades, model switches, spread, hop numbers and ring counts. Input set in a test
 * persists through later frames until the test changes it, except keys, which last one frame. Many
 * tests first run 110 frames, the span the first test shows is enough for the opening glide to
 * settle over the first garden.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Each test builds the scene afresh, as the host does, and drives it frame by frame.
public class GardenTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test builds its own scene, and that build
    /// clears the static engine and input state.
    /// </summary>
    readonly GardenScene scene = new GardenScene();

    PlanetoidController Garden(int i) => scene.gardens[i];
    PlanetoidComponent Element(int garden, int i) => scene.Elements(Garden(garden)).ElementAt(i);
    Vector3 CameraAt => scene.cam.transform.position;
    bool Targeted(int garden) => scene.cam.AmITarget(Garden(garden).transform);

    /// <summary>
    /// The pixel is fixed at the moment of the call, so if the camera moves afterwards the pointer
    /// stays on that pixel rather than following the object.
    /// </summary>
    void PointAt(Component c) => Input.mousePosition = Camera.main.WorldToScreenPoint(c.transform.position);
    /// <summary>
    /// Pixel (0, 0) is 4 units left of and 3 units below the view centre; with the camera over the
    /// first garden its ray comes down at (-3, -2), clear of every collider.
    /// </summary>
    void PointAway() => Input.mousePosition = new Vector3(0, 0, 0);

    [Fact]
    public void StartGlidesToTheFirstGardenAndFadesTheHints()
    {
        scene.Frames(110);
        Assert.Equal(Garden(0).transform.position.x, CameraAt.x, 4);
        Assert.Equal(Garden(0).transform.position.z, CameraAt.z, 4);
        foreach (var graphic in new[] { scene.cam.titleText, scene.cam.mouseHoverGraphic, scene.cam.mouseScrollGraphic })
            Assert.Equal((0, 30), (graphic.fadeAlpha, graphic.fadeDuration));
    }

    [Fact]
    public void EscapeAsksToQuit()
    {
        Input.keysDown.Add(KeyCode.Escape);
        scene.Frames(1);
        Assert.True(Application.quitAsked);
    }

    [Fact]
    public void PanningMovesByHeightAndCancelsTheGlide()
    {
        scene.Frames(1);
        Vector3 before = CameraAt;
        Input.axes["Horizontal"] = 0.5f;
        Input.axes["Vertical"] = -0.2f;
        scene.Frames(1);
        // The test expects panning to scale with height: at a height of 10, axes of 0.5 and -0.2
        // move the camera 0.5 and -0.2 units.
        Assert.Equal(before.x + 0.5f * before.y / 10, CameraAt.x, 4);
        Assert.Equal(before.z - 0.2f * before.y / 10, CameraAt.z, 4);
        Input.axes.Clear();
        Vector3 panned = CameraAt;
        scene.Frames(50);
        Assert.Equal(panned, CameraAt);
        Assert.False(Targeted(0));
    }

    [Fact]
    public void ZoomingMovesTheHeightWithinItsBounds()
    {
        scene.Frames(110);
        float height = CameraAt.y;
        Input.axes["Mouse ScrollWheel"] = 0.5f;
        scene.Frames(1);
        // The test expects a tenth of the height per half unit of scroll, so a height of 10 drops
        // to 9.
        Assert.Equal(height - 0.5f * height / 5, CameraAt.y, 4);
        scene.Frames(30);
        Assert.Equal(scene.cam.minZoom, CameraAt.y);
        Input.axes["Mouse ScrollWheel"] = -1;
        scene.Frames(30);
        Assert.Equal(scene.cam.maxZoom, CameraAt.y);
    }

    [Fact]
    public void HoveringAGardenFor40FramesGlidesOverItOnceAVisit()
    {
        scene.Frames(110);
        PointAt(Garden(1));
        scene.Frames(39);
        PointAway();
        // One frame pointed away resets the hover count, so 39 more frames fall short and the 40th
        // frame is the one that targets.
        scene.Frames(1);
        PointAt(Garden(1));
        scene.Frames(39);
        Assert.False(Targeted(1));
        scene.Frames(1);
        Assert.True(Targeted(1));

        PointAway();
        scene.Frames(110);
        Assert.Equal(Garden(1).transform.position.x, CameraAt.x, 4);
        // The pointer stays on the garden through ClearTarget, and the test expects this unbroken
        // hover not to target it a second time.
        PointAt(Garden(1));
        scene.Frames(40);
        scene.cam.ClearTarget();
        scene.Frames(40);
        Assert.False(Targeted(1));
    }

    [Fact]
    public void TendingNeedsTheTargetedConnectedGardenAndDecays()
    {
        scene.Frames(110);
        PlanetoidComponent tree = Element(0, 0);
        tree.maxHealth = 50;
        scene.cam.ClearTarget();
        PointAt(tree);
        scene.Frames(40);
        Assert.True(Targeted(0));
        Assert.False(tree.IsMaintained());
        scene.Frames(39);
        Assert.True(tree.cleanModel.activeSelf && !tree.decayedModel.activeSelf);

        PointAway();
        // The test expects the tree to stay maintained for 49 frames after the pointer leaves and
        // to decay on the 50th, matching its maxHealth of 50.
        scene.Frames(49);
        Assert.True(tree.IsMaintained());
        scene.Frames(1);
        Assert.True(!tree.cleanModel.activeSelf && tree.decayedModel.activeSelf);

        PlanetoidComponent unconnected = Element(1, 0);
        PointAt(unconnected);
        // The second garden is not connected, so even a long hover that targets it must leave its
        // element untended.
        scene.Frames(100);
        Assert.True(Targeted(1));
        Assert.False(unconnected.IsMaintained());
    }

    [Fact]
    public void StartPlacesTheElementsOnTheGardenFacingOut()
    {
        scene.Frames(1);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(3, scene.Elements(Garden(i)).Count());
            foreach (PlanetoidComponent element in scene.Elements(Garden(i)))
            {
                Vector3 outward = element.transform.position - Garden(i).transform.position;
                Assert.Equal(0.5f, outward.magnitude, 4);
                Assert.Equal(0, (element.transform.up - outward.normalized).magnitude, 4);
                Assert.True(!element.cleanModel.activeSelf && element.decayedModel.activeSelf);
            }
        }
    }

    [Fact]
    public void SpreadGrowsWhenAllAreTendedHoldsWithOneUntendedAndShrinksWithTwo()
    {
        scene.Frames(110);
        PlanetoidController garden = Garden(0);
        int[] health = { 10000, 80, 20 };
        for (int i = 0; i < 3; i++)
        {
            Element(0, i).maxHealth = health[i];
            PointAt(Element(0, i));
            scene.Frames(40);
        }
        PointAway();
        // Counted from when the pointer leaves: the third element, with maxHealth 20, goes
        // untended after 20 frames, and the second, hovered until 40 frames before that with
        // maxHealth 80, goes untended after 40. So the test expects growth over frames 1 to 20,
        // none over 21 to 40, and a fall over 41 to 50.
        scene.Frames(20);
        Assert.Equal(20 * garden.spreadSpeed, garden.spread, 4);
        scene.Frames(20);
        Assert.Equal(20 * garden.spreadSpeed, garden.spread, 4);
        scene.Frames(10);
        Assert.Equal(10 * garden.spreadSpeed, garden.spread, 4);
    }

    [Fact]
    public async Task RingsFollowWholeUnitsOfSpreadAndGoWithTheConnection()
    {
        scene.Frames(1);
        Garden(0).spread = 2.5f;
        scene.Frames(1);
        Assert.Equal(2, scene.Rings(Garden(0)));
        scene.Frames(90);
        Assert.Equal(1, scene.Rings(Garden(0)));
        Garden(0).maxRakes = 1;
        Garden(0).spread = 2.5f;
        // A full ring list must not hang the frame.
        await Task.Run(() => scene.Frames(1)).WaitAsync(System.TimeSpan.FromSeconds(5));
        // WaitAsync throws a TimeoutException after 5 seconds and fails the test, but it does not
        // stop the frame still running on the pool thread.
        Assert.Equal(1, scene.Rings(Garden(0)));

        Garden(0).spread = 12;
        Garden(1).spread = 3.5f;
        scene.Frames(1);
        Assert.Equal(3, scene.Rings(Garden(1)));
        Garden(0).spread = 0;
        // Without the first garden's reach the second loses its connection, and the test expects
        // all three of its rings gone within 12 frames while its spread stays above 3.
        scene.Frames(12);
        Assert.Equal(0, scene.Rings(Garden(1)));
        Assert.True(Garden(1).spread > 3);
    }

    [Fact]
    public void ARingRunsRoundIn120FramesThenFadesAndLeaves()
    {
        scene.Frames(1);
        Garden(0).spreadSpeed = 0;
        Garden(0).spread = 1.5f;
        scene.Frames(1);
        SandTrail ring = Engine.objects.Select(o => o.GetComponent<SandTrail>()).Single(t => t != null);
        Vector3 centre = Garden(0).transform.position;
        // The test expects a single lap of radius 0.6 that starts 0.6 along z: after 90 frames it
        // is three quarters round, at -0.6 along x, and after 130 frames, past the 120 a lap
        // takes, it is back at the start.
        scene.Frames(90);
        Assert.Equal(-0.6f, (ring.transform.position - centre).x, 4);
        scene.Frames(40);
        Assert.Equal(0, (ring.transform.position - centre).x, 4);
        Assert.Equal(0.6f, (ring.transform.position - centre).z, 4);

        Garden(0).spread = 0;
        scene.Frames(1);
        // A width strictly between the bounds shows the ring part way through fading; 11 more
        // frames and its object has left the scene.
        Assert.InRange(ring.GetComponent<TrailRenderer>().widthMultiplier, 0.01f, 0.99f);
        scene.Frames(11);
        Assert.DoesNotContain(ring.gameObject, Engine.objects);
    }

    [Fact]
    public void AGardenInAConnectedNeighboursReachConnectsOneHopFurther()
    {
        scene.Frames(1);
        Assert.Equal((true, 1), (Garden(0).IsConnected(), Garden(0).GetConnectNumber()));
        Assert.False(Garden(1).IsConnected());
        // The gardens are 1.5 units apart, and the test expects a spread of 10.5 to reach the
        // second garden and 9.5 not to.
        Garden(0).spread = 10.5f;
        scene.Frames(1);
        Assert.Equal((true, 2), (Garden(1).IsConnected(), Garden(1).GetConnectNumber()));
        Garden(0).spread = 9.5f;
        scene.Frames(1);
        Assert.Equal((false, 0), (Garden(1).IsConnected(), Garden(1).GetConnectNumber()));
    }

    [Fact]
    public void TwoGardensDoNotKeepEachOtherConnected()
    {
        scene.Frames(1);
        for (int i = 0; i < 3; i++)
            Garden(i).spread = 12;
        scene.Frames(1);
        Assert.Equal(new[] { 1, 2, 3 }, scene.gardens.Select(g => g.GetConnectNumber()));
        // With the first garden's spread gone, the other two reach each other but still lose their
        // connection, since only the first is selfConnected.
        Garden(0).spread = 0;
        scene.Frames(1);
        Assert.False(Garden(1).IsConnected() || Garden(2).IsConnected());
    }

    [Fact]
    public void TheSlotTakesHoversAndNothingComesOfThem()
    {
        scene.Frames(110);
        // The slot's sphere takes the hover, and the test expects the camera to keep the first
        // garden as its target and stay over it.
        PointAt(scene.slot);
        scene.Frames(60);
        Assert.True(Targeted(0));
        Assert.Equal(Garden(0).transform.position.x, CameraAt.x, 4);
    }
}
