// Stand-in for the iTween tweening package: a small working replacement of FadeTo only. The fade
// runs on the frame clock; a new fade on the same object takes over from the one running.
using UnityEngine;

public class iTween : MonoBehaviour
{
    private float fromAlpha;
    private float toAlpha;
    private float startTime;
    private float duration;
    private bool running;

    /// <summary>
    /// Moves the alpha of the target's SpriteRenderers, its children's too, to alpha over time
    /// seconds; at once for 0.
    /// </summary>
    public static void FadeTo(GameObject target, float alpha, float time)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
        }

        SpriteRenderer first = target.GetComponentInChildren<SpriteRenderer>();
        tween.fromAlpha = first != null ? first.color.a : alpha;
        tween.toAlpha = alpha;
        tween.startTime = Time.time;
        tween.duration = time;
        tween.running = time > 0f;
        if (!tween.running)
        {
            tween.Apply(alpha);
        }
    }

    void Update()
    {
        if (!running) return;

        float t = Mathf.Clamp01((Time.time - startTime) / duration);
        Apply(Mathf.Lerp(fromAlpha, toAlpha, t));
        running = t < 1f;
    }

    private void Apply(float alpha)
    {
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            Color c = spriteRenderer.color;
            spriteRenderer.color = new Color(c.r, c.g, c.b, alpha);
        }
    }
}
