// Stand-in for the Windows Runtime's Windows.Storage.ApplicationData: the app's local settings, a string-keyed store kept in memory for the process.
using System.Collections.Generic;

namespace Windows.Storage
{
    public class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public ApplicationDataContainer LocalSettings { get; } = new ApplicationDataContainer();
    }

    public class ApplicationDataContainer
    {
        public IDictionary<string, object> Values { get; } = new Dictionary<string, object>();
    }
}
