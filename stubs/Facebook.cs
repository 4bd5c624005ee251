// Stand-in for the Facebook SDK: a plain stand-in. The scripts only import the namespace, and a
// namespace exists in an assembly only through a type in it.
namespace Facebook.Unity
{
    internal static class Placeholder
    {
    }
}
