/*
 * A powerup that, once clicked, waits for the next strand and then destroys every remaining circle
 * of that strand's color. OnClicked spends the cost through Powerup, shows the overlay and
 * subscribes to Circle.OnStrandCreated. DoExplosion pauses the level, removes the matching circles
 * one at a time, adds points and unsubscribes. It then makes every circle outside the pivot's
 * cluster dynamic again before clearing isActive.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BombPowerup : Powerup
{
    public Image isActiveOverlayImage;

    private bool isActive;

    /// <summary>
    /// The overlay follows isActive whenever the bomb is enabled.
    /// </summary>
    private void OnEnable()
    {
        isActiveOverlayImage.gameObject.SetActive(isActive);
    }
    public override void OnClicked()
    {
        // A second click while armed returns early, so the cost is not taken again and the handler
        // is not added twice.
        if (isActive) return;

        isActive = true;
        isActiveOverlayImage.gameObject.SetActive(isActive);
        Circle.OnStrandCreated += OnStrandCreated;
        base.OnClicked();
    }

    private void OnStrandCreated(int count, Circle.CircleColor color)
    {
        StartCoroutine(DoExplosion(color));
    }

    private System.Collections.IEnumerator DoExplosion(Circle.CircleColor color)
    {

        LevelManager.Instance.SetPauseState(true);

        var circleList = CircleManager.CirclesInScene.Where(x => x.Color == color).ToArray();

        for (int i = 0; i < circleList.Length; i++)
        {
            VFXManager.Instance.SpawnEffect(circleList[i].transform.position, "Explosion" + color);
            VFXManager.Instance.CameraShake(SettingManager.ONSTRAND_CAMSHAKE_DURATION, SettingManager.ONSTRAND_CAMSHAKE_POWER);
            SoundManager.Instance.PlayEffect("explode");

            circleList[i].Destroy();
            // Each wait is one second divided by the count, so the whole chain takes about a
            // second; 4 circles wait 0.25 s each.
            yield return new WaitForSeconds(1f / circleList.Length);
        }

        // Max with 0 keeps the exponent at least 0, so one circle scores 1 and each circle past two
        // doubles the factor.
        var score = circleList.Length * (int)Mathf.Pow(2, Mathf.Max(circleList.Length - 2, 0));
        // Example: 4 circles give 4 * 2^2 = 16 points, and 2 circles give 2 * 2^0 = 2.
        LevelManager.Instance.AddPoints(score);

        Circle.OnStrandCreated -= OnStrandCreated;

        LevelManager.Instance.SetPauseState(false);

        // Removing circles can cut groups off from the pivot; any circle that is no longer in the
        // pivot's cluster is set loose as a dynamic body.
        Cluster pivotCluster = Cluster.GetCluster(Circle.Pivot);

        foreach (var item in CircleManager.CirclesInScene)
        {
            if (!pivotCluster.items.Contains(item))
            {
                item.SetDynamicState(true);
            }
        }

        isActive = false;
        isActiveOverlayImage.gameObject.SetActive(isActive);
    }
}
