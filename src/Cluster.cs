/*
 * Groups static circles that are connected through their Children links. GetCluster walks those
 * links depth-first from one circle, skipping dynamic circles, and marks the cluster when it
 * reaches Circle.Pivot. GetAllClusters repeats this over CirclesInScene until each static circle
 * has been placed in one cluster. The items list doubles as the visited set, so shared neighbours
 * are added only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cluster
{
    public bool isPivotCluster;
    public List<Circle> items;
    public Vector2 centerOfCluster;

    public Cluster()
    {
        isPivotCluster = false;
        items = new List<Circle>();
    }

    public static List<Cluster> GetAllClusters()
    {
        // This works on a copy, so removing items here does not change CircleManager's list.
        var unaccountedItems = new List<Circle>(CircleManager.CirclesInScene);
        var clusters = new List<Cluster>();

        // Each pass removes at least the current item, either because it is dynamic or because it
        // is the cluster's origin, so the loop always ends.
        while (unaccountedItems.Count > 0)
        {
            var currentItem = unaccountedItems[0];

            if (currentItem.IsDynamic)
            {
                unaccountedItems.Remove(currentItem);
                continue;
            }

            var cluster = Cluster.GetCluster(currentItem);

            for (int i = 0; i < cluster.items.Count; i++)
            {
                unaccountedItems.Remove(cluster.items[i]);
            }
            clusters.Add(cluster);
        }
        return clusters;
    }

    public static Cluster GetCluster(Circle origin)
    {
        Cluster cluster = new Cluster();
        GetClusterRecursive(origin, cluster);
        return cluster;
    }
    private static void GetClusterRecursive(Circle origin, Cluster cluster)
    {
        // A dynamic origin yields an empty cluster, and dynamic neighbours are never entered.
        if (origin.IsDynamic) return;

        if (cluster.items.Contains(origin))
        {
            return;
        }

        if (origin == Circle.Pivot)
        {
            cluster.isPivotCluster = true;
        }

        cluster.items.Add(origin);

        if (origin.Children.Count == 0) return;

        for (int i = 0; i < origin.Children.Count; i++)
        {
            GetClusterRecursive(origin.Children[i], cluster);
        }
    }

    /// <summary>
    /// Refreshes origin's neighbours, then fills the cluster from it as GetCluster does.
    /// </summary>
    public static Cluster CreateClusterFromOrigin(Circle origin)
    {
        Cluster cluster = new Cluster();
        origin.UpdateChildren();
        GetClusterRecursive(origin, cluster);

        return cluster;
    }
}
