using UnityEngine;

namespace Core.Extension
{
    //ColliderExtension provides extension methods to Collider object
    public static class ColliderExtension
    {
        //Is circle?
        public static bool IsCircle(this Collider2D col)
        {
            // Matches any tag that contains "Circle" anywhere, so several circle tag variants all
            // count as circles.
            return col.gameObject.tag.Contains("Circle");
        }
    }

    //CollisionExtension provides extension methods to Collision object
    public static class CollisionExtension
    {
        /// <summary>
        /// Same substring rule as the Collider2D overload, so both collision paths agree on what a
        /// circle is.
        /// </summary>
        public static bool IsCircle(this Collision2D col)
        {
            return col.gameObject.tag.Contains("Circle");
        }
    }

}
