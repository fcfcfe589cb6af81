/*
 * Gives one shared ExceptionManager, created on the first read of Instance. IsInitialize reports
 * whether that has happened without creating it. The private constructor keeps the holder itself
 * from being instantiated.
 */
namespace GalvoRo
{
    public class ExceptionManagerSingleton
    {
        private static ExceptionManager _Instance;
        public static ExceptionManager Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ExceptionManager();

                return _Instance;
            }
        }

        private ExceptionManagerSingleton()
        {

        }

        public static bool IsInitialize
        {
            get
            {
                return _Instance != null;
            }
        }


    }
}
