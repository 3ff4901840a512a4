// Stand-in for the Alexa client's contract: the interface that the client calls on its
// plug-ins and the client's states. It holds only what the plug-in uses.
using System.Threading.Tasks;

namespace Alexa.Extensions
{
    /// <summary>
    /// A plug-in that the Alexa client calls on each change of its state.
    /// </summary>
    public interface IAlexaStateHandler
    {
        Task OnStateChangedAsync(AlexaState newState);
    }

    /// <summary>
    /// The states of the Alexa client.
    /// </summary>
    public enum AlexaState
    {
        Idle,
        Listening,
        Thinking,
        Speaking
    }
}
