// Stand-in for CloudNimble.EasyAF.Core (not served here): Ensure.
namespace CloudNimble.EasyAF.Core
{

    /// <summary>
    /// Argument checks.
    /// </summary>
    public static class Ensure
    {

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null.
        /// </summary>
        public static void ArgumentNotNull(object? value, string name)
        {
            if (value is null)
            {
                throw new ArgumentNullException(name);
            }
        }

    }

}
