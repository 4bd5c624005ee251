/*
 * Extension shorthands on GameObject: a tag substring check for the player and toggles for the
 * active state.
 */
using UnityEngine;
namespace Core.Extension
{
    //GameObjectExtension GameObject for extension methods
    public static class GameObjectExtension
    {
        //Is Player?
        public static bool IsPlayer(this GameObject go)
        {
            // This is a substring match, so any tag containing "Player" passes.
            return go.tag.Contains("Player");
        }

        public static void Enable(this GameObject go)
        {
            go.SetActive(true);
        }

        public static void Disable(this GameObject go)
        {
            go.SetActive(false);
        }
    }

}
