/*
 * Creates one ResourceManager for the fenterel.Properties.Resources resources of this assembly on
 * first access and hands back that same instance afterwards.
 */
using System.Resources;

namespace fenterel.Properties
{
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("fenterel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
