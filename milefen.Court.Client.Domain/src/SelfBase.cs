/*
 * Empty base type for a participant's own view, holding no state.
 */
namespace milefen.Court.Client.Domain
{
    public class SelfBase
    {
        public SelfBase()
        {
        }
    }
}
