/*
 * Lazily creates one LocalData store, picked by environment, and hands back that same cached
 * instance on every later call.
 */
namespace EasyPay.Tool
{
    public static class LocalDataFactory
    {
        private static LocalData instance;
        public static LocalData GetLocalDataByCurrentEnv()
        {
            if(instance==null)
            {
                // The choice is made once, on the first call, and is never revisited.
                if (EnvironmentHelper.IsUWPEnvironment)
                {
                    instance = new UWPLocalData();
                }
                else
                {
                    instance = new Win32LocalData();
                }
            }            

            return instance;
        }
    }
}
