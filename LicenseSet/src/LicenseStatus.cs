namespace LicenseSet
{
    /// <summary>The licence verdict handed to the host: 0 = being checked, 1 = passed, -1 = failed.</summary>
    public enum LicenseStatus
    {
        checking = 0,
        checkPass = 1,
        checkFalse = -1
    }
}
