// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager (no Android workload here). On a device it rewrites
// the resource ids of the libraries that the head references; this head builds none in, so there is nothing to do.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Empty body here; Mono.Android's version updates the resource ids.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}
