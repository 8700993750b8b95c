/*
 * Internal contract that handles incoming messages one string at a time.
 */
namespace milefen.Court.Client.Domain
{
    interface IProjectionManager
    {
        void Process(string message);
    }
}
