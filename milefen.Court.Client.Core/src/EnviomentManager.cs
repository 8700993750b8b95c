/*
 * Returns true when the operating system's major version number is 5 or lower, such as 5.1.
 */
using System;

namespace milefen.Court.Client.Core
{
    public static class EnviomentManager
    {
        public static bool CheckXp()
        {
            if (Environment.OSVersion.Version.Major <= 5)
            {
                //5.1.x
                return true;
            }

            return false;
        }
    }
}
