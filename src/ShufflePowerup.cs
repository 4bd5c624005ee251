/*
 * When clicked with more than zero powerup points, this powerup detaches everything from the pivot
 * circle. It then scatters the other circles near the edge of the play area with a spinning push,
 * and finally lets the base class handle the click.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShufflePowerup : Powerup
{
    public override void OnClicked()
    {
        if (PlayerInfo.PowerupPoints <= 0)
            return;

        Shuffle();
        base.OnClicked();
    }

    public void Shuffle()
    {
        Circle.Pivot.transform.DetachChildren();
        Circle.Pivot.Children.Clear();

        List<Circle> circles = CircleManager.Instance.GetCopyOfCirclesInScene();

        // Sort the list of circles from closest to the center of the screen to the furthest
        circles.Sort((Circle a, Circle b) =>
        {
            if (Vector2.SqrMagnitude(a.transform.position) > Vector2.SqrMagnitude(b.transform.position))
                return 1;
            
            return 0;
        });

        Vector2 center = Vector2.zero;

        var playArea = LevelManager.Instance.playAreaSize;
        for (int i = 0; i < circles.Count; i++)
        {
            Circle circle = circles[i];
            
            if(circle == Circle.Pivot)
                continue;

            float distFromCenter = Vector2.Distance(circle.transform.position, center);

            // Circles already farther than playAreaSize from the origin stay where they are.
            if(distFromCenter > playArea)
                continue;

            Vector2 rnd = Random.insideUnitCircle;
    
            // Places the circle on a ring of radius playArea, pushed up to 2 units further along
            // the same random direction. For example, playArea 5 and rnd (0.3, 0.4) give (3, 4) +
            // (0.6, 0.8) = (3.6, 4.8).
            circle.transform.position = ((Vector3)rnd.normalized * playArea) + ((Vector3)rnd * 2);
            circle.SetDynamicState(true);

            Vector2 n = (Vector2)circle.transform.position.normalized;
            // t is n turned a quarter turn clockwise and doubled, so the force mixes outward and
            // sideways motion. The force is scaled by the circle's distance from the center before
            // it moved.
            Vector2 t = new Vector2(n.y, -n.x) * 2;
        
            circle.Body.AddForceAtPosition((n + t) * distFromCenter * 2, Vector2.zero);
        }
    }
}
