/*
 * Creates one shared Proxy on the first read of Instance and returns that same object on every
 * later read.
 */
using GalvoRo;
using OxygenUpdater;

namespace OxygenProxy
{
    public class ProxySingleton
    {
        static Proxy p;

        public static Proxy Instance 
        {
            get
            {
                if (p == null)
                    p = new Proxy();

                return p;
            }
        }
    }
}
