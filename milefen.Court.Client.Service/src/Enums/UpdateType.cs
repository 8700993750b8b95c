/*
 * Update targets numbered from 1, so Court is 1 and Screen is 3.
 */
namespace milefen.Court.Client.Service.Enums
{
    public enum UpdateType
    {
        Court=1,
        WordAddIn,
        Screen
    }
}
