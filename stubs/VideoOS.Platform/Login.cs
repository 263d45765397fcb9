// Stand-in for the VMS host's plug-in SDK (namespace VideoOS.Platform.Login): the cache of sign-ins. Sign-in services
// are not rebuilt, so nobody is signed in and the list stays empty.
using System.Collections.Generic;

namespace VideoOS.Platform.Login
{
    public static class LoginSettingsCache
    {
        public static List<LoginSettings> LoginSettings { get; } = new List<LoginSettings>();
    }

    public class LoginSettings
    {
        public string UserName { get; set; }
    }
}
