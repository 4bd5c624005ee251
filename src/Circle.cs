/*
 * Models one ball in the game. Loose circles are dynamic bodies pulled toward the pivot in each
 * ManagedUpdate. When a dynamic circle hits a static one, it turns static, is parented to the
 * pivot and records its touching static neighbours in Children on both sides. If that touch
 * completes a same-color connected group of at least STRAND_COUNT, the group is scored and
 * destroyed, OnStrandCreated fires, unconnected circles are freed and nearby circles are pushed
 * away with a raised point multiplier. Otherwise, a landing outside the play area ends the game.
 * Children links are removed on both sides whenever a circle turns dynamic or is destroyed.
 */
using Core.Extension;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class Circle : MonoBehaviour
{
    /// <summary>
    /// The single shared pivot that clusters are measured from; only SetAsPivot on a static circle
    /// changes it.
    /// </summary>
    public static Circle Pivot
    {
        get;
        protected set;
    }
    /// <summary>
    /// Raised with the strand's size and color after a strand has been scored and destroyed;
    /// BombPowerup subscribes here.
    /// </summary>
    public static Action<int, CircleColor> OnStrandCreated
    {
        get;
        set;
    }
    public enum CircleColor
    {
        Red,
        Green,
        Blue,
        Yellow,
    }

    private bool isPivot;
    private bool isDestroying;

    [SerializeField]
    private CircleColor color;
    public CircleColor Color { get { return color; } }

    private Rigidbody2D body;
    public Rigidbody2D Body
    {
        get
        {
            if (body == null)
            {
                body = GetComponent<Rigidbody2D>();
            }
            return body;
        }
    }
    private CircleCollider2D circleCollider;
    public CircleCollider2D Collider
    {
        get
        {
            if (circleCollider == null)
            {
                circleCollider = GetComponent<CircleCollider2D>();
            }
            return circleCollider;
        }
    }

    /// <summary>
    /// Scales strand points. Explosions raise it on nearby circles, and an ordinary landing resets
    /// it to 1.
    /// </summary>
    private int pointMultiplier = 1;

    private List<Circle> children = new List<Circle>();
    public List<Circle> Children { get { return children; } }

    private bool isDynamic = true;
    public bool IsDynamic { get { return isDynamic; } }

    [SerializeField]
    private float radius = 0.37f;
    /// <summary>
    /// The serialized radius is scaled by the larger of the X and Y local scales; for example,
    /// scale 0.8 gives 0.37 * 0.8 = 0.296.
    /// </summary>
    public float Radius { get { return this.radius * Mathf.Max(transform.localScale.x, transform.localScale.y); } }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = UnityEngine.Color.green;
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
    void Start()
    {
        Body.gravityScale = 0f;
    }

    /// <summary>
    /// Only a static circle can become the pivot. The old pivot's transform children are detached
    /// first so that CircleManager can re-parent the static circles under the new one.
    /// </summary>
    public void SetAsPivot()
    {
        if (IsDynamic) return;

        if (Pivot != null)
        {
            Pivot.isPivot = false;
            Pivot.transform.DetachChildren();
        }

        this.isPivot = true;
        Pivot = this;
        CircleManager.Instance.ReParentNonDynamicCirlcesToPivot();

        CircleManager.Instance.pivotIndicator.transform.position = transform.position;
        CircleManager.Instance.pivotIndicator.transform.localScale = this.transform.localScale;
    }

    public void ManagedUpdate()
    {
        if (!isPivot)
        {
            // The scale grows with distance from the origin and is capped at 1. With playAreaSize
            // 5, a distance of 1 gives 1/5 + 0.5 = 0.7, and any distance of 2.5 or more gives 1.
            transform.localScale = Vector3.one * Mathf.Min(1f, Vector3.Distance(transform.position, Vector3.zero) / LevelManager.Instance.playAreaSize + 0.5f);
        }

        // A static circle with no touching neighbours is not held by anything, so it turns dynamic
        // again.
        if (!isPivot && !IsDynamic && Children.Count == 0)
        {
            SetDynamicState(true);
        }

        if (Pivot == null || !IsDynamic) return;

        var dir = (Pivot.transform.position - transform.position);
        dir.Normalize();

        // The direction is normalized, so the pull has the same strength at any distance and is
        // scaled only by PIVOT_GRAVITY and the fixed time step.
        Body.AddForce(dir * Time.fixedDeltaTime * SettingManager.PIVOT_GRAVITY);
    }

    /// <summary>
    /// Rebuilds this circle's neighbour list from every static circle that is not being destroyed,
    /// and adds this circle to each neighbour's list so the links go both ways.
    /// </summary>
    public void UpdateChildren()
    {
        if (IsDynamic) return;

        children.Clear();
        var me = transform.position;

        for (int i = 0; i < CircleManager.CirclesInScene.Count; i++)
        {
            var circle = CircleManager.CirclesInScene[i];
            if (circle == this || circle.IsDynamic || circle.isDestroying) continue;

            var combinedRadius = Radius + circle.Radius;

            // Two circles count as touching when their centers are no farther apart than the sum
            // of their scaled radii.
            if (Vector3.Distance(circle.transform.position, me) <= combinedRadius)
            {
                // the two are next to each other
                children.Add(circle);
                circle.children.Add(this);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.IsCircle() && IsDynamic)
        {
            var circ = collision.collider.GetComponent<Circle>();
            // Only a dynamic circle landing on a static one goes on; two moving circles just
            // bounce.
            if (IsDynamic && circ.IsDynamic) return; // collision with another dynamic, ignore.

            SetDynamicState(false);
            // This needs Pivot to be set, because the landed circle is parented to it.
            this.transform.SetParent(Pivot.transform);
            UpdateChildren();

            // WillFormStrand has already scored and destroyed the strand by the time this branch
            // runs.
            if (WillFormStrand())
            {
                VFXManager.Instance.SpawnEffect(this.transform.position, "Explosion" + color);
                VFXManager.Instance.CameraShake(SettingManager.ONSTRAND_CAMSHAKE_DURATION, SettingManager.ONSTRAND_CAMSHAKE_POWER);
                SoundManager.Instance.PlayEffect("explode");

                // The cluster is rebuilt from the pivot after the strand is gone, so any circles
                // that the strand had been holding to the pivot are set loose.
                Cluster cluster = Cluster.GetCluster(Pivot);

                foreach (var item in CircleManager.CirclesInScene)
                {
                    if (!cluster.items.Contains(item))
                    {
                        item.SetDynamicState(true);
                    }
                }

                Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, SettingManager.ONSTRAND_EXPLOSION_RADIUS);
                // Each chained blast doubles the multiplier up to MAX_COMBO_MULTIPLIER: 1 becomes
                // 2, then 4, and so on.
                var blastMultiplier = Mathf.Min(this.pointMultiplier * 2, SettingManager.MAX_COMBO_MULTIPLIER);

                for (int i = 0; i < cols.Length; i++)
                {
                    var child = cols[i].GetComponent<Circle>();
                    if (child == null) continue;
                    // Each circle in range is pushed straight away from this circle's center with
                    // the same fixed power.
                    child.Body.AddForceAtPosition((cols[i].transform.position - transform.position).normalized * SettingManager.ONSTRAND_EXPLOSION_POWER, this.transform.position);

                    child.pointMultiplier = blastMultiplier;
                }
            }
            else
            {
                // A circle that comes to rest outside the play area ends the game instead of
                // scoring a landing.
                if (IsOutsidePlayArea())
                {
                    LevelManager.Instance.TriggerGameOver();
                }
                else
                {
                    SoundManager.Instance.PlayEffect("collide");
                    // Each ordinary landing earns one powerup point and clears any combo
                    // multiplier.
                    PlayerInfo.PowerupPoints++;
                    this.pointMultiplier = 1;
                }
            }
        }
    }

    /// <summary>
    /// Collects the same-color group connected to this circle, including this circle. If the group
    /// reaches STRAND_COUNT, it adds count * pointMultiplier points, destroys the group and raises
    /// OnStrandCreated.
    /// </summary>
    private bool WillFormStrand()
    {
        List<Circle> strandList = new List<Circle>();

        GetStrandList(this, strandList);

        if (strandList.Count >= SettingManager.STRAND_COUNT)
        {
            // Example: a strand of 3 with multiplier 2 scores 6.
            int score = strandList.Count * pointMultiplier;
            LevelManager.Instance.AddPoints(score);

            for (int i = 0; i < strandList.Count; i++)
            {
                strandList[i].Destroy();
            }

            if (OnStrandCreated != null)
            {
                OnStrandCreated(strandList.Count, color);
            }

            return true;
        }
        return false;
    }

    public bool IsOutsidePlayArea()
    {
        var playSize = LevelManager.Instance.playAreaSize;
        // Comparing squared lengths avoids a square root; the play area is a circle of radius
        // playAreaSize around the origin.
        return this.transform.position.sqrMagnitude > playSize * playSize;
    }

    public void PauseState(bool state)
    {
        // Turning off simulation freezes the body in place without changing its body type.
        Body.simulated = !state;
    }
    /// <summary>
    /// Static bodies do not move under forces. Turning dynamic also unparents the circle and
    /// removes it from every neighbour's list, so clusters stop passing through it.
    /// </summary>
    public void SetDynamicState(bool state)
    {
        isDynamic = state;
        Body.bodyType = isDynamic ? RigidbodyType2D.Dynamic : RigidbodyType2D.Static;

        if (isDynamic)
        {
            transform.SetParent(null);
            for (int i = 0; i < children.Count; i++)
            {
                children[i].children.Remove(this);
            }
            children.Clear();
        }
    }
    public void Destroy()
    {
        // The pivot is never destroyed, and a second call on a dying circle does nothing.
        if (isDestroying || isPivot) return;

        for (int i = 0; i < children.Count; i++)
        {
            children[i].children.Remove(this);
        }

        if (CircleManager.CirclesInScene.Contains(this))
            CircleManager.CirclesInScene.Remove(this);

        // GameObject.Destroy takes effect at the end of the frame, so the flag lets UpdateChildren
        // skip this circle until then.
        isDestroying = true;
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// A depth-first walk over Children that follows only neighbours of the same color as the
    /// current circle. The pivot is never added, and strandList doubles as the visited set, so
    /// cycles end.
    /// </summary>
    private static void GetStrandList(Circle circle, List<Circle> strandList)
    {
        if (circle.isPivot) return;

        if (strandList.Contains(circle))
        {
            return;
        }

        strandList.Add(circle);

        for (int i = 0; i < circle.children.Count; i++)
        {
            if (circle.children[i] == circle)
            {
                continue;
            }

            if (circle.children[i].color == circle.color)
            {
                GetStrandList(circle.children[i], strandList);
            }
        }
    }
}
