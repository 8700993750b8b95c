namespace LicenseSet
{
    /// <summary>An item of the edition list (InitSelectList); the list is never filled, so it has no members.</summary>
    public class TypeModel
    {
    }
}
