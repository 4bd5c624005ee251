/*
 * Keeps every live circle in a static list and drives them on each physics step. It runs each
 * circle's ManagedUpdate, ends the game when a non-dynamic circle strays beyond playAreaSize from
 * the origin, and stores the axis-aligned box around all circles in the static Bounds that
 * CameraManager reads for zoom. It also places one edge particle for each non-dynamic circle to
 * show how close that circle is to the boundary. Other methods spawn, remove, pause and reparent
 * circles through the same list.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Extension;
using UnityEngine;
using Random = UnityEngine.Random;

public class CircleManager : MonoBehaviour
{
    public ParticleSystem edgeParticleSystem;
    public Color warningColor = Color.red;
    public GameObject pivotIndicator;
    public Circle[] circlePrefabs;

    public static CircleManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CircleManager>();
            }

            return instance;
        }
    }

    public static int CircleCount
    {
        get { return CirclesInScene.Count; }
    }

    private ParticleSystem.Particle[] particles;

    //Get Gizmos on circle bounds
    void OnDrawGizmos()
    {
        //Set gizmo color
        Gizmos.color = Color.gray;

        //Draw bounds on scene editor
        Gizmos.DrawWireCube(Bounds.center, Bounds.size);
    }

    //Update
    void FixedUpdate()
    {
        // While paused, circles get no ManagedUpdate, and Bounds and the particles keep their last
        // values.
        if (PlayerInfo.IsPaused)
            return;

        //Circle bounds
        Vector2 min = Vector2.one * Mathf.Infinity,
                max = Vector2.one * Mathf.NegativeInfinity;

        // min and max start at opposite infinities so the first circle sets both corners; with no
        // circles they keep those infinite seeds.
        foreach (var circle in CirclesInScene)
        {
            //Call Circle update
            circle.ManagedUpdate();

            //Circle is static?
            if (!circle.IsDynamic)
            {
                //Draw ray on origin
                Debug.DrawRay(Vector3.zero, circle.transform.position.normalized * LevelManager.Instance.playAreaSize);

                //Check if the circle is out of bounds
                if (circle.transform.position.sqrMagnitude > LevelManager.Instance.playAreaSize * LevelManager.Instance.playAreaSize)
                {
                    // Squared lengths avoid a square root. With playAreaSize 10, a circle at (6,8)
                    // sits exactly on the edge and does not trigger this, while one at (6,9) gives
                    // 117 > 100 and ends the game.
                    LevelManager.Instance.TriggerGameOver();
                }
            }


            //Get min and max bounds
            min = Vector2.Min(min, new Vector2(circle.transform.position.x - circle.Radius,
                                                circle.transform.position.y - circle.Radius));
            max = Vector2.Max(max, new Vector2(circle.transform.position.x + circle.Radius,
                                                circle.transform.position.y + circle.Radius));
        }

        //Set Bounds
        Bounds.min = min;
        Bounds.max = max;

        // Only non-dynamic circles get a warning particle, in list order.
        SetPoints(CirclesInScene.Where(x=>!x.IsDynamic).Select(x => x.transform.position).ToArray());

        edgeParticleSystem.SetParticles(particles, particles.Length);
    }

    void SetPoints(Vector3[] positions)
    {

        particles = new ParticleSystem.Particle[positions.Length];
        // Copies the current particles into the fresh array so that fields not set below keep
        // their live values.
        edgeParticleSystem.GetParticles(particles);

        for (int i = 0; i < particles.Length; i++)
        {
            Vector3 direction = positions[i].normalized;
            Vector3 offset = direction * LevelManager.Instance.playAreaSize;
            // With playAreaSize 10 and a circle at (3,4,0), the distance is 5 and the intensity
            // 0.5. That gives a half-faded warning color and size 1.5, with the particle placed at
            // (6,-5,8) because the circle's y becomes the particle's z.
            float intensity = Vector3.Distance(Vector3.zero, positions[i]) / LevelManager.Instance.playAreaSize;
            particles[i].position = new Vector3(offset.x, -5f, offset.y);
            particles[i].startColor = Color.Lerp(Color.clear, warningColor, intensity);
            particles[i].startSize = intensity*3f;
            particles[i].rotation = Quaternion.FromToRotation(direction, Vector3.up).eulerAngles.z;
        }
    }

    //get circle with index
    public Circle GetCircle(int index)
    {
        return CirclesInScene[index];
    }

    public Circle SpawnCircle(int index = -1)
    {
        PlayerInfo.BallsReleased++;
        // A negative index picks a random prefab, and the counter rises even when an explicit
        // index is given.
        return Instantiate(circlePrefabs[index < 0 ? Random.Range(0, circlePrefabs.Length) : index]);
    }

    public void ResetPivotPosition()
    {
        Instance.pivotIndicator.transform.position = new Vector3(-8,0,0);
    }

    public void ClearCircles()
    {
        // Takes a snapshot first so the list is empty before the objects are disabled and then
        // destroyed 0.1 seconds later.
        var circles = CirclesInScene.ToArray();
        CirclesInScene.Clear();
        for (int i = 0; i < circles.Length; i++)
        {
            circles[i].gameObject.SetActive(false);
            Destroy(circles[i].gameObject, 0.1f);
        }
    }

    public void RemoveLast()
    {
        // Targets the last three entries: with 5 circles it skips 2, and with 2 it skips none.
        // Iterating a copy keeps the loop off the live list.
        var circles = CirclesInScene.Skip(Mathf.Max(0, CirclesInScene.Count-3)).ToArray();
        for (int i = 0; i < circles.Length; i++)
        {
            circles[i].Destroy();
        }
    }

    public void RemoveCircle(Circle circle)
    {
        CirclesInScene.Remove(circle);
    }

    public List<Circle> GetCopyOfCirclesInScene()
    {
        return new List<Circle>(CirclesInScene);
    }

    public void ReParentNonDynamicCirlcesToPivot()
    {
        for (var i = 0; i < CirclesInScene.Count; i++)
        {
            if (CirclesInScene[i].IsDynamic) continue;
            // Parented circles turn with the pivot when ControlManager rotates it.
            CirclesInScene[i].transform.SetParent(Circle.Pivot.transform);
        }
    }

    public void PauseCircles(bool state)
    {
        for (int i = 0; i < CirclesInScene.Count; i++)
        {
            CirclesInScene[i].PauseState(state);
        }
    }

    public static List<Circle> CirclesInScene = new List<Circle>();
    public static Rect Bounds;

    private static CircleManager instance = null;
}
